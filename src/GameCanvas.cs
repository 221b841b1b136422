/*
 * Drives the in-game HUD: it holds references to buttons, groups, labels and icons, and gives
 * setters that show or hide them or change their text and colours. SetEnabled shows or hides the
 * canvas together with GameGrid.GG. ShowTutorial also changes Time.timeScale. Update spins the
 * calculation icon and blinks the demo label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCanvas : MonoBehaviour
{
    public GameObject DicePlane;

    public GameObject BtnStart;

    public GameObject BtnSettings;

    public GameObject BtnOk;

    public GameObject BtnCancel;

    public GameObject GrpLR;

    public GameObject GrpUD;

    public GameObject GrpWin;

    public Text DiceText;

    public Text DiceNumGames;

    public Text DebugText;

    public Text[] LabelPlayers;

    public Text[] LabelScores;

    public Text LabelWinPlayer;

    public Text LabelWinText;

    public Text LabelBonus;

    public Text LabelDemo;

    public Text LabelTutorial;

    public RawImage InfoCalc;

    public RawImage InfoPlayer;

    public Color[] PlayerColors;

    /// <summary>
    /// Grey given to the name and score labels of the player who is not currently highlighted.
    /// </summary>
    private Color inactiveColor = new Color(0.7f, 0.7f, 0.7f);

    public void SetEnabled(bool enabled)
    {
        gameObject.SetActive(enabled);
        // The grid object follows the canvas, so both appear and disappear together.
        GameGrid.GG.gameObject.SetActive(enabled);
    }

    public void EnableBtnStart(bool enabled)
    {
        BtnStart.SetActive(enabled);
    }

    public void EnableGrpLR(bool enabled)
    {
        GrpLR.SetActive(enabled);
    }

    public void EnableGrpUD(bool enabled)
    {
        GrpUD.SetActive(enabled);
    }

    public void EnableGrpWin(bool enabled)
    {
        GrpWin.SetActive(enabled);
    }

    public void EnableBtnOk(bool enabled)
    {
        BtnOk.SetActive(enabled);
    }

    public void EnableBtnCancel(bool enabled)
    {
        BtnCancel.SetActive(enabled);
    }

    /// <summary>
    /// The demo label and the rounds counter are opposites: enabling one disables the other. Update
    /// still blinks the demo label by toggling its game object.
    /// </summary>
    public void EnableDemo(bool enabled)
    {
        LabelDemo.enabled = enabled;
        DiceNumGames.enabled = !enabled;
    }

    /// <summary>
    /// A negative step hides the tutorial panel (the label's parent) and restores normal speed. Any
    /// other step shows the localized text for "tut_" + step (step 2 gives "tut_2") and halves game
    /// speed.
    /// </summary>
    public void ShowTutorial(int step)
    {
        if (step < 0)
        {
            Time.timeScale = 1f;
            LabelTutorial.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            Time.timeScale = 0.5f;
            LabelTutorial.transform.parent.gameObject.SetActive(true);
            LabelTutorial.text = Localization.LC.GetItem("tut_" + step);
        }
    }

    public void SetDiceText(string text)
    {
        DiceText.text = text;
    }

    /// <summary>
    /// Negative counts are shown as 0. Counts below 10 turn red, so 9 is red and 10 is white.
    /// </summary>
    public void SetDiceNumGames(int rounds)
    {
        rounds = Mathf.Max(0, rounds);
        DiceNumGames.color = rounds >= 10 ? Color.white : Color.red;
        DiceNumGames.text = Localization.LC.GetItem("remaining_rounds") + rounds;
    }

    public void SetDebugText(string text)
    {
        DebugText.text = text;
    }

    /// <summary>
    /// Colours the given player's labels and the info image. It greys out index (player + 1) %
    /// NUM_PLAYERS, so with two players the highlight flips. The image turns 0 degrees for player 0
    /// and 180 for player 1.
    /// </summary>
    public void SetPlayer(int player)
    {
        LabelPlayers[player].color = PlayerColors[player];
        LabelScores[player].color = PlayerColors[player];
        LabelPlayers[(player + 1) % bw.NUM_PLAYERS].color = inactiveColor;
        LabelScores[(player + 1) % bw.NUM_PLAYERS].color = inactiveColor;
        InfoPlayer.color = PlayerColors[player];
        InfoPlayer.transform.rotation = Quaternion.Euler(0f, 0f, player * 180);
    }

    public void SetScore(int player, int score)
    {
        LabelScores[player].text = score.ToString();
    }

    public void ShowCalcIcon(bool show)
    {
        InfoCalc.gameObject.SetActive(show);
    }

    public void SetDicePlane(int x, int y, int width, int height)
    {
        RectTransform rectTransform = (RectTransform)DicePlane.transform;
        rectTransform.position = new Vector3(x, y, 0f);
        rectTransform.sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// The icon turns clockwise at a frame-rate independent speed. sin(time * 4) has a period of
    /// about 1.57 s, so the demo label is on for roughly 0.79 s and then off for the same time.
    /// </summary>
    private void Update()
    {
        InfoCalc.transform.Rotate(0f, 0f, -Time.deltaTime * bw.INFOCALC_ROT_SPEED);
        float wave = Mathf.Sin(Time.time * 4f);
        LabelDemo.gameObject.SetActive(wave > 0f);
    }
}
