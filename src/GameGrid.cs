/*
 * Runs a two-player game in which each turn shifts bars sideways by as many single steps as the
 * die shows and then lets the balls fall. Awake builds the cell and ball objects and a state
 * machine whose phases go dice, then shift for a human or calc for the computer, then fall, then
 * dice again or win. Each frame, Update feeds the swipe detector and then the current phase. The
 * nested phases call back into the one GameGrid through the static GG. The live board is in
 * m_board and is copied to m_turnStart when a turn begins. HandOver passes it to the
 * MoveController before the computer's move and before the fall, and a finished turn outside the
 * demo is saved as space-separated integers.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using statemachine;

/// <summary>
/// The game's core. It keeps the board (bars, balls, finished counts), runs the turns through a
/// state machine, hands the board to the MoveController for the fall rule and the computer's
/// move, and drives the canvases and the sound.
/// </summary>
public class GameGrid : MonoBehaviour
{
    /// <summary>
    /// The only instance; the nested phases and the scene's button actions reach the grid through
    /// it. It is set in Awake.
    /// </summary>
    public static GameGrid GG;

    public GameCanvas Canvas;
    public SettingsCanvas Settings;
    public SoundCtrl Sounds;
    public GameObject ModalCanvas;
    public Text ModalText;
    public GameObject ModalBtnNo;

    /// <summary>
    /// While true, the computer plays both sides, the tutorial is shown, no game is saved and a
    /// finished game restarts by itself.
    /// </summary>
    public bool _DemoMode;

    // The board is drawn with one cell per CELL_SIZE screen units; row 0 is at the top.
    public const int CELL_SIZE = 40;
    /// <summary>
    /// m_rounds counts down only when the turn returns to player 0, so 20 rounds are 40 turns.
    /// </summary>
    public const int NUM_ROUNDS = 20;
    /// <summary>
    /// The phases advance in steps of this much game time.
    /// </summary>
    private const float STEP_TIME = 0.5f;
    private const int SOUND_DICE = 0;
    private const int SOUND_BALLS = 1;
    private const int SOUND_WIN = 2;

    private GameStoreSettings m_gss = new GameStoreSettings();
    private StateMachine m_fsm;
    private MoveController m_moveController;
    private SwipeDetector m_swipe;
    private System.Action<bool> m_modalCallback;

    // The board now and as it was when the turn began (Cancel goes back to it).
    private MoveState m_board = new MoveState();
    private MoveState m_turnStart = new MoveState();
    private List<int> m_barTypes = new List<int>();
    // The rolls to come; the first is the next turn's.
    private List<int> m_dice = new List<int>();
    /// <summary>
    /// The current roll, which is also the exact number of single shifts the turn must make before
    /// Ok is enabled.
    /// </summary>
    private int m_diceValue;
    private int m_player;
    private int m_rounds;
    /// <summary>
    /// The selected bar, kept within 1..NUM_BOLTS; rows 0 and NUM_BOLTS + 1 are fixed rows without
    /// bars.
    /// </summary>
    private int m_bolt = 1;
    /// <summary>
    /// The last tutorial step, shown again by ShowTexts in the demo.
    /// </summary>
    private int m_tutorial;
    /// <summary>
    /// Seven rows of 8 cells: the five bars plus the fixed top and bottom rows.
    /// </summary>
    private GameObject[,] m_cells = new GameObject[bw.NUM_BOLTS + 2, bw.NUM_PIECES];
    private GameObject[,] m_balls = new GameObject[bw.NUM_PLAYERS, bw.NUM_BALLS];

    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "savegame.txt"); }
    }

    private static string SettingsPath
    {
        get { return Path.Combine(Application.persistentDataPath, "settings.txt"); }
    }

    private void Awake()
    {
        GG = this;
        m_moveController = new MoveController();
        m_swipe = new SwipeDetector(CELL_SIZE);
        m_fsm = new StateMachine(gameObject);
        // Each phase is given the comma-separated states it may go to, and Next refuses any other.
        m_fsm.AddState("dice", new DicePhase("shift,calc"));
        m_fsm.AddState("shift", new ShiftPhase("fall"));
        m_fsm.AddState("calc", new CalcPhase("fall"));
        m_fsm.AddState("fall", new FallPhase("dice,win"));
        m_fsm.AddState("win", new WinPhase(string.Empty));
        for (int row = 0; row < bw.NUM_BOLTS + 2; row++)
        {
            for (int k = 0; k < bw.NUM_PIECES; k++)
            {
                m_cells[row, k] = AddChild("Cell");
            }
        }
        for (int p = 0; p < bw.NUM_PLAYERS; p++)
        {
            for (int i = 0; i < bw.NUM_BALLS; i++)
            {
                m_balls[p, i] = AddChild("Ball" + p);
                // IDs are set once here; NewGame uses them to spread the balls over the start row.
                m_board._ballPositions[p][i].ID = i;
            }
        }
    }

    private void Start()
    {
        // The five values are read in the order SaveSettings writes them; without a file the
        // defaults stay.
        int[] s = ReadInts(SettingsPath);
        if (s != null)
        {
            m_gss._language = s[0];
            m_gss._playerMode = s[1];
            m_gss._difficulty = s[2];
            m_gss._graphicsQuality = s[3];
            m_gss._soundOnOff = s[4];
        }
        Settings.InitSettings();
        SetGfxQuality(m_gss._graphicsQuality);
        // The demo: the computer plays both sides with the tutorial until Start is pressed.
        _DemoMode = true;
        Canvas.EnableDemo(true);
        Settings.SetPlayerModeEnable(false);
        NewGame();
        Canvas.EnableBtnStart(true);
    }

    private void EndDemo()
    {
        // Demo games are never saved, so LoadGame resumes the player's last saved game or starts a
        // new one.
        _DemoMode = false;
        Canvas.ShowTutorial(-1);
        Canvas.EnableDemo(false);
        Settings.SetPlayerModeEnable(true);
        Canvas.EnableBtnStart(false);
        LoadGame();
    }

    private void Update()
    {
        // The swipe detector runs before the phase, so the shift phase sees input from this same
        // frame.
        m_swipe.Update();
        m_fsm.Update();
    }

    public GameStoreSettings GetGSS()
    {
        return m_gss;
    }

    public void SaveSettings()
    {
        // The order must match the indices Start reads: language, mode, difficulty, quality,
        // sound.
        WriteInts(SettingsPath, new List<int> { m_gss._language, m_gss._playerMode, m_gss._difficulty, m_gss._graphicsQuality, m_gss._soundOnOff });
    }

    public void SetPlayerMode(int mode)
    {
        m_gss._playerMode = mode;
    }

    public void SetDifficulty(int level)
    {
        m_gss._difficulty = level;
        // Difficulty is also passed to the controller, which judges the computer's moves by it.
        m_moveController.SetCurrentEvaluation(level);
    }

    public void SetGfxQuality(int level)
    {
        m_gss._graphicsQuality = level;
        QualitySettings.SetQualityLevel(level);
    }

    public void SetSoundOnOff(int on)
    {
        m_gss._soundOnOff = on;
    }

    /// <summary>
    /// "settings" and "gameCanvas" switch between the two canvases, "yes" and "no" answer the
    /// modal dialog, "start" ends the demo; every other button goes to the current phase.
    /// </summary>
    public void BtnPress(string name)
    {
        if (name == "settings" || name == "gameCanvas")
        {
            // Hiding the game canvas hides this object too, so the turn waits.
            Canvas.SetEnabled(name == "gameCanvas");
            Settings.SetEnabled(name == "settings");
            ShowTexts();
        }
        else if (name == "yes" || name == "no")
        {
            ModalCanvas.SetActive(false);
            // The dialog is closed before the callback runs.
            m_modalCallback(name == "yes");
        }
        else if (name == "start" && _DemoMode)
        {
            EndDemo();
        }
        else
        {
            // "start" outside the demo reaches the phase here; only the win phase acts on it.
            m_fsm.BtnPress(name);
        }
    }

    public void ShowModalCanvas(string key, System.Action<bool> callback, bool okOnly)
    {
        ModalText.text = Localization.LC.GetItem(key);
        // With okOnly the "no" button is hidden, leaving "yes" as the only answer.
        ModalBtnNo.SetActive(!okOnly);
        ModalCanvas.SetActive(true);
        m_modalCallback = callback;
    }

    public void NewGame()
    {
        m_barTypes.Clear();
        for (int i = 0; i < bw.NUM_BOLTS; i++)
        {
            // Random.Range with ints excludes its maximum, so each of the five bars gets one of
            // the four bar types 0..3.
            m_barTypes.Add(Random.Range(0, bw.BARS.GetLength(0)));
        }
        // Player 0's balls start in the top row, player 1's in the bottom row, in alternate columns.
        for (int p = 0; p < bw.NUM_PLAYERS; p++)
        {
            foreach (BallPos ball in m_board._ballPositions[p])
            {
                // With BOLT_HALF 4, player 0's balls start at columns -4, -2, 0 and 2 in row 0,
                // and player 1's at -3, -1, 1 and 3 in row 6.
                ball.X = 2 * ball.ID - bw.BOLT_HALF + p;
                ball.Y = (bw.NUM_BOLTS + 1) * p;
                ball.Finished = false;
            }
        }
        // All bars start centred, with offset 0.
        System.Array.Clear(m_board._boltPositions);
        System.Array.Clear(m_board._finishedBalls);
        m_player = 0;
        m_rounds = NUM_ROUNDS;
        StartGame("dice");
    }

    /// <summary>
    /// Continues the saved game, or begins a new one when there is none.
    /// </summary>
    public void LoadGame()
    {
        // Reads the values back in the order SaveGame writes them: 5 bar types, 7 offsets, X, Y
        // and a finished flag for each of the 8 balls, 2 finished counts, the player and the
        // rounds, 40 numbers in all.
        int[] d = ReadInts(SavePath);
        if (d == null)
        {
            NewGame();
            return;
        }
        int n = 0;
        m_barTypes.Clear();
        for (int i = 0; i < bw.NUM_BOLTS; i++)
        {
            m_barTypes.Add(d[n++]);
        }
        for (int row = 0; row < bw.NUM_BOLTS + 2; row++)
        {
            m_board._boltPositions[row] = d[n++];
        }
        foreach (BallPos[] balls in m_board._ballPositions)
        {
            foreach (BallPos ball in balls)
            {
                ball.X = d[n++];
                ball.Y = d[n++];
                ball.Finished = d[n++] == 1;
            }
        }
        for (int p = 0; p < bw.NUM_PLAYERS; p++)
        {
            m_board._finishedBalls[p] = d[n++];
        }
        m_player = d[n++];
        m_rounds = d[n];
        // A game that ended on the saved turn goes straight to the win phase.
        StartGame(IsGameOver() ? "win" : "dice");
    }

    private void SaveGame()
    {
        List<int> d = new List<int>(m_barTypes);
        // The offsets of the two fixed rows are written too, so seven offsets are stored.
        d.AddRange(m_board._boltPositions);
        foreach (BallPos[] balls in m_board._ballPositions)
        {
            foreach (BallPos ball in balls)
            {
                d.Add(ball.X);
                d.Add(ball.Y);
                d.Add(ball.Finished ? 1 : 0);
            }
        }
        d.AddRange(m_board._finishedBalls);
        d.Add(m_player);
        d.Add(m_rounds);
        WriteInts(SavePath, d);
    }

    public void DeleteSaveGame()
    {
        if (File.Exists(SavePath))
        {
            File.Delete(SavePath);
        }
    }

    /// <summary>
    /// The dice are rolled ahead, so a look-ahead sees the roll that really comes next; take
    /// removes the first.
    /// </summary>
    public int GetDiceValue(int index, bool take)
    {
        // Missing rolls from 1 to 3 are appended up to the index. For example, an empty list and
        // index 2 add three rolls.
        while (m_dice.Count <= index)
        {
            m_dice.Add(Random.Range(1, bw.DICE_RANDRANGE_MAX + 1));
        }
        int value = m_dice[index];
        if (take)
        {
            // take removes the first roll whatever index was read.
            m_dice.RemoveAt(0);
        }
        return value;
    }

    private void StartGame(string phase)
    {
        // Switches to the game canvas, gives the controller the bar types, draws the board and
        // only then enters the phase.
        BtnPress("gameCanvas");
        m_moveController.SetBoltData(m_barTypes);
        ShowBoard();
        m_fsm.ChangeState(phase);
    }

    private void BeginTurn()
    {
        m_diceValue = GetDiceValue(0, true);
        Canvas.SetDiceText(m_diceValue.ToString());
        // The snapshot is taken after the roll; Cancel restores it and StepsMade measures against
        // it.
        m_turnStart.Clone(m_board);
        ShowTexts();
        PlaySound(SOUND_DICE);
        Tutorial(0);
    }

    private bool IsComputer(int player)
    {
        // Player mode 0 makes player 1 the computer; in the demo both players are.
        return _DemoMode || (m_gss._playerMode == 0 && player == 1);
    }

    private int[] Players()
    {
        // The mover comes first.
        return new int[] { m_player, 1 - m_player };
    }

    private int Direction()
    {
        // Player 0 starts in row 0 and moves toward higher rows, player 1 the other way.
        return m_player == 0 ? 1 : -1;
    }

    private void SelectBolt(int bolt)
    {
        // Selecting up from bar 1 or down from bar 5 stays on that bar.
        m_bolt = Mathf.Clamp(bolt, 1, bw.NUM_BOLTS);
        // The dice plane is drawn over the selected bar at its offset; Scene.Board reads its
        // height to mark the bar.
        Canvas.SetDicePlane(m_board._boltPositions[m_bolt] * CELL_SIZE, RowY(m_bolt), bw.NUM_PIECES * CELL_SIZE, CELL_SIZE);
    }

    /// <summary>
    /// Shifts a bar one cell with the balls on it; a shift past RANGE_BOLT_X or past the die's
    /// steps is refused.
    /// </summary>
    private void ShiftBolt(int bolt, int step)
    {
        // The step is tried and then undone if it breaks a limit. With a roll of 2 and two steps
        // made, a third is undone, but a step back toward the start lowers the count and is kept.
        m_board._boltPositions[bolt] += step;
        if (Mathf.Abs(m_board._boltPositions[bolt]) > bw.RANGE_BOLT_X || StepsMade() > m_diceValue)
        {
            m_board._boltPositions[bolt] -= step;
        }
        else
        {
            // Balls on the bar move with it only when the shift stands.
            m_board.MoveBalls(bolt, step);
        }
        // The board is redrawn even for a refused step or a step of 0.
        ShowBoard();
        SelectBolt(bolt);
    }

    private int StepsMade()
    {
        int steps = 0;
        for (int row = 1; row <= bw.NUM_BOLTS; row++)
        {
            // Distance from the turn's start, so shifting a bar right and then left counts as 0
            // steps.
            steps += Mathf.Abs(m_board._boltPositions[row] - m_turnStart._boltPositions[row]);
        }
        return steps;
    }

    /// <summary>
    /// The bar under a screen position, or 0 when there is none.
    /// </summary>
    private int BoltAt(Vector3 pos)
    {
        // For example, y = 200 is row 1. For the column, x = 0 on an unshifted bar gives cell 0 -
        // 0 + 4 = 4, inside the bar; a position beyond the bar's 8 cells gives 0.
        int row = bw.NUM_BOLTS + 1 - Mathf.RoundToInt(pos.y / CELL_SIZE);
        if (row < 1 || row > bw.NUM_BOLTS)
        {
            return 0;
        }
        int cell = Mathf.RoundToInt(pos.x / CELL_SIZE) - m_board._boltPositions[row] + bw.BOLT_HALF;
        return cell >= 0 && cell < bw.NUM_PIECES ? row : 0;
    }

    private void HandOver()
    {
        m_moveController.SetBoltPositions(ref m_board._boltPositions);
        // The lists are built from the board's arrays and hold the same ball objects.
        m_moveController.SetBallPositions(new List<BallPos>(m_board._ballPositions[0]), new List<BallPos>(m_board._ballPositions[1]));
        m_moveController.SetFinishedBalls(ref m_board._finishedBalls);
    }

    private void ComputerMove()
    {
        HandOver();
        // The number the search returns is shown as debug text.
        int count = m_moveController.CalcMoveCombs(ref m_moveController.CurrentMove, m_diceValue, Players(), Direction(), 0, 1);
        Combination combination = m_moveController.GetBestMove()._combination;
        // Applied as the single steps a human makes; an unused slot has no shift.
        for (int j = 0; j < combination.Positions.Length; j++)
        {
            for (int step = 0; step < Mathf.Abs(combination.Variations[j]); step++)
            {
                // Positions are 0-based bar indices, so 1 is added for the row. A variation of -2
                // at position 0 becomes two left shifts of bar 1, each checked by ShiftBolt.
                ShiftBolt(combination.Positions[j] + 1, System.Math.Sign(combination.Variations[j]));
            }
        }
        Canvas.SetDebugText(count.ToString());
        Tutorial(1);
    }

    /// <summary>
    /// The fall rule is the one the computer judges by. The controller's state holds the board's
    /// own ball objects, so the balls move in place.
    /// </summary>
    private void DropBalls()
    {
        HandOver();
        m_moveController.CalculateMoveScore(ref m_moveController.CurrentMove, Players(), Direction());
        // Only the finished counts need copying back, since the balls have already moved in place.
        System.Array.Copy(m_moveController.CurrentMove._finishedBalls, m_board._finishedBalls, bw.NUM_PLAYERS);
        ShowBoard();
        ShowTexts();
        PlaySound(SOUND_BALLS);
        Tutorial(2);
    }

    private void EndTurn()
    {
        m_player = 1 - m_player;
        if (m_player == 0)
        {
            // The round ends when player 1 has moved.
            m_rounds--;
        }
        if (!_DemoMode)
        {
            // Saving after the turn has passed makes LoadGame resume at the next player's turn.
            SaveGame();
        }
    }

    private bool IsGameOver()
    {
        // The game ends when the rounds are used up or when either player has finished all 4
        // balls.
        return m_rounds <= 0 || m_board._finishedBalls[0] == bw.NUM_BALLS || m_board._finishedBalls[1] == bw.NUM_BALLS;
    }

    /// <summary>
    /// The player with more finished balls, or -1 for a draw.
    /// </summary>
    private int Winner()
    {
        int lead = m_board._finishedBalls[0] - m_board._finishedBalls[1];
        // For example, 3 finished balls against 1 gives a lead of 2, so player 0 wins.
        return lead > 0 ? 0 : (lead < 0 ? 1 : -1);
    }

    private void Tutorial(int step)
    {
        if (_DemoMode)
        {
            m_tutorial = step;
            Canvas.ShowTutorial(step);
        }
    }

    private void PlaySound(int sound)
    {
        // A sound setting of 0 silences every game sound.
        if (m_gss._soundOnOff != 0)
        {
            Sounds.PlaySound(sound);
        }
    }

    /// <summary>
    /// Sets every text of the game canvas, so a change of language shows at once.
    /// </summary>
    private void ShowTexts()
    {
        for (int p = 0; p < bw.NUM_PLAYERS; p++)
        {
            Canvas.LabelPlayers[p].text = Localization.LC.GetItem("player_" + p);
            Canvas.SetScore(p, m_board._finishedBalls[p]);
        }
        Canvas.SetPlayer(m_player);
        Canvas.SetDiceNumGames(m_rounds);
        int winner = Winner();
        // The win texts are set on every refresh but are only seen while GrpWin is active.
        Canvas.LabelWinPlayer.text = winner < 0 ? string.Empty : Localization.LC.GetItem("player_" + winner);
        Canvas.LabelWinText.text = Localization.LC.GetItem(winner < 0 ? "draw" : "wins");
        if (_DemoMode)
        {
            Canvas.ShowTutorial(m_tutorial);
        }
    }

    private void ShowBoard()
    {
        for (int row = 0; row < bw.NUM_BOLTS + 2; row++)
        {
            for (int k = 0; k < bw.NUM_PIECES; k++)
            {
                // The fixed top and bottom rows are open cells.
                bool bar = row > 0 && row <= bw.NUM_BOLTS;
                // The cell's name carries its kind digit, which Scene.Board reads; the fixed rows
                // are always Cell0.
                m_cells[row, k].name = "Cell" + (bar ? bw.BARS[m_barTypes[row - 1], k] : 0);
                // Column k of a bar at offset -2 sits at k - 4 - 2, so cell 0 is at column -6.
                Place(m_cells[row, k], k - bw.BOLT_HALF + m_board._boltPositions[row], row);
            }
        }
        for (int p = 0; p < bw.NUM_PLAYERS; p++)
        {
            for (int i = 0; i < bw.NUM_BALLS; i++)
            {
                Place(m_balls[p, i], m_board._ballPositions[p][i].X, m_board._ballPositions[p][i].Y);
            }
        }
    }

    private GameObject AddChild(string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = transform;
        return child;
    }

    private static void Place(GameObject piece, int column, int row)
    {
        piece.transform.position = new Vector3(column * CELL_SIZE, RowY(row), 0f);
    }

    private static int RowY(int row)
    {
        // Row 0 is at y = 240 and row 6 at y = 0; BoltAt and Scene.Board invert this.
        return (bw.NUM_BOLTS + 1 - row) * CELL_SIZE;
    }

    private static int[] ReadInts(string path)
    {
        // Returns null when the file is absent.
        return File.Exists(path) ? System.Array.ConvertAll(File.ReadAllText(path).Split(' '), int.Parse) : null;
    }

    private static void WriteInts(string path, List<int> values)
    {
        // The folder is created first, so the first save works on a fresh data path.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(path, string.Join(" ", values));
    }

    /// <summary>
    /// A phase of the turn. Tick counts the steps of STEP_TIME game time since the phase began.
    /// </summary>
    private class Phase : State
    {
        private float m_time;

        public Phase(string followStates) : base(followStates)
        {
        }

        public override void OnEnter(StateMachine fsm)
        {
            m_time = 0f;
        }

        /// <summary>
        /// The number of the step that has just been completed in this frame, else 0.
        /// </summary>
        protected int Tick()
        {
            // For example, time 0.48 plus a frame of 0.033 gives 0.513, so the step number rises
            // from 0 to 1 and 1 is returned. Each step is reported once, in the frame that crosses
            // it.
            int before = (int)(m_time / STEP_TIME);
            m_time += Time.deltaTime;
            int after = (int)(m_time / STEP_TIME);
            return after > before ? after : 0;
        }

        protected void Next(StateMachine fsm, string key)
        {
            if (HasFollowState(key))
            {
                fsm.ChangeState(key);
            }
            else
            {
                bo.Log("No follow state " + key + " after " + fsm.GetCurrentStateName());
            }
        }
    }

    private class DicePhase : Phase
    {
        public DicePhase(string followStates) : base(followStates)
        {
        }

        public override void OnEnter(StateMachine fsm)
        {
            base.OnEnter(fsm);
            GG.BeginTurn();
        }

        public override void Update(StateMachine fsm)
        {
            if (Tick() == 1)
            {
                // After half a second the turn goes to the computer or to the player.
                Next(fsm, GG.IsComputer(GG.m_player) ? "calc" : "shift");
            }
        }
    }

    private class ShiftPhase : Phase
    {
        public ShiftPhase(string followStates) : base(followStates)
        {
        }

        /// <summary>
        /// Without the base call the timer is not reset; this phase waits on input and never calls
        /// Tick.
        /// </summary>
        public override void OnEnter(StateMachine fsm)
        {
            // Ok and Cancel stay hidden until Shift enables them.
            GG.Canvas.EnableGrpUD(true);
            GG.Canvas.EnableGrpLR(true);
            GG.SelectBolt(GG.m_bolt);
        }

        public override void OnExit(StateMachine fsm)
        {
            GG.Canvas.EnableGrpUD(false);
            GG.Canvas.EnableGrpLR(false);
            GG.Canvas.EnableBtnOk(false);
            GG.Canvas.EnableBtnCancel(false);
        }

        public override void Update(StateMachine fsm)
        {
            SwipeDetector.SwipeGesture gesture = GG.m_swipe.GetGesture();
            // The bar is found from the detector's position; a swipe that is not on a bar is
            // ignored.
            int bolt = GG.BoltAt(GG.m_swipe.GetPos());
            if ((gesture == SwipeDetector.SwipeGesture.SWIPE_LEFT || gesture == SwipeDetector.SwipeGesture.SWIPE_RIGHT) && bolt > 0)
            {
                Shift(bolt, gesture == SwipeDetector.SwipeGesture.SWIPE_LEFT ? -1 : 1);
            }
        }

        public override void BtnPress(StateMachine fsm, string btnName)
        {
            switch (btnName)
            {
                case "up":
                    GG.SelectBolt(GG.m_bolt - 1);
                    break;
                case "down":
                    GG.SelectBolt(GG.m_bolt + 1);
                    break;
                case "left":
                    Shift(GG.m_bolt, -1);
                    break;
                case "right":
                    Shift(GG.m_bolt, 1);
                    break;
                case "cancel":
                    // Back to the turn's start; a shift by 0 then redraws and resets the buttons.
                    GG.m_board.Clone(GG.m_turnStart);
                    Shift(GG.m_bolt, 0);
                    break;
                case "ok":
                    // No step count is checked here; the Ok button is only shown when the steps
                    // equal the roll.
                    Next(fsm, "fall");
                    break;
            }
        }

        private void Shift(int bolt, int step)
        {
            GG.ShiftBolt(bolt, step);
            int steps = GG.StepsMade();
            // Ok needs exactly the roll used, while Cancel needs any step made.
            GG.Canvas.EnableBtnOk(steps == GG.m_diceValue);
            GG.Canvas.EnableBtnCancel(steps > 0);
        }
    }

    private class CalcPhase : Phase
    {
        public CalcPhase(string followStates) : base(followStates)
        {
        }

        public override void OnEnter(StateMachine fsm)
        {
            base.OnEnter(fsm);
            GG.Canvas.ShowCalcIcon(true);
        }

        public override void Update(StateMachine fsm)
        {
            if (Tick() == 1)
            {
                // The move is computed after half a second, so the calculating icon shows for at
                // least one step.
                GG.ComputerMove();
                Next(fsm, "fall");
            }
        }

        public override void OnExit(StateMachine fsm)
        {
            GG.Canvas.ShowCalcIcon(false);
        }
    }

    /// <summary>
    /// The shifted bars show for a step, then the balls fall, then the turn passes.
    /// </summary>
    private class FallPhase : Phase
    {
        public FallPhase(string followStates) : base(followStates)
        {
        }

        public override void Update(StateMachine fsm)
        {
            // After half a second the balls fall, and after one second the turn passes.
            int step = Tick();
            if (step == 1)
            {
                GG.DropBalls();
            }
            else if (step == 2)
            {
                GG.EndTurn();
                // EndTurn runs before the check, so the round just ended already counts.
                Next(fsm, GG.IsGameOver() ? "win" : "dice");
            }
        }
    }

    private class WinPhase : Phase
    {
        public WinPhase(string followStates) : base(followStates)
        {
        }

        public override void OnEnter(StateMachine fsm)
        {
            base.OnEnter(fsm);
            GG.Canvas.EnableGrpWin(true);
            GG.Canvas.EnableBtnStart(true);
            GG.ShowTexts();
            GG.PlaySound(SOUND_WIN);
        }

        public override void OnExit(StateMachine fsm)
        {
            GG.Canvas.EnableGrpWin(false);
            // Start stays visible only in the demo, where it ends the demo.
            GG.Canvas.EnableBtnStart(GG._DemoMode);
        }

        public override void Update(StateMachine fsm)
        {
            // In the demo the next game begins by itself.
            if (GG._DemoMode && Tick() == 4)
            {
                // NewGame enters the dice phase, which ends this phase.
                GG.NewGame();
            }
        }

        public override void BtnPress(StateMachine fsm, string btnName)
        {
            if (btnName == "start")
            {
                // Outside the demo, Start begins a new game; in the demo, BtnPress ends the demo
                // instead.
                GG.NewGame();
            }
        }
    }
}
