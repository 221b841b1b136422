namespace helper
{
    public class Size2
    {
        public int X;
        public int Y;

        public void Add(int dx, int dy)
        {
            X += dx;
            Y += dy;
        }
    }
}

/// <summary>
/// A ball: its column X (relative to the board's centre) and row Y, its index in its player's
/// array and whether it has reached the far row.
/// </summary>
public class BallPos : helper.Size2
{
    public int ID;
    public bool Finished;

    /// <summary>
    /// Copies the values into the target's own objects, so two states never share a ball.
    /// </summary>
    public static void CloneList(ref BallPos[] source, ref BallPos[] target)
    {
        for (int i = 0; i < source.Length; i++)
        {
            target[i].X = source[i].X;
            target[i].Y = source[i].Y;
            target[i].ID = source[i].ID;
            target[i].Finished = source[i].Finished;
        }
    }
}

/// <summary>
/// Orders balls so that those furthest along the given row direction come first.
/// </summary>
public class bn : System.Collections.Generic.IComparer<BallPos>
{
    private int direction;

    public bn(int rowDirection)
    {
        direction = rowDirection;
    }

    public int Compare(BallPos a, BallPos b)
    {
        return (b.Y - a.Y) * direction;
    }
}
