using UnityEngine;

/// <summary>
/// Registers with the engine stand-in what the editor's scenes and prefabs hold, built in code
/// with blank art: the "Splash" scene with the GameData prefab, the "Loading" level scene, and
/// the assets the game loads by name.
/// </summary>
public static class GameScenes
{
    public static void Register()
    {
        GameData.Register();
        LevelScene.Register();
        UiAsset.Register();
    }
}
