/// <summary>
/// Gathers shared tag names, the settings file path under Unity's persistent data folder, and the
/// enums for player roles, difficulty, game and input state, legend types and setting keys.
/// </summary>
public static class Constants
{
    public const string HidableTag = "Hidable";
    public const string PCControlTag = "PCControl";
    public static string SettingsXMLFilePath = UnityEngine.Application.persistentDataPath + "/Settings.xml";
    public enum CharacterLegendType
    {
        Hide,
        Unhide,
        None
    }

    public enum Difficulties
    {
        Easy,
        Medium,
        Hard
    }

    public enum GameState
    {
        Running,
        Paused
    }

    public enum InputState
    {
        MouseAndKeyboard,
        Controller
    }

    public enum PlayerRole
    {
        Hider,
        Seeker
    }

    public enum Settings
    {
        MusicVolume,
        SFXVolume
    }
}
