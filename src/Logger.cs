using UnityEngine;

/// <summary>
/// The game's log, written through Debug.Log. bo is the same logger under the name that MoveController.cs uses.
/// </summary>
public class Logger
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }
}

public class bo : Logger
{
}
