/// <summary>
/// The player's settings; GameGrid saves and loads them.
/// </summary>
public class GameStoreSettings
{
    public int _language;
    public int _playerMode;
    public int _difficulty;
    public int _graphicsQuality;
    public int _soundOnOff = 1;
}
