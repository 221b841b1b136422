/// <summary>
/// The game's constants. bw is the same class under the name that MoveController.cs uses.
/// </summary>
public class Game
{
    public const int NUM_PLAYERS = 2;
    public const int NUM_BOLTS = 5;
    public const int NUM_PIECES = 8;
    // Half a bar's width, measured from its offset (see CountHoleDistance).
    public const int BOLT_HALF = NUM_PIECES / 2;
    public const int RANGE_BOLT_X = 2;
    public const int NUM_BALLS = 4;
    // The die shows 1 to DICE_RANDRANGE_MAX, the values that CombinationGenerator fills.
    public const int DICE_RANDRANGE_MAX = 3;
    public const int MAX_DIFFICULTY_LEVELS = 5;
    public const int NUM_BEST_MOVES = 10;
    public const float INFOCALC_ROT_SPEED = 180f;

    /// <summary>
    /// Bar types by cell: 0 lets the mover's balls fall through, 1 lets the other side's balls
    /// fall through on the mover's turn, 2 is solid.
    /// </summary>
    public static readonly int[,] BARS = new int[4, NUM_PIECES]
    {
        { 0, 2, 2, 1, 2, 0, 2, 2 },
        { 2, 2, 0, 2, 2, 1, 2, 0 },
        { 2, 0, 2, 2, 0, 2, 1, 2 },
        { 1, 2, 2, 0, 2, 2, 0, 2 }
    };
}

public class bw : Game
{
}
