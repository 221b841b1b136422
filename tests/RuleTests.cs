/*
 * Checks the game rules directly, without a scene: the move search and ball fall in
 * MoveController, swipe classification in SwipeDetector, and the state machine. Controller sets
 * the evaluation level, bar types and bar positions before a test adds balls, and Balls builds one
 * side's balls in ID order from x, y pairs. Probe is a State that logs each callback, so the order
 * of enter, button and exit calls can be compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using statemachine;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: the search, the fall, the swipe and the state machine.
/// </summary>
public class RuleTests
{
    private static List<BallPos> Balls(params int[] xy)
    {
        // Needs 2 × NUM_BALLS values: Balls(-4, 0, -3, 1, ...) puts ball 0 at (-4, 0) and ball 1
        // at (-3, 1); fewer values throw.
        return Enumerable.Range(0, bw.NUM_BALLS).Select(i => new BallPos { ID = i, X = xy[2 * i], Y = xy[2 * i + 1] }).ToList();
    }

    private static MoveController Controller(int level, int[] barTypes, int[] boltPositions)
    {
        MoveController controller = new MoveController();
        controller.SetCurrentEvaluation(level);
        controller.SetBoltData(barTypes.ToList());
        // Bar positions go in by reference with one extra entry at each end: bar p's shift sits at
        // index p + 1, as the checks below read it.
        controller.SetBoltPositions(ref boltPositions);
        return controller;
    }

    [Fact]
    public void SearchReturnsALegalCombinationForEachDieAndLeavesTheStateAlone()
    {
        int[] bolts = { 0, 2, -2, 1, 0, 0, 0 };
        // Level 0 picks below the best score, level 3 the best; neither looks ahead.
        foreach (int level in new[] { 0, 3 })
        {
            MoveController controller = Controller(level, new[] { 0, 1, 2, 3, 0 }, bolts);
            List<BallPos> top = Balls(-4, 0, -3, 1, 0, 0, 2, 0);
            List<BallPos> bottom = Balls(-3, 6, -1, 6, 1, 6, 3, 6);
            controller.SetBallPositions(top, bottom);
            // Every die value is searched on the same controller, so a search must not disturb
            // what the next one starts from.
            for (int die = 1; die <= bw.DICE_RANDRANGE_MAX; die++)
            {
                controller.CalcMoveCombs(ref controller.CurrentMove, die, new[] { 0, 1 }, 1, 0, 1);
                Combination combination = controller.GetBestMove()._combination;
                int[] used = combination.Positions.Where(p => p >= 0).ToArray();
                // Unused slots hold negative positions; no bar may appear twice, the steps must
                // add up to the die, and each shifted bar must stay within ±RANGE_BOLT_X.
                Assert.Equal(used.Length, used.Distinct().Count());
                Assert.Equal(die, combination.Variations.Sum(Math.Abs));
                Assert.All(used, p => Assert.InRange(bolts[p + 1] + combination.Variations[Array.IndexOf(combination.Positions, p)], -bw.RANGE_BOLT_X, bw.RANGE_BOLT_X));
                Assert.Equal(new[] { -4, 0, -3, 1 }, top.Take(2).SelectMany(b => new[] { b.X, b.Y }));
            }
        }
    }

    [Fact]
    public void BallsFallThroughOpenCellsInOrderAndAreBlockedByBalls()
    {
        // Every bar of type 0 unshifted: columns -4 and 1 are open from top to bottom.
        MoveController controller = Controller(2, new[] { 0, 0, 0, 0, 0 }, new int[bw.NUM_BOLTS + 2]);
        List<BallPos> top = Balls(1, 3, -3, 0, -2, 0, 2, 0);
        List<BallPos> bottom = Balls(-4, 6, -4, 4, 1, 6, 3, 6);
        controller.SetBallPositions(top, bottom);
        int[] finished = new int[bw.NUM_PLAYERS];
        controller.SetFinishedBalls(ref finished);

        // The bottom player moves up: the ball furthest along goes first and finishes, the one
        // behind it stops under it, the one under a top ball stops there, a solid cell holds.
        controller.CalculateMoveScore(ref controller.CurrentMove, new[] { 1, 0 }, -1);
        BallPos[] own = controller.GetOwnBallPositions();
        Assert.Equal(new[] { 1, 0, 4, 6 }, own.Select(b => b.Y));
        Assert.Equal(new[] { false, true, false, false }, own.Select(b => b.Finished));
        // The finished count per player: none for the top side, one for the bottom.
        Assert.Equal(new[] { 0, 1 }, controller.CurrentMove._finishedBalls);
        // Only the moving side falls; the top balls keep their rows.
        Assert.Equal(new[] { 3, 0, 0, 0 }, controller.GetOtherBallPositions().Select(b => b.Y));
    }

    [Fact]
    public void SwipesAreClassifiedByDirectionAndLength()
    {
        SwipeDetector swipe = new SwipeDetector(50f);
        // Presses at (100, 100) and releases at the given offset, one Update for each event; the
        // button flags are cleared after each so no event repeats.
        SwipeDetector.SwipeGesture Release(float x, float y, bool pressed = true)
        {
            Input.mousePosition = new Vector3(100f, 100f, 0f);
            Input.mouseDown = pressed;
            swipe.Update();
            Input.mouseDown = false;
            Input.mousePosition = new Vector3(100f + x, 100f + y, 0f);
            Input.mouseUp = true;
            swipe.Update();
            Input.mouseUp = false;
            return swipe.GetGesture();
        }

        Assert.Equal(SwipeDetector.SwipeGesture.SWIPE_RIGHT, Release(120f, 30f));
        // The position kept is where the press started, not where it was released.
        Assert.Equal(100f, swipe.GetPos().x);
        Assert.Equal(SwipeDetector.SwipeGesture.SWIPE_LEFT, Release(-120f, 0f));
        Assert.Equal(SwipeDetector.SwipeGesture.SWIPE_UP, Release(10f, 120f));
        // A short horizontal release of 30 still reports SWIPE_UP, as a mostly vertical one does.
        Assert.Equal(SwipeDetector.SwipeGesture.SWIPE_UP, Release(30f, 0f));
        // Without a press, a release gives SWIPE_NONE.
        Assert.Equal(SwipeDetector.SwipeGesture.SWIPE_NONE, Release(-120f, 0f, false));
    }

    private class Probe : State
    {
        public readonly List<string> Log = new List<string>();

        public Probe(string followStates) : base(followStates)
        {
        }

        public override void OnEnter(StateMachine fsm)
        {
            Log.Add("enter");
        }

        public override void OnExit(StateMachine fsm)
        {
            Log.Add("exit");
        }

        public override void BtnPress(StateMachine fsm, string btnName)
        {
            Log.Add(btnName);
        }
    }

    [Fact]
    public void StateMachineKnowsFollowStatesRoutesButtonsAndReentersAState()
    {
        Probe a = new Probe("b,c");
        Probe b = new Probe(null);
        StateMachine fsm = new StateMachine(null);
        fsm.AddState("a", a);
        fsm.AddState("b", b);
        Assert.True(a.HasFollowState("c"));
        Assert.False(a.HasFollowState("a") || b.HasFollowState("a"));

        fsm.SetState("a");
        fsm.BtnPress("ok");
        // Changing to the current state exits and re-enters it, although a lists only b and c as
        // follow states.
        fsm.ChangeState("a");
        fsm.ChangeState("b");
        // After the change, buttons reach b only.
        fsm.BtnPress("start");
        Assert.Equal(new[] { "enter", "ok", "exit", "enter", "exit" }, a.Log);
        Assert.Equal(new[] { "enter", "start" }, b.Log);
        Assert.Equal("b", fsm.GetCurrentStateName());
    }
}
