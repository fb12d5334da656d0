/*
 * Starts the game and checks that it reaches the Loading scene with the item, map, UI and game
 * singletons set, and that init tracking and an ad video load were logged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashKeepsGameDataAndLoadsTheLevelScene()
    {
        StartGame();
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.NotNull(ItemManager.inst);
        Assert.NotNull(Map.inst);
        Assert.NotNull(UIController.share);
        Assert.NotNull(GameManager.share);
        Assert.Contains("gt_init_info", Log);
        Assert.Contains("AdManager.LoadVideo", Log);
    }
}
