// The scene as the Unity scene holds it, built in code, and the host's side of the screen: typed
// commands become clicks, dropdown choices and swipes, and the screen is printed as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every object the game needs in code and wires them together. It then turns each typed
/// command into the matching click, dropdown choice or swipe, runs frames and renders the result as
/// text.
/// </summary>
public class Scene
{
    /// <summary>
    /// Each frame advances game time by one thirtieth of a second, so COMMAND_TIME gives about 135
    /// frames per command.
    /// </summary>
    public const float FRAME = 1f / 30f;
    // The game time that runs after each command.
    public const float COMMAND_TIME = 4.5f;

    public readonly GameGrid Grid;
    public readonly GameCanvas Canvas;
    public readonly SettingsCanvas Settings;
    public readonly SoundCtrl Sound;

    /// <summary>
    /// Every label, in creation order; Screen prints the visible ones in this order.
    /// </summary>
    private readonly List<Text> m_texts = new List<Text>();
    /// <summary>
    /// Buttons and dropdowns are keyed by the command word, and the same word finds the action in
    /// m_clicks or m_choices.
    /// </summary>
    private readonly Dictionary<string, GameObject> m_buttons = new Dictionary<string, GameObject>();
    private readonly Dictionary<string, Action> m_clicks = new Dictionary<string, Action>();
    private readonly Dictionary<string, Dropdown> m_dropdowns = new Dictionary<string, Dropdown>();
    private readonly Dictionary<string, Action> m_choices = new Dictionary<string, Action>();

    public Scene()
    {
        // The engine is reset before any object is created, so a second Scene starts from nothing.
        Engine.Reset();
        // The grid is created first, but its references to the canvases, sound and modal dialog
        // are only set further down, before Engine.Start.
        Grid = new GameObject("GameGrid").AddComponent<GameGrid>();

        GameObject canvas = Obj("GameCanvas", null, true);
        Canvas = canvas.AddComponent<GameCanvas>();
        Canvas.DicePlane = Obj("DicePlane", canvas, true);
        // Start begins hidden; on its own line the grid's Start shows it for the demo.
        Canvas.BtnStart = Button("start", canvas, false, GridButton("start"));
        Canvas.BtnSettings = Button("settings", canvas, true, GridButton("settings"));
        Canvas.BtnOk = Button("ok", canvas, false, GridButton("ok"));
        Canvas.BtnCancel = Button("cancel", canvas, false, GridButton("cancel"));
        Canvas.GrpUD = Obj("GrpUD", canvas, false);
        Button("up", Canvas.GrpUD, true, GridButton("up"));
        Button("down", Canvas.GrpUD, true, GridButton("down"));
        Canvas.GrpLR = Obj("GrpLR", canvas, false);
        Button("left", Canvas.GrpLR, true, GridButton("left"));
        Button("right", Canvas.GrpLR, true, GridButton("right"));
        // Index 0 and 1 are the players; Screen's Turn line picks a label by this index.
        Canvas.LabelPlayers = new[] { Label("Player0", canvas), Label("Player1", canvas) };
        Canvas.LabelScores = new[] { Label("Score0", canvas), Label("Score1", canvas) };
        Canvas.DiceText = Label("Die", canvas);
        Canvas.DiceNumGames = Label("Rounds", canvas);
        Canvas.DebugText = Label("Debug", canvas);
        Canvas.LabelBonus = Label("Bonus", canvas);
        Canvas.LabelDemo = Label("Demo", canvas);
        Canvas.LabelDemo.text = "DEMO";
        // A disabled label is skipped by Screen even though its object is active.
        Canvas.LabelDemo.enabled = false;
        // The panel is inactive, so the tutorial label inside it stays off screen until the panel
        // is activated.
        Canvas.LabelTutorial = Label("Tutorial", Obj("TutorialPanel", canvas, false));
        Canvas.GrpWin = Obj("GrpWin", canvas, false);
        Canvas.LabelWinPlayer = Label("Winner", Canvas.GrpWin);
        Canvas.LabelWinText = Label("WinText", Canvas.GrpWin);
        Canvas.InfoCalc = Obj("InfoCalc", canvas, false).AddComponent<RawImage>();
        Canvas.InfoPlayer = Obj("InfoPlayer", canvas, true).AddComponent<RawImage>();
        Canvas.PlayerColors = new[] { new Color(1f, 0.5f, 0f), new Color(0f, 0.5f, 1f) };

        GameObject settings = Obj("SettingsCanvas", null, false);
        Settings = settings.AddComponent<SettingsCanvas>();
        // While this object is active, Screen adds "(sound off)" to the Buttons line.
        Settings.Cross = Obj("SoundOff", settings, false);
        Settings.DropLanguage = Drop("language", settings, 2, Settings.SetLanguage);
        Settings.DropGameMode = Drop("mode", settings, 2, Settings.SetPlayerMode);
        // The option count bounds the accepted number: difficulty takes 0 to 4, language and mode
        // 0 to 1, quality 0 to 2.
        Settings.DropDifficulty = Drop("difficulty", settings, bw.MAX_DIFFICULTY_LEVELS, Settings.SetDifficulty);
        Settings.DropGfxQuality = Drop("quality", settings, 3, Settings.SetGfxQuality);
        Button("sound", settings, true, Settings.BtnSwitchSound);
        Button("newgame", settings, true, Settings.BtnNewGame);
        Button("loadgame", settings, true, Settings.BtnLoadGame);
        Button("settingsok", settings, true, Settings.BtnSettingsOk);

        GameObject sound = Obj("Sound", null, true);
        Sound = sound.AddComponent<SoundCtrl>();
        // The order die, balls, win matches GameGrid's SOUND_DICE 0, SOUND_BALLS 1 and SOUND_WIN
        // 2.
        Sound.Sounds = new[] { "die", "balls", "win" }.Select(n => Obj(n, sound, true).AddComponent<AudioSource>()).ToArray();

        Grid.Canvas = Canvas;
        Grid.Settings = Settings;
        Grid.Sounds = Sound;
        Grid.ModalCanvas = Obj("ModalCanvas", null, false);
        Grid.ModalText = Label("Question", Grid.ModalCanvas);
        Button("yes", Grid.ModalCanvas, true, GridButton("yes"));
        // The "no" button is kept so ShowModalCanvas can hide it for dialogs that only need an
        // answer of yes.
        Grid.ModalBtnNo = Button("no", Grid.ModalCanvas, true, GridButton("no"));

        // The engine starts only after all references are set, and one frame then runs so the
        // first screen shows the started game.
        Engine.Start();
        Run(FRAME);
    }

    /// <summary>
    /// Carries out one typed command, lets the given time (for "wait N": N seconds) pass and
    /// returns the screen.
    /// </summary>
    public string Command(string line, float seconds = COMMAND_TIME)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // An empty or blank line is treated as "wait".
        string command = words.Length > 0 ? words[0] : "wait";
        string note = string.Empty;
        int value = 0;
        if (m_buttons.ContainsKey(command))
        {
            // A button counts as visible only when it and all its parents are active, so "up" is
            // refused while GrpUD is hidden.
            if (m_buttons[command].activeInHierarchy)
            {
                m_clicks[command]();
            }
            else
            {
                note = "That button is not on the screen.\n";
            }
        }
        else if (m_dropdowns.ContainsKey(command) && words.Length > 1 && int.TryParse(words[1], out value))
        {
            Dropdown drop = m_dropdowns[command];
            // Out-of-range numbers, hidden dropdowns and locked dropdowns are refused alike; with
            // 5 difficulty options, "difficulty 5" fails.
            if (drop.gameObject.activeInHierarchy && drop.interactable && value >= 0 && value < drop.options.Count)
            {
                // The value is set first, then the handler registered for this dropdown runs.
                drop.value = value;
                m_choices[command]();
            }
            else
            {
                note = "That choice can't be made now.\n";
            }
        }
        else if (command == "swipe" && words.Length > 2 && int.TryParse(words[1], out value))
        {
            // The finger goes down on the bar's row at the board's centre and moves three cells.
            float y = (bw.NUM_BOLTS + 1 - value) * GameGrid.CELL_SIZE;
            // The finger goes down on the bar's row, for example bar 1 gives y = (6 - 1) * 40 =
            // 200.
            Input.mousePosition = new Vector3(0f, y, 0f);
            Input.mouseDown = true;
            // One frame passes with the finger down, so the press and the release fall in
            // different frames.
            Run(FRAME);
            // The release is three cells from the centre: x = -120 for "left", +120 for anything
            // else.
            Input.mousePosition = new Vector3((words[2] == "left" ? -3 : 3) * GameGrid.CELL_SIZE, y, 0f);
            Input.mouseUp = true;
        }
        else if (command != "wait")
        {
            note = "Unknown command.\n";
        }
        // Time passes after every command, even a refused or unknown one; "wait N" runs N seconds
        // instead.
        Run(command == "wait" && words.Length > 1 ? float.Parse(words[1]) : seconds);
        return note + Screen();
    }

    public void Run(float seconds)
    {
        // A zero or negative time runs no frame, and Run(FRAME) runs exactly one.
        for (float t = 0f; t < seconds; t += FRAME)
        {
            Engine.Frame(FRAME);
        }
    }

    /// <summary>
    /// What the screen shows: the visible texts, buttons and choices, the sounds played since the
    /// last look, and the board (O: top player's balls, X: bottom player's, '.': open cell,
    /// ':' cell the other side's balls fall through, '#': solid, '>' the picked bar).
    /// </summary>
    public string Screen()
    {
        StringBuilder s = new StringBuilder();
        // Only enabled labels on active objects with non-empty text are listed; red text is marked
        // so a warning colour shows in plain text.
        s.AppendLine(string.Join(" | ", m_texts.Where(t => t.enabled && t.gameObject.activeInHierarchy && t.text != string.Empty)
            .Select(t => t.gameObject.name + ": " + t.text + (t.color.Equals(Color.red) ? " (red)" : string.Empty))));
        if (Canvas.InfoPlayer.gameObject.activeInHierarchy)
        {
            // The player sign's rotation tells whose turn it is: no rotation about z means player
            // 0.
            s.AppendLine("Turn: " + Canvas.LabelPlayers[Canvas.InfoPlayer.transform.rotation.eulerAngles.z == 0f ? 0 : 1].text
                + (Canvas.InfoCalc.gameObject.activeInHierarchy ? " (calculating)" : string.Empty));
        }
        // Dropdowns show their caption text and are marked when locked.
        s.AppendLine("Buttons: " + string.Join(" ", m_buttons.Where(b => b.Value.activeInHierarchy).Select(b => b.Key)
            .Concat(m_dropdowns.Where(d => d.Value.gameObject.activeInHierarchy)
                .Select(d => d.Key + "=" + d.Value.captionText.text + (d.Value.interactable ? string.Empty : " (locked)")))
            .Concat(Settings.Cross.activeInHierarchy ? new[] { "(sound off)" } : new string[0])));
        foreach (AudioSource source in Sound.Sounds.Where(a => a.isPlaying))
        {
            s.AppendLine("Sound: " + source.gameObject.name);
            // Each sound is stopped once reported, so calling Screen again does not list it a
            // second time.
            source.Stop();
        }
        // The board is left out while the grid object is inactive, for example while the settings
        // are open.
        if (Grid.gameObject.activeInHierarchy)
        {
            s.Append(Board());
        }
        return s.ToString();
    }

    public string Board()
    {
        // A bar is 8 cells and can shift 2 cells each way, so the grid is 2 * (4 + 2) = 12 columns
        // wide and 7 rows high.
        int half = bw.BOLT_HALF + bw.RANGE_BOLT_X;
        char[,] board = new char[bw.NUM_BOLTS + 2, 2 * half];
        // Pass 0 writes the cells and pass 1 writes the balls, so a ball overwrites the cell it
        // sits on.
        for (int pass = 0; pass < 2; pass++)
        {
            for (int i = 0; i < Grid.transform.childCount; i++)
            {
                GameObject piece = Grid.transform.GetChild(i).gameObject;
                // Cells first, balls over them.
                if (piece.name.StartsWith("Ball") == (pass == 1))
                {
                    // This inverts the grid's placement: y = 240 gives row 0 and y = 0 gives row
                    // 6; x = -240 gives column 0.
                    int row = bw.NUM_BOLTS + 1 - Mathf.RoundToInt(piece.transform.position.y / GameGrid.CELL_SIZE);
                    int column = Mathf.RoundToInt(piece.transform.position.x / GameGrid.CELL_SIZE) + half;
                    // The fifth character of "Cell0".."Cell2" or "Ball0".."Ball1" is the kind
                    // digit, which indexes the symbol strings.
                    int kind = piece.name[4] - '0';
                    board[row, column] = pass == 1 ? "OX"[kind] : ".:#"[kind];
                }
            }
        }
        // The dice plane sits on the selected bar's row, so its height marks the picked bar.
        int picked = bw.NUM_BOLTS + 1 - Mathf.RoundToInt(Canvas.DicePlane.transform.position.y / GameGrid.CELL_SIZE);
        StringBuilder s = new StringBuilder();
        for (int row = 0; row < bw.NUM_BOLTS + 2; row++)
        {
            s.Append(row == picked ? "> " : "  ");
            for (int column = 0; column < 2 * half; column++)
            {
                // Cells that nothing covers are printed as blanks.
                s.Append(board[row, column] == '\0' ? ' ' : board[row, column]);
            }
            s.AppendLine();
        }
        return s.ToString();
    }

    private static GameObject Obj(string name, GameObject parent, bool active)
    {
        GameObject o = new GameObject(name);
        // A null parent makes a root object.
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    private Text Label(string name, GameObject parent)
    {
        Text text = Obj(name, parent, true).AddComponent<Text>();
        m_texts.Add(text);
        return text;
    }

    private GameObject Button(string name, GameObject parent, bool active, Action click)
    {
        // A second button with the same name would replace the first in both dictionaries.
        m_buttons[name] = Obj(name, parent, active);
        m_clicks[name] = click;
        return m_buttons[name];
    }

    private static Action GridButton(string name)
    {
        // GameGrid.GG is read at click time, not when the scene is built.
        return () => GameGrid.GG.BtnPress(name);
    }

    private Dropdown Drop(string name, GameObject parent, int options, Action chosen)
    {
        Dropdown drop = Obj(name, parent, true).AddComponent<Dropdown>();
        // The caption is a separate root object and not in m_texts, so it appears only in the
        // Buttons line.
        drop.captionText = new GameObject(name + "Caption").AddComponent<Text>();
        for (int i = 0; i < options; i++)
        {
            // Only the number of options matters; it sets the range that Command accepts.
            drop.options.Add(new Dropdown.OptionData { text = string.Empty });
        }
        m_dropdowns[name] = drop;
        m_choices[name] = chosen;
        return drop;
    }
}
