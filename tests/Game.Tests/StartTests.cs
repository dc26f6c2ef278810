using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// The program's start as the host runs it: boot, splash, the director loading the first scene.
public class StartTests : FrameTest
{
    static void StepUntil(System.Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Engine.Step();
    }

    [Fact]
    public void TheStartFadesTheSplashAndPlaysTheFirstScene()
    {
        UnityPlayer.Boot();
        var bar = GameObject.Find("ProgressBar").GetComponent<Slider>();
        var splashSeen = false;
        StepUntil(() => (splashSeen |= GameObject.Find("Splash") != null) && SceneManager.GetActiveScene().name == "SkyWalkerMainMenu" && Time.timeScale == 1);

        Assert.True(splashSeen);
        Assert.Equal("SkyWalkerMainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, bar.value);
        Assert.Null(GameObject.Find("Splash"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TypedConsoleLinesRunTheGamesCommands()
    {
        UnityPlayer.Boot();
        Engine.Step();
        var gameUI = GameObject.Find("GameUI");

        Assert.True(DevConsole.Console.Run("objFind GameUI"));
        Assert.True(DevConsole.Console.Run("objEnable 0"));

        Assert.False(gameUI.activeSelf);
    }
}
