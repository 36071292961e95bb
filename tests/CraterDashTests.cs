/*
 * Clicks each CraterDash menu button. Play, Restart and MainMenu go through levelloader and reach
 * their scene within a second. Resume sets timeScale back to 1, and ResetScore zeroes the high
 * score.
 */
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CraterDashTests
{
    static void Opens(string button, string scene)
    {
        Program.Click(button);
        Assert.Equal("levelloader", SceneManager.GetActiveScene().name);
        Player.Run(1);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EachMenuButtonDoesItsJob()
    {
        World.Load("CraterDash");
        Opens("Play", "CraterDash");
        Opens("Restart", "CraterDash");

        Time.timeScale = 0;
        Program.Click("Resume");
        Assert.Equal(1, Time.timeScale);

        SingleHighScoreManager.HighScore = 42;
        Program.Click("ResetScore");
        Assert.Equal(0, SingleHighScoreManager.HighScore);

        Opens("MainMenu", "_MainScene");
    }
}
