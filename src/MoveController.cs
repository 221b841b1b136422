/*
 * Chooses a computer move for a board of sliding rows (bolts) whose balls drop when cells line up.
 * CombinationGenerator lists every way to spend a dice value of 1 to 3 on shifting one to three
 * bolts. MoveSearch applies each listed combination to a copy of a MoveState.
 * MoveController.CalculateMoveScore then drops balls through a shared grid and scores the result.
 * MoveSearch keeps the best few candidates and, if the search depth allows, evaluates opponent
 * replies through each candidate's own MoveSearch. SetCurrentEvaluation must be called before any
 * scoring or search, and SetBoltData must fill the grid first.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Runs one ply of move search and can nest further plies through the MoveSearch stored in each
/// kept move.
/// </summary>
public class MoveSearch
{
    private MoveController controller;

    private MoveState bestMove;

    /// <summary>
    /// These two are static, so SetEvalValues on any instance changes them for every nested search
    /// as well.
    /// </summary>
    private static int searchIterations;
    private static int percentBest;

    /// <summary>
    /// Ordered by score through the given comparer. AddMove trims index 0 so at most NUM_BEST_MOVES
    /// entries remain.
    /// </summary>
    private SortedList<int, MoveState> bestMoves = new SortedList<int, MoveState>(new DuplicateKeyComparer<int>());

    public MoveSearch(MoveController moveController)
    {
        controller = moveController;
    }

    /// <summary>
    /// Adds the move, then drops the entry at index 0 once the count exceeds bw.NUM_BEST_MOVES.
    /// </summary>
    private void AddMove(int score, ref MoveState move)
    {
        if (bestMoves.Count == 0)
        {
            bestMoves.Add(score, move);
        }
        else
        {
            bestMoves.Add(score, move);
            if (bestMoves.Count > bw.NUM_BEST_MOVES)
            {
                bestMoves.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Returns the number of combinations examined, counting rejected ones and those from deeper
    /// plies. A candidate is rejected when any shifted bolt would leave
    /// -RANGE_BOLT_X..RANGE_BOLT_X. For example, with a range of 2, a bolt at 2 shifted by +1 gives
    /// 3, which clamps to 2, so the move is dropped.
    /// </summary>
    public int CalcMoveCombs(ref MoveState state, int diceValue, int[] players, int direction, int depth, int weight)
    {
        // The instance is reused, so results from the previous call are cleared first.
        bestMoves.Clear();
        bestMove = null;
        int bestScore = int.MinValue;
        int count = 0;
        CombinationList combinations = controller.GameCombs.CombinationMap[diceValue];
        // A single scratch state serves every combination. Only valid results are copied into new
        // MoveState objects, each with its own MoveSearch.
        MoveState trial = new MoveState();
        for (int i = 0; i < combinations.Combinations.Count; i++)
        {
            Combination combination = combinations.Combinations[i];
            trial.Clone(state);
            bool valid = true;
            for (int j = 0; j < combination.Positions.Length; j++)
            {
                // Combination indexes start at 0 and use -1 for an unused slot. Adding 1 skips row
                // 0, the top edge row of _boltPositions, and turns -1 into 0, which the check
                // below skips.
                int bolt = combination.Positions[j] + 1;
                if (bolt > 0)
                {
                    int variation = combination.Variations[j];
                    // Reading the original state is enough because the indexes in one combination
                    // are strictly increasing, so no bolt is shifted twice.
                    int position = state._boltPositions[bolt] + variation;
                    int clamped = UnityEngine.Mathf.Clamp(position, -bw.RANGE_BOLT_X, bw.RANGE_BOLT_X);
                    if (clamped != position)
                    {
                        valid = false;
                        break;
                    }
                    trial._boltPositions[bolt] = position;
                    // Balls lying in the shifted row move sideways with it.
                    trial.MoveBalls(bolt, variation);
                }
            }
            if (valid)
            {
                // Scoring also drops balls and updates finished counts inside trial. The stored
                // copy is made afterwards, so it holds the post-drop board.
                int score = controller.CalculateMoveScore(ref trial, players, direction);
                MoveState move = new MoveState(trial, controller);
                move.Score = score;
                move._combination = combination;
                AddMove(score, ref move);
                if (score > bestScore)
                {
                    bestScore = score;
                    bestMove = move;
                }
            }
            count++;
        }
        // Lookahead runs only when SEARCH_ITERATIONS exceeds 1, which is only level 4 (value 2),
        // giving one reply layer at depth 0. Players are swapped, direction is reversed and weight
        // is negated, so the opponent's reply score counts against the move.
        if (depth < searchIterations - 1)
        {
            int[] swapped = new int[2]
            {
                players[1],
                players[0]
            };
            direction *= -1;
            count += EvaluateReplies(GameGrid.GG.GetDiceValue(depth, false), swapped, direction, depth + 1, -weight);
        }
        return count;
    }

    public void SetEvalValues(int iterations, int percent)
    {
        searchIterations = iterations;
        percentBest = percent;
    }

    /// <summary>
    /// At 100 percent this returns the top-scoring move. Otherwise it picks the highest score that
    /// is above 0 and at most percentBest% of the top score, starting from Values[0]. Example: top
    /// 200 at 60 percent gives a limit of 120, so from scores 90, 130 and 200 it picks 90.
    /// </summary>
    public MoveState GetBestMove()
    {
        if (bestMoves.Count == 0)
        {
            bo.Log("GetBestMove: ERROR No Move available!!!");
        }
        if (percentBest < 100)
        {
            int limit = bestMove.Score * percentBest / 100;
            int selectedScore = 0;
            bestMove = bestMoves.Values[0];
            foreach (MoveState value in bestMoves.Values)
            {
                if (value.Score > selectedScore && value.Score <= limit)
                {
                    selectedScore = value.Score;
                    bestMove = value;
                }
            }
        }
        return bestMove;
    }

    /// <summary>
    /// For each kept move, searches the opponent's replies with that move's own MoveSearch and adds
    /// weight times the reply's score to the move's Score. The SortedList keys keep the original
    /// scores; only the Score fields change.
    /// </summary>
    private int EvaluateReplies(int diceValue, int[] players, int direction, int depth, int weight)
    {
        int bestScore = int.MinValue;
        int count = 0;
        bestMove = bestMoves.Values[0];
        foreach (KeyValuePair<int, MoveState> item in bestMoves)
        {
            MoveState value = item.Value;
            count += value._bestMoves.CalcMoveCombs(ref value, diceValue, players, direction, depth, weight);
            MoveState reply = value._bestMoves.GetBestMove();
            value.Score += weight * reply.Score;
            if (value.Score > bestScore)
            {
                bestScore = value.Score;
                bestMove = value;
            }
        }
        return count;
    }
}
/// <summary>
/// Up to three bolt indexes (-1 for unused) and their signed shifts. The arrays are copied because
/// the generator keeps reusing its buffers.
/// </summary>
public class Combination
{
    public int[] Positions;

    public int[] Variations;

    public Combination(int[] positions, int[] variations)
    {
        Positions = (int[])positions.Clone();
        Variations = (int[])variations.Clone();
    }
}
public class CombinationList
{
    public List<Combination> Combinations = new List<Combination>();
}
/// <summary>
/// A board snapshot: one offset per row, finished-ball counts and ball positions for each player,
/// plus the score and the combination that led to it.
/// </summary>
public class MoveState
{
    public int Score;
    public string DbgStr;
    public Combination _combination;
    public MoveSearch _bestMoves;
    /// <summary>
    /// One entry per row, including the two edge rows at index 0 and NUM_BOLTS + 1.
    /// </summary>
    public int[] _boltPositions = new int[bw.NUM_BOLTS + 2];
    public int[] _finishedBalls = new int[bw.NUM_PLAYERS];
    public BallPos[][] _ballPositions = new BallPos[bw.NUM_PLAYERS][];

    public MoveState()
    {
        InitBallPositions();
    }

    /// <summary>
    /// Used for kept candidates, which need their own MoveSearch so replies can be searched from
    /// them.
    /// </summary>
    public MoveState(MoveState source, MoveController controller)
    {
        InitBallPositions();
        Clone(source);
        _bestMoves = new MoveSearch(controller);
    }

    private void InitBallPositions()
    {
        for (int i = 0; i < bw.NUM_PLAYERS; i++)
        {
            _ballPositions[i] = new BallPos[bw.NUM_BALLS];
            for (int j = 0; j < bw.NUM_BALLS; j++)
            {
                _ballPositions[i][j] = new BallPos();
            }
        }
    }

    /// <summary>
    /// Copies into this state's existing arrays instead of replacing them, so the scratch state can
    /// be reused without new allocations.
    /// </summary>
    public void Clone(MoveState source)
    {
        System.Array.Copy(source._boltPositions, _boltPositions, bw.NUM_BOLTS + 2);
        System.Array.Copy(source._finishedBalls, _finishedBalls, bw.NUM_PLAYERS);
        for (int i = 0; i < bw.NUM_PLAYERS; i++)
        {
            BallPos.CloneList(ref source._ballPositions[i], ref _ballPositions[i]);
        }
    }

    /// <summary>
    /// Every ball of either player whose Y equals row has offset added to its X.
    /// </summary>
    public void MoveBalls(int row, int offset)
    {
        for (int i = 0; i < bw.NUM_PLAYERS; i++)
        {
            for (int j = 0; j < bw.NUM_BALLS; j++)
            {
                BallPos value = _ballPositions[i][j];
                if (value.Y == row)
                {
                    value.X += offset;
                }
            }
        }
    }
}
public class CombinationGenerator
{
    public static bool DebugCombinations;

    public Dictionary<int, CombinationList> CombinationMap;

    /// <summary>
    /// Keys 1 to DICE_RANDRANGE_MAX + 1 are created, but only 1, 2 and 3 are filled. In each
    /// pattern, entries 0 to 2 are step sizes and entries 3 to 5 are how many bolts each step may
    /// pick from, with 0 meaning unused. Dice 2 is one bolt by 2 or two bolts by 1. Dice 3 is 3,
    /// 1+2, 2+1 or 1+1+1. Both 1+2 and 2+1 are needed because the bigger step can fall on either
    /// the lower or the higher bolt index.
    /// </summary>
    public void CreateCombinationMap()
    {
        CombinationMap = new Dictionary<int, CombinationList>();
        for (int i = 0; i <= bw.DICE_RANDRANGE_MAX; i++)
        {
            CombinationMap.Add(i + 1, new CombinationList());
        }
        int bolts = bw.NUM_BOLTS;
        int[] move1 = new int[6]
        {
            1,
            0,
            0,
            bolts,
            0,
            0
        };
        GenerateCombinations(ref move1, 1);
        bo.Log("Dice 1:" + CombinationMap[1].Combinations.Count);
        int[] move2 = new int[6]
        {
            2,
            0,
            0,
            bolts,
            0,
            0
        };
        GenerateCombinations(ref move2, 2);
        int[] move1x1 = new int[6]
        {
            1,
            1,
            0,
            bolts,
            bolts,
            0
        };
        GenerateCombinations(ref move1x1, 2);
        bo.Log("Dice 2:" + CombinationMap[2].Combinations.Count);
        int[] move3 = new int[6]
        {
            3,
            0,
            0,
            bolts,
            0,
            0
        };
        GenerateCombinations(ref move3, 3);
        int[] move1x2 = new int[6]
        {
            1,
            2,
            0,
            bolts,
            bolts,
            0
        };
        GenerateCombinations(ref move1x2, 3);
        int[] move2x1 = new int[6]
        {
            2,
            1,
            0,
            bolts,
            bolts,
            0
        };
        GenerateCombinations(ref move2x1, 3);
        int[] move1x1x1 = new int[6]
        {
            1,
            1,
            1,
            bolts,
            bolts,
            bolts
        };
        GenerateCombinations(ref move1x1x1, 3);
        bo.Log("Dice 3:" + CombinationMap[3].Combinations.Count);
    }

    private void AddCombination(ref int[] positions, ref int[] variations, ref int count, int diceValue)
    {
        CombinationMap[diceValue].Combinations.Add(new Combination(positions, variations));
        if (DebugCombinations)
        {
            string text = "pos: ";
            for (int i = 0; i < positions.Length; i++)
            {
                text = text + positions[i] + " ";
            }
            text += "   var: ";
            for (int j = 0; j < positions.Length; j++)
            {
                text = text + variations[j] + " ";
            }
            bo.Log(text);
        }
        count++;
    }

    /// <summary>
    /// Tries both signs for each used step. For dice 1 with n bolts this yields 2n combinations.
    /// For 1x1 it yields 4 sign pairs times n(n-1)/2 bolt pairs. Unused steps keep variation 0 from
    /// the fresh array.
    /// </summary>
    private void GenerateCombinations(ref int[] pattern, int diceValue)
    {
        int[] boltCounts = new int[3]
        {
            pattern[3],
            pattern[4],
            pattern[5]
        };
        int[] variations = new int[3];
        int[] positions = new int[3];
        int count = 0;
        for (int sign1 = -1; sign1 <= 1; sign1 += 2)
        {
            variations[0] = pattern[0] * sign1;
            if (boltCounts[1] > 0)
            {
                for (int sign2 = -1; sign2 <= 1; sign2 += 2)
                {
                    variations[1] = pattern[1] * sign2;
                    if (boltCounts[2] > 0)
                    {
                        for (int sign3 = -1; sign3 <= 1; sign3 += 2)
                        {
                            variations[2] = pattern[2] * sign3;
                            AddForAllPositions(ref variations, ref boltCounts, ref positions, ref count, diceValue);
                        }
                    }
                    else
                    {
                        AddForAllPositions(ref variations, ref boltCounts, ref positions, ref count, diceValue);
                    }
                }
            }
            else
            {
                AddForAllPositions(ref variations, ref boltCounts, ref positions, ref count, diceValue);
            }
        }
    }

    /// <summary>
    /// Bolt indexes are strictly increasing (i &lt; j &lt; k), so each set of bolts appears once
    /// per sign pattern. Slots left unused stay -1.
    /// </summary>
    private void AddForAllPositions(ref int[] variations, ref int[] boltCounts, ref int[] positions, ref int count, int diceValue)
    {
        for (int i = 0; i < boltCounts[0]; i++)
        {
            positions[0] = i;
            positions[1] = -1;
            positions[2] = -1;
            for (int j = i + 1; j < boltCounts[1]; j++)
            {
                positions[1] = j;
                for (int k = j + 1; k < boltCounts[2]; k++)
                {
                    positions[2] = k;
                    AddCombination(ref positions, ref variations, ref count, diceValue);
                }
                if (boltCounts[2] == 0)
                {
                    AddCombination(ref positions, ref variations, ref count, diceValue);
                }
            }
            if (boltCounts[1] == 0)
            {
                AddCombination(ref positions, ref variations, ref count, diceValue);
            }
        }
    }
}
/// <summary>
/// Holds the live board (CurrentMove), the static cell layout of each row, and the scoring of
/// resulting boards.
/// </summary>
public class MoveController
{
    public MoveState CurrentMove;

    private int rowCount;

    private int rowLength;

    private int rowCenter;

    private int[] playerOrder;

    public CombinationGenerator GameCombs;

    private MoveSearch moveSearch;

    private DifficultyLevel[] difficultyLevels;

    private DifficultyLevel currentLevel;

    /// <summary>
    /// One int array per row. Outer margins hold -1 and inner cells come from bw.BARS. During
    /// scoring, cells under balls temporarily gain 1000.
    /// </summary>
    private List<int[]> boltGrid = new List<int[]>();

    /// <summary>
    /// Indexed by playerOrder[0] to set the order in which a player's balls are dropped during
    /// scoring.
    /// </summary>
    private bn[] ballComparers = new bn[2]
    {
        new bn(1),
        new bn(-1)
    };

    /// <summary>
    /// Scratch array reused by every CalculateMoveScore call.
    /// </summary>
    private BallPos[] sortedBalls = new BallPos[bw.NUM_BALLS];

    public MoveController()
    {
        CreateCombinations();
        CreateDifficultyLevels();
        CurrentMove = new MoveState();
        rowCount = bw.NUM_BOLTS + 2;
        // Each row has NUM_PIECES cells plus 2 * RANGE_BOLT_X margin cells on each side, and
        // rowCenter is its middle index.
        rowLength = bw.NUM_PIECES + bw.RANGE_BOLT_X * 4;
        rowCenter = rowLength / 2;
        for (int i = 0; i < rowCount; i++)
        {
            boltGrid.Add(new int[rowLength]);
        }
    }

    /// <summary>
    /// The top and bottom rows have inset 0, so every middle cell is 0. Inner row i takes bar
    /// pattern barTypes[i - 1], so barTypes needs at least NUM_BOLTS entries.
    /// </summary>
    public void SetBoltData(List<int> barTypes)
    {
        int margin = bw.RANGE_BOLT_X * 2;
        int rightStart = margin + bw.NUM_PIECES;
        int inset = 0;
        for (int i = 0; i < rowCount; i++)
        {
            for (int j = 0; j < margin; j++)
            {
                boltGrid[i][j] = -1;
                boltGrid[i][rightStart + j] = -1;
            }
            for (int k = 0; k < bw.NUM_PIECES; k++)
            {
                if (i == 0 || i == rowCount - 1)
                {
                    int cell = k >= inset && bw.NUM_PIECES - inset > k ? 0 : -1;
                    boltGrid[i][margin + k] = cell;
                }
                else
                {
                    int barType = barTypes[i - 1];
                    boltGrid[i][margin + k] = bw.BARS[barType, k];
                }
            }
        }
    }

    public void SetBoltPositions(ref int[] positions)
    {
        System.Array.Copy(positions, CurrentMove._boltPositions, positions.Length);
    }

    public void SetBallPositions(List<BallPos> firstPlayerBalls, List<BallPos> secondPlayerBalls)
    {
        for (int i = 0; i < bw.NUM_BALLS; i++)
        {
            CurrentMove._ballPositions[0][i] = firstPlayerBalls[i];
            CurrentMove._ballPositions[1][i] = secondPlayerBalls[i];
        }
    }

    public void SetFinishedBalls(ref int[] finishedBalls)
    {
        System.Array.Copy(finishedBalls, CurrentMove._finishedBalls, finishedBalls.Length);
    }

    private void MarkBalls(ref MoveState state, ref BallPos[] balls)
    {
        for (int i = 0; i < balls.Length; i++)
        {
            MarkBall(ref state, balls[i]);
        }
    }

    /// <summary>
    /// The bolt's current offset is subtracted from the ball's column, so the grid row stays fixed
    /// while the bolt slides. Adding 1000 makes the cell, say 0 becoming 1000, stop equalling the 0
    /// or 1 that CountMatchingRows compares against.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void MarkBall(ref MoveState state, helper.Size2 ball)
    {
        int column = rowCenter + ball.X;
        int index = column - state._boltPositions[ball.Y];
        boltGrid[ball.Y][index] += 1000;
    }

    /// <summary>
    /// Mirrors MarkBall. It must see the same bolt offsets and ball positions used when marking, or
    /// the grid keeps a stray +1000 or -1000.
    /// </summary>
    private void UnmarkBalls(ref MoveState state, ref BallPos[] balls)
    {
        for (int i = 0; i < balls.Length; i++)
        {
            helper.Size2 ball = balls[i];
            int column = rowCenter + ball.X;
            int index = column - state._boltPositions[ball.Y];
            boltGrid[ball.Y][index] -= 1000;
        }
    }

    /// <summary>
    /// Adds, for each row from row toward the edge, how far x lies outside the bolt span from
    /// position - BOLT_HALF to position + BOLT_HALF - 1. With BOLT_HALF 2 and a bolt at 0, the span
    /// is -2..1, so x = 3 adds 2, x = -4 adds 2, and x inside the span adds nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int CountHoleDistance(ref MoveState state, int x, int row, int step)
    {
        int distance = 0;
        while (row >= 0 && row <= rowCount - 1)
        {
            int leftGap = state._boltPositions[row] - bw.BOLT_HALF - x;
            int rightGap = x - (state._boltPositions[row] + bw.BOLT_HALF - 1);
            if (leftGap > 0)
            {
                distance += leftGap;
            }
            if (rightGap > 0)
            {
                distance += rightGap;
            }
            row += step;
        }
        return distance;
    }

    /// <summary>
    /// Counts consecutive rows, starting at row and moving by step, whose cell under x equals
    /// cellValue. It stops at the first mismatch or at the board edge.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int CountMatchingRows(ref MoveState state, int x, int row, int step, int cellValue)
    {
        int count = 0;
        int column = rowCenter + x;
        while (row >= 0 && row <= rowCount - 1)
        {
            int index = column - state._boltPositions[row];
            int cell = boltGrid[row][index];
            if (cell == cellValue)
            {
                count++;
                row += step;
                continue;
            }
            return count;
        }
        return count;
    }

    /// <summary>
    /// i = 0 scores the mover players[0] and i = 1 scores players[1]. A ball falls through cells
    /// equal to i. The other player's balls are marked first so they block it. Each own ball is
    /// marked after it drops, so later balls see it. Only the mover earns start, finish and hole
    /// terms. Example for level 0 (VALUE_NORMAL {10, 0}): a mover ball dropping 2 rows gives +20.
    /// Ball positions and finished counts in state are updated in place.
    /// </summary>
    public int CalculateMoveScore(ref MoveState state, int[] players, int direction)
    {
        playerOrder = players;
        int[] scores = new int[bw.NUM_PLAYERS];
        // With players {0, 1} the mover starts at row 0 and finishes at the last row; with {1, 0}
        // this is reversed.
        int finishRow = (rowCount - 1) * players[1];
        int startRow = (rowCount - 1) * players[0];
        for (int i = 0; i < bw.NUM_PLAYERS; i++)
        {
            int player = playerOrder[i];
            int otherPlayer = (player + 1) % bw.NUM_PLAYERS;
            MarkBalls(ref state, ref state._ballPositions[otherPlayer]);
            System.Array.Copy(state._ballPositions[player], sortedBalls, bw.NUM_BALLS);
            System.Array.Sort(sortedBalls, ballComparers[playerOrder[0]]);
            for (int j = 0; j < sortedBalls.Length; j++)
            {
                int id = sortedBalls[j].ID;
                BallPos value = state._ballPositions[player][id];
                if (!value.Finished)
                {
                    int steps = CountMatchingRows(ref state, value.X, value.Y + direction, direction, i);
                    if (steps > 0)
                    {
                        if (i == 0 && startRow == value.Y)
                        {
                            scores[i] += currentLevel.VALUE_START;
                        }
                        // The finish check below compares the ball's Y after this call with
                        // finishRow.
                        value.Add(0, steps * direction);
                        if (i == 0 && finishRow == value.Y)
                        {
                            value.Finished = true;
                            scores[i] += currentLevel.VALUE_FINISH;
                            state._finishedBalls[player]++;
                        }
                        scores[i] += steps * currentLevel.VALUE_NORMAL[i];
                    }
                    if (i == 0 && !value.Finished)
                    {
                        int holeDistance = CountHoleDistance(ref state, value.X, value.Y + direction, direction);
                        if (holeDistance > 0)
                        {
                            scores[i] += holeDistance * currentLevel.VALUE_HOLES[i];
                        }
                    }
                }
                state._ballPositions[player][id] = value;
                MarkBall(ref state, value);
            }
            // Clears every mark so the grid is back to the layout from SetBoltData for the next
            // call.
            UnmarkBalls(ref state, ref state._ballPositions[player]);
            UnmarkBalls(ref state, ref state._ballPositions[otherPlayer]);
        }
        return scores[0] + scores[1];
    }

    /// <summary>
    /// Depends on playerOrder from the most recent CalculateMoveScore call.
    /// </summary>
    public BallPos[] GetOwnBallPositions()
    {
        return CurrentMove._ballPositions[playerOrder[0]];
    }

    public BallPos[] GetOtherBallPositions()
    {
        return CurrentMove._ballPositions[playerOrder[1]];
    }

    private void CreateCombinations()
    {
        GameCombs = new CombinationGenerator();
        GameCombs.CreateCombinationMap();
        moveSearch = new MoveSearch(this);
    }

    /// <summary>
    /// Arguments are per-step values, hole values, start bonus, finish bonus, search iterations and
    /// percent best. Only the last level looks ahead (2 iterations), and levels 0 and 1 pick below
    /// the top score (60 and 95 percent).
    /// </summary>
    private void CreateDifficultyLevels()
    {
        difficultyLevels = new DifficultyLevel[bw.MAX_DIFFICULTY_LEVELS];
        difficultyLevels[0] = new DifficultyLevel(new int[2]
        {
            10,
            0
        }, new int[2]
        {
            -10,
            0
        }, 10, 50, 1, 60);
        difficultyLevels[1] = new DifficultyLevel(new int[2]
        {
            10,
            5
        }, new int[2]
        {
            -10,
            0
        }, 20, 250, 1, 95);
        difficultyLevels[2] = new DifficultyLevel(new int[2]
        {
            15,
            5
        }, new int[2]
        {
            -10,
            10
        }, 50, 500, 1, 100);
        difficultyLevels[3] = new DifficultyLevel(new int[2]
        {
            20,
            15
        }, new int[2]
        {
            -30,
            20
        }, 100, 1000, 1, 100);
        difficultyLevels[4] = new DifficultyLevel(new int[2]
        {
            20,
            20
        }, new int[2]
        {
            -30,
            30
        }, 200, 2000, 2, 100);
    }

    public void SetCurrentEvaluation(int level)
    {
        bo.Log("SetCurrentEvaluation: " + level);
        currentLevel = difficultyLevels[level];
    }

    /// <summary>
    /// Copies this level's search settings into the shared static fields before every top-level
    /// search.
    /// </summary>
    public int CalcMoveCombs(ref MoveState state, int diceValue, int[] players, int direction, int depth, int weight)
    {
        moveSearch.SetEvalValues(currentLevel.SEARCH_ITERATIONS, currentLevel.PERCENT_BEST);
        bo.Log("SetEvalValues: iter: " + currentLevel.SEARCH_ITERATIONS + " percent: " + currentLevel.PERCENT_BEST);
        return moveSearch.CalcMoveCombs(ref state, diceValue, players, direction, depth, weight);
    }

    public MoveState GetBestMove()
    {
        return moveSearch.GetBestMove();
    }
}
public class DifficultyLevel
{
    public int[] VALUE_NORMAL;

    public int[] VALUE_HOLES;

    public int VALUE_START;

    public int VALUE_FINISH;

    public int SEARCH_ITERATIONS;

    public int PERCENT_BEST;

    public DifficultyLevel(int[] normalValues, int[] holeValues, int startValue, int finishValue, int searchIterations, int percentBest)
    {
        VALUE_NORMAL = normalValues;
        VALUE_HOLES = holeValues;
        VALUE_START = startValue;
        VALUE_FINISH = finishValue;
        SEARCH_ITERATIONS = searchIterations;
        PERCENT_BEST = percentBest;
    }
}
