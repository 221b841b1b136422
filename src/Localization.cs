/*
 * Keeps every game text in an English and a German form and returns the one for the language set
 * last. LC is one shared instance, so a SetLanguageID call on it changes what later GetItem calls
 * through it return; the text table is static and shared by every instance.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts in English (0) and German (1).
/// </summary>
public class Localization
{
    public static Localization LC = new Localization();

    /// <summary>
    /// Starts at 0, so texts come out in English until SetLanguageID is called.
    /// </summary>
    private int m_languageID;

    private static readonly Dictionary<string, string[]> s_items = new Dictionary<string, string[]>
    {
        { "tut_0", new[] { "The die says how many steps you may shift the bars.", "Der Würfel sagt, um wie viele Schritte du die Balken schieben darfst." } },
        { "tut_1", new[] { "Shift one bar by all steps, or several bars by some.", "Schiebe einen Balken um alle Schritte oder mehrere um einige." } },
        { "tut_2", new[] { "Balls fall through aligned holes. Bring yours to the far side!", "Kugeln fallen durch Löcher, die übereinander stehen. Bring deine auf die andere Seite!" } },
        { "remaining_rounds", new[] { "Rounds left: ", "Verbleibende Runden: " } },
        { "are_you_sure", new[] { "Are you sure?", "Bist du sicher?" } },
        { "opt_lang_0", new[] { "English", "Englisch" } },
        { "opt_lang_1", new[] { "German", "Deutsch" } },
        { "opt_gamemode_0", new[] { "Against the computer", "Gegen den Computer" } },
        { "opt_gamemode_1", new[] { "Two players", "Zwei Spieler" } },
        { "opt_difficulty_0", new[] { "Very easy", "Sehr leicht" } },
        { "opt_difficulty_1", new[] { "Easy", "Leicht" } },
        { "opt_difficulty_2", new[] { "Medium", "Mittel" } },
        { "opt_difficulty_3", new[] { "Hard", "Schwer" } },
        { "opt_difficulty_4", new[] { "Very hard", "Sehr schwer" } },
        { "opt_gxfquality_0", new[] { "Low", "Niedrig" } },
        { "opt_gxfquality_1", new[] { "Medium", "Mittel" } },
        { "opt_gxfquality_2", new[] { "High", "Hoch" } },
        { "player_0", new[] { "Top", "Oben" } },
        { "player_1", new[] { "Bottom", "Unten" } },
        { "wins", new[] { "wins!", "gewinnt!" } },
        { "draw", new[] { "Draw!", "Unentschieden!" } }
    };

    public void SetLanguageID(int id)
    {
        // Stores the index without a check; any value other than 0 or 1 makes each later GetItem
        // throw IndexOutOfRangeException.
        m_languageID = id;
    }

    public string GetItem(string key)
    {
        // Looks up the key, then indexes its two-entry array by language: GetItem("wins") after
        // SetLanguageID(1) gives "gewinnt!". An unknown key throws KeyNotFoundException.
        return s_items[key][m_languageID];
    }
}
