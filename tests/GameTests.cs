/*
 * Drives a whole game scene through typed commands and simulated seconds, and checks its printed
 * screen, board rows, dropdown captions and save file. Demo points the data folder at a fresh
 * temporary directory and seeds the engine's random numbers before building the Scene, so a second
 * Scene built in the same fact reads the first one's saves; Dispose removes the folder. Start adds
 * the start command that ends the demo, and PlayTurn, Choose, Rows and Offset are the moves and
 * readings the facts share.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's stand-in keeps its time, input and objects in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, each run through the scene as the start builds it and the commands a player types.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each fact, so each fact gets its own folder; nothing here
    /// creates it.
    /// </summary>
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public void Dispose()
    {
        // A fact that never saved leaves no folder, so the delete is guarded.
        if (Directory.Exists(m_dir))
        {
            Directory.Delete(m_dir, true);
        }
    }

    private Scene Demo(int seed = 1)
    {
        // Set before the Scene is built so that whatever the new scene reads or rolls uses this
        // folder and seed.
        Application.persistentDataPath = m_dir;
        UnityEngine.Random.InitState(seed);
        return new Scene();
    }

    /// <summary>
    /// The start, then Start ends the demo.
    /// </summary>
    private Scene Start(int seed = 1)
    {
        Scene s = Demo(seed);
        s.Command("start", 0f);
        return s;
    }

    private static int Die(Scene s)
    {
        // The die is shown as digits; Parse throws if the text holds anything else.
        return int.Parse(s.Canvas.DiceText.text);
    }

    private static string[] Rows(Scene s)
    {
        // Each '>' becomes a space so rows compare equal wherever '>' is drawn; the board is split
        // into one string per row.
        return s.Board().Replace(">", " ").Split(Environment.NewLine);
    }

    // A bar row's offset: its first cell is drawn at column BOLT_HALF + offset + 2 (the margin).
    private static int Offset(Scene s, int row)
    {
        // The first bar, ball or hole character gives the column; taking off the margin and the
        // range yields the shift, so a bar moved one step left gives -1. A row with none of them
        // gives -3 - RANGE_BOLT_X.
        return Rows(s)[row].IndexOfAny(".:#OX".ToCharArray()) - 2 - bw.RANGE_BOLT_X;
    }

    /// <summary>
    /// Shifts bars 1, 2, ... a step each (left where right is refused) until the die is used,
    /// then OK; returns the screen after the time that follows.
    /// </summary>
    private static string PlayTurn(Scene s, float seconds = Scene.COMMAND_TIME)
    {
        // Waits once when the bar buttons are hidden, so the presses below happen with them shown.
        if (!s.Canvas.GrpUD.activeSelf)
        {
            s.Command("wait");
        }
        for (int i = 0; i < bw.NUM_BOLTS; i++)
        {
            s.Command("up", 0f);
        }
        // Die(s) is read on each pass; with a die of 3 the loop shifts bars 1, 2 and 3 one step
        // each, moving down between them.
        for (int i = 0; i < Die(s); i++)
        {
            if (i > 0)
            {
                s.Command("down", 0f);
            }
            string before = s.Board();
            s.Command("right", 0f);
            // An unchanged board means the right step was refused, so that bar goes left instead.
            if (s.Board() == before)
            {
                s.Command("left", 0f);
            }
        }
        // The shifts ran at zero time; OK then lets the given seconds pass and returns the screen.
        return s.Command("ok", seconds);
    }

    private static void Choose(Scene s, params string[] choices)
    {
        s.Command("settings", 0f);
        foreach (string choice in choices)
        {
            s.Command(choice, 0f);
        }
        s.Command("settingsok");
    }

    [Fact]
    public void StartShowsTheGameAndContinuesTheSavedGame()
    {
        Scene s = Start();
        string screen = s.Screen();
        Assert.Contains("Player0: Top | Player1: Bottom | Score0: 0 | Score1: 0 | Die: ", screen);
        Assert.Contains("Rounds: Rounds left: 20", screen);
        Assert.Equal(new[] { "English", "Against the computer", "Very easy", "Low" },
            new[] { s.Settings.DropLanguage, s.Settings.DropGameMode, s.Settings.DropDifficulty, s.Settings.DropGfxQuality }.Select(d => d.captionText.text));
        // Row 0 holds the top side's balls (O) and row NUM_BOLTS + 1 the bottom side's (X), in
        // every second column.
        Assert.Equal("    O.O.O.O.  ", Rows(s)[0]);
        Assert.Equal("    .X.X.X.X  ", Rows(s)[bw.NUM_BOLTS + 1]);

        PlayTurn(s);
        string[] saved = Rows(s);
        // Another seed still shows the first scene's board and round count, so both came from the
        // save.
        Scene again = Start(2);
        Assert.Equal(saved, Rows(again));
        Assert.Contains("Rounds left: 19", again.Screen());
    }

    [Fact]
    public void HumanTurnKeepsShiftsWithinRangeAndDieAndCancels()
    {
        Scene s = Start();
        s.Command("wait");
        int die = Die(s);
        string[] start = Rows(s);
        Assert.False(s.Canvas.BtnCancel.activeSelf);
        // Three rights on bar 1, then one on bar 2: bar 1 is held to the smaller of the die and
        // the range.
        s.Command("right", 0f);
        s.Command("right", 0f);
        s.Command("right", 0f);
        s.Command("down", 0f);
        s.Command("right", 0f);
        Assert.Equal(Math.Min(die, bw.RANGE_BOLT_X), Offset(s, 1));
        Assert.Equal(die == 3 ? 1 : 0, Offset(s, 2));
        Assert.True(s.Canvas.BtnOk.activeSelf);
        Assert.True(s.Canvas.BtnCancel.activeSelf);

        // Cancel puts back the board from the start of the turn and hides OK and Cancel again.
        s.Command("cancel", 0f);
        Assert.Equal(start, Rows(s));
        Assert.False(s.Canvas.BtnOk.activeSelf || s.Canvas.BtnCancel.activeSelf);

        // A swipe on bar 3 shifts it one step left; OK shows only when the shifts use the whole
        // die, here only for a die of 1.
        s.Command("swipe 3 left", 0.1f);
        Assert.Equal(-1, Offset(s, 3));
        Assert.Equal(die == 1, s.Canvas.BtnOk.activeSelf);
        s.Command("cancel", 0f);

        string after = PlayTurn(s);
        Assert.Contains("Turn: Top", after);
        Assert.Contains("Rounds left: 19", after);
        Assert.True(s.Canvas.GrpLR.activeSelf);
    }

    [Fact]
    public void ComputerAppliesItsBestMoveAndLooksAheadWithTheNextRoll()
    {
        Scene s = Start();
        Choose(s, "difficulty 4");
        // OK, then the fall (1 s) and the computer's die (0.5 s): it is calculating.
        string screen = PlayTurn(s, 1.7f);
        Assert.Contains("Turn: Bottom (calculating)", screen);
        int die = Die(s);
        // Read before the computer moves; the last wait checks that the next die shown equals it.
        int next = s.Grid.GetDiceValue(0, false);
        int[] before = Enumerable.Range(1, bw.NUM_BOLTS).Select(row => Offset(s, row)).ToArray();

        s.Command("wait", 0.5f);
        Assert.False(s.Canvas.InfoCalc.gameObject.activeSelf);
        // The computer's shifts, summed as absolute steps over all bars, use exactly the die.
        Assert.Equal(die, Enumerable.Range(1, bw.NUM_BOLTS).Sum(row => Math.Abs(Offset(s, row) - before[row - 1])));
        CombinationGenerator combinations = new CombinationGenerator();
        combinations.CreateCombinationMap();
        // Every combination of its die, then of the real next roll for each kept move.
        int expected = combinations.CombinationMap[die].Combinations.Count + bw.NUM_BEST_MOVES * combinations.CombinationMap[next].Combinations.Count;
        Assert.Equal(expected.ToString(), s.Canvas.DebugText.text);

        s.Command("wait");
        Assert.Equal(next, Die(s));
    }

    [Fact]
    public void TwoPlayersBothMoveByHand()
    {
        Scene s = Start();
        Choose(s, "mode 1");
        string screen = PlayTurn(s);
        Assert.Contains("Turn: Bottom", screen);
        // Bottom now gets the bar buttons, so it is played by hand; rounds drop only after both
        // sides have moved.
        Assert.Contains("Buttons: settings up down left right", screen);
        Assert.Contains("Rounds left: 20", screen);
        screen = PlayTurn(s);
        Assert.Contains("Turn: Top", screen);
        Assert.Contains("Rounds left: 19", screen);
    }

    [Fact]
    public void GameEndsWithTheWinnerAndStartBeginsANewGame()
    {
        Scene s = Start();
        Choose(s, "mode 1");
        string screen = string.Empty;
        // At most two turns per round, stopping once the win group appears.
        for (int turn = 0; turn < 2 * GameGrid.NUM_ROUNDS && !s.Canvas.GrpWin.activeSelf; turn++)
        {
            screen = PlayTurn(s);
        }
        Assert.True(s.Canvas.GrpWin.activeSelf);
        string[] rows = Rows(s);
        // A side's score is its balls that reached the far edge: O in the bottom row for Top, X in
        // row 0 for Bottom.
        int top = rows[bw.NUM_BOLTS + 1].Count(c => c == 'O');
        int bottom = rows[0].Count(c => c == 'X');
        Assert.Equal(top.ToString(), s.Canvas.LabelScores[0].text);
        Assert.Equal(bottom.ToString(), s.Canvas.LabelScores[1].text);
        string result = top > bottom ? "Winner: Top | WinText: wins!" : (top < bottom ? "Winner: Bottom | WinText: wins!" : "WinText: Draw!");
        Assert.Contains(result, screen);
        Assert.Contains("Sound: win", screen);
        Assert.Contains("Buttons: start settings", screen);

        screen = s.Command("start");
        Assert.False(s.Canvas.GrpWin.activeSelf);
        Assert.Contains("Score0: 0 | Score1: 0", screen);
        Assert.Contains("Rounds left: 20", screen);
        Assert.Contains("Turn: Top", screen);
    }

    [Fact]
    public void SettingsChangeTheGameAndAreReadAtTheNextStart()
    {
        Scene s = Start();
        s.Command("wait");
        string die = s.Canvas.DiceText.text;
        s.Command("settings", 0f);
        Assert.False(s.Grid.gameObject.activeInHierarchy);
        Assert.False(s.Canvas.gameObject.activeSelf);
        // Ten seconds pass while settings are open; the die text is later checked unchanged.
        s.Command("wait", 10f);
        foreach (string choice in new[] { "language 1", "mode 1", "difficulty 3", "quality 2", "sound" })
        {
            s.Command(choice, 0f);
        }
        string screen = s.Command("settingsok", 0f);
        Assert.Contains("Player0: Oben | Player1: Unten", screen);
        Assert.Contains("Rounds: Verbleibende Runden: 20", screen);
        Assert.Equal(die, s.Canvas.DiceText.text);
        Assert.Equal(2, QualitySettings.GetQualityLevel());

        // Reset by hand so the check below shows that Start restores level 2 from the saved
        // settings.
        QualitySettings.SetQualityLevel(0);
        Scene again = Start();
        Assert.Equal(new[] { "Deutsch", "Zwei Spieler", "Schwer", "Hoch" },
            new[] { again.Settings.DropLanguage, again.Settings.DropGameMode, again.Settings.DropDifficulty, again.Settings.DropGfxQuality }.Select(d => d.captionText.text));
        Assert.True(again.Settings.Cross.activeSelf);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        // Two players: the bottom side moves by hand.
        Assert.Contains("Buttons: settings up down left right", PlayTurn(again));
    }

    [Fact]
    public void NewGameAndLoadGameAskFirstAndRestoreTheSave()
    {
        Scene s = Start();
        Choose(s, "mode 1");
        PlayTurn(s);
        string[] saved = Rows(s);

        s.Command("right", 0f);
        s.Command("settings", 0f);
        // Joins the screen's lines with " | " and shortens the settings button list, so one
        // Contains checks that the question comes right before the buttons.
        Assert.Contains("Question: Are you sure? | Buttons: settings", s.Command("newgame", 0f).Replace(Environment.NewLine, " | ").Replace("Buttons: sound newgame loadgame settingsok yes no", "Buttons: settings"));
        s.Command("no", 0f);
        Assert.True(s.Grid.gameObject.activeInHierarchy);
        // No keeps the unsaved right shift, so the board differs from the save.
        Assert.NotEqual(saved, Rows(s));

        s.Command("settings", 0f);
        s.Command("loadgame", 0f);
        string screen = s.Command("yes", 0f);
        Assert.Equal(saved, Rows(s));
        Assert.Contains("Turn: Bottom", screen);
        Assert.Contains("Rounds left: 20", screen);
        Assert.True(File.Exists(Path.Combine(m_dir, "savegame.txt")));

        s.Command("settings", 0f);
        s.Command("newgame", 0f);
        screen = s.Command("yes");
        // A confirmed new game deletes the save file and resets the board.
        Assert.False(File.Exists(Path.Combine(m_dir, "savegame.txt")));
        Assert.Contains("Turn: Top", screen);
        Assert.Equal("    O.O.O.O.  ", Rows(s)[0]);
    }

    [Fact]
    public void SoundPlaysForDieBallsAndNotWhenOff()
    {
        Scene s = Demo();
        s.Screen();
        Assert.Contains("Sound: die", s.Command("start", 0f));
        string screen = PlayTurn(s, 0.7f);
        Assert.Contains("Sound: balls", screen);
        Assert.DoesNotContain("Sound: die", screen);

        Choose(s, "sound");
        Assert.DoesNotContain("Sound:", s.Command("wait", 10f));
    }

    [Fact]
    public void DemoPlaysBothSidesWithTheTutorialUntilStart()
    {
        Scene s = Demo();
        Assert.Contains("Tutorial: The die says", s.Screen());
        Assert.Equal(0.5f, Time.timeScale);
        Assert.False(s.Settings.DropGameMode.interactable || s.Settings.DropDifficulty.interactable);
        // At half speed a phase takes a second: the die, the computer's shift, the fall.
        Assert.Contains("Turn: Top (calculating)", s.Command("wait", 1.4f));
        Assert.Contains("Tutorial: Shift one bar", s.Command("wait", 1f));
        Assert.Contains("Tutorial: Balls fall", s.Command("wait", 1f));
        Assert.Contains("Turn: Bottom (calculating)", s.Command("wait", 2f));

        bool ended = false;
        // Runs up to 400 simulated seconds until a game has ended and its win group has closed
        // again, that is, until the demo has gone on to a new game.
        for (int second = 0; second < 400 && !(ended && !s.Canvas.GrpWin.activeSelf); second++)
        {
            s.Run(1f);
            ended |= s.Canvas.GrpWin.activeSelf;
        }
        Assert.True(ended);
        Assert.Contains("Rounds left: 20", s.Canvas.DiceNumGames.text);
        Assert.False(Directory.Exists(m_dir) && File.Exists(Path.Combine(m_dir, "savegame.txt")));

        string screen = s.Command("start");
        // Start ends the demo: normal speed, no tutorial or demo label, unlocked dropdowns and a
        // fresh game played by hand.
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Tutorial:", screen);
        Assert.False(s.Canvas.LabelDemo.enabled);
        Assert.True(s.Settings.DropGameMode.interactable);
        Assert.Contains("Rounds left: 20", screen);
        Assert.Contains("Buttons: settings up down left right", screen);
    }
}
