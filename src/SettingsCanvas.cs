/*
 * Connects the settings screen's dropdowns and buttons to the shared GameGrid.GG object.
 * InitSettings copies the stored GameStoreSettings into the dropdowns, pushes difficulty and sound
 * to GameGrid, and relabels every dropdown through SetLanguage. Each dropdown handler passes the
 * selected index on to GameGrid. The new-game and load-game buttons ask for confirmation in a
 * modal first, except in demo mode, where they just return to the game canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsCanvas : MonoBehaviour
{
    public GameObject Cross;
    public Dropdown DropLanguage;
    public Dropdown DropGameMode;
    public Dropdown DropDifficulty;
    public Dropdown DropGfxQuality;

    /// <summary>
    /// Sound state, 1 for on and 0 for off; Cross is visible only at 0.
    /// </summary>
    private int m_soundOnOff = 1;

    public void SetEnabled( bool enabled )
    {
        gameObject.SetActive( enabled );
    }

    public void BtnSettingsOk()
    {
        GameGrid.GG.SaveSettings();
        GameGrid.GG.BtnPress( "gameCanvas" );
    }

    /// <summary>
    /// Confirming deletes the save game and then calls NewGame; declining, or demo mode, just
    /// returns to the game canvas.
    /// </summary>
    public void BtnNewGame()
    {
        if( GameGrid.GG._DemoMode )
        {
            GameGrid.GG.BtnPress( "gameCanvas" );
        }
        else
        {
            GameGrid.GG.ShowModalCanvas( "are_you_sure", ( bool confirmed )=>
            {
                if( confirmed )
                {
                    // yes
                    GameGrid.GG.DeleteSaveGame();
                    GameGrid.GG.NewGame();
                }
                else
                {
                    // no
                    GameGrid.GG.BtnPress( "gameCanvas" );
                }
            }, false );
        }
    }

    public void BtnLoadGame()
    {
        if( GameGrid.GG._DemoMode )
        {
            GameGrid.GG.BtnPress( "gameCanvas" );
        }
        else
        {
            GameGrid.GG.ShowModalCanvas( "are_you_sure", ( bool confirmed )=>
                                          {
                if( confirmed )
                {
                   // yes
                   GameGrid.GG.LoadGame();
                }
                else
                {
                    // no
                    GameGrid.GG.BtnPress( "gameCanvas" );
                }
            }, false );
        }

    }  
 
    public void SetPlayerModeEnable( bool enabled )
    {
        DropGameMode.interactable = enabled;
        DropDifficulty.interactable = enabled;
    }

    public void SetPlayerMode()
    {
        GameGrid.GG.SetPlayerMode( DropGameMode.value );
    }

    public void SetDifficulty()
    {
        GameGrid.GG.SetDifficulty( DropDifficulty.value );
    }

    public void SetGfxQuality()
    {
        GameGrid.GG.SetGfxQuality( DropGfxQuality.value );
    }

    public void BtnSwitchSound()
    {
        // Toggles between 1 and 0: (1 + 1) % 2 = 0 and (0 + 1) % 2 = 1.
        BtnSetSound( ( m_soundOnOff + 1 ) % 2 );
    }

    public void BtnSetSound( int soundOnOff )
    {
        m_soundOnOff = soundOnOff;
        Cross.SetActive( soundOnOff == 0 );
        GameGrid.GG.SetSoundOnOff( soundOnOff );
    }

    public void SetLanguage()
    {
        // The language ID is set before the labels are fetched, so GetItem returns text in the
        // newly chosen language; the choice is also written into the stored settings.
        Localization.LC.SetLanguageID( DropLanguage.value );
        GameGrid.GG.GetGSS()._language = DropLanguage.value;

        // Each loop indexes a fixed number of options (2, 2, MAX_DIFFICULTY_LEVELS, 3), so each
        // dropdown needs at least that many entries or the indexer throws.
        for( int i = 0 ; i < 2 ; ++i )
        {
            DropLanguage.options[i].text = Localization.LC.GetItem( "opt_lang_" + i.ToString() );
        }
        for( int i = 0 ; i < 2 ; ++i )
        {
            DropGameMode.options[i].text = Localization.LC.GetItem( "opt_gamemode_" + i.ToString() );
        }
        for( int i = 0 ; i < Game.MAX_DIFFICULTY_LEVELS ; ++i )
        {
            DropDifficulty.options[i].text = Localization.LC.GetItem( "opt_difficulty_" + i.ToString() );
        }
        for( int i = 0 ; i < 3 ; ++i )
        {
            DropGfxQuality.options[i].text = Localization.LC.GetItem( "opt_gxfquality_" + i.ToString() );
        }

        // Changing option text does not update a dropdown's caption, so each shown value is
        // refreshed.
        DropLanguage.RefreshShownValue();
        DropGameMode.RefreshShownValue();
        DropDifficulty.RefreshShownValue();
        DropGfxQuality.RefreshShownValue();
    }

    public void InitSettings()
    {
        GameStoreSettings gss = GameGrid.GG.GetGSS();

        DropLanguage.value = gss._language;
        DropGameMode.value = gss._playerMode;
        DropDifficulty.value = gss._difficulty;
        DropGfxQuality.value = gss._graphicsQuality;

        // Difficulty is the one dropdown value pushed to GameGrid directly here; sound follows
        // through BtnSetSound below.
        GameGrid.GG.SetDifficulty( gss._difficulty );

        SetLanguage();

        m_soundOnOff = gss._soundOnOff;
        BtnSetSound( m_soundOnOff );
    }
}
