/*
 * Drives the example's scenes frame by frame through the test Player and checks the flow between
 * them: a menu click reaching its game through the loader, the home button, timeouts, fireworks,
 * and analytics written on quit. Each test starts from World.Load, which resets the player, points
 * the data folder at a new temporary directory and runs two frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneFlowTests
{
    static string Scene => SceneManager.GetActiveScene().name;

    static void RunUntil(string scene)
    {
        // The 600-frame cap ends the loop if the scene never arrives, so the caller's assertion
        // fails instead of the test hanging.
        for (int i = 0; i < 600 && Scene != scene; i++)
            Player.Frame();
    }

    [Fact]
    public void MenuButtonOpensItsGameThroughTheLoadingBar()
    {
        World.Load("_MainScene");
        int loaded = 0;
        Action count = () => loaded++;
        // Colours are sampled every frame while a LevelLoader exists, skipping repeats, so the
        // list holds each distinct colour in order of first appearance.
        var bar = new List<Color>();
        LevelLoader.OnLevelLoaded += count;
        try
        {
            Program.Click("GigPoster");   // its hit animation's event calls GoToGame
            for (int i = 0; i < 600 && Scene != "GigPoster"; i++)
            {
                Player.Frame();
                var loader = World.Find<LevelLoader>();
                if (loader != null && !bar.Contains(loader.loadingBar.color))
                    bar.Add(loader.loadingBar.color);
            }
            // One more second after arrival gives a late OnLevelLoaded time to fire, so the count
            // of one also rules out a second announcement.
            Player.Run(1);
        }
        finally { LevelLoader.OnLevelLoaded -= count; }

        Assert.Equal("GigPoster", Scene);
        // Colours before the first red are dropped; the rest must be exactly red then green, so
        // [white, red, green] passes while [red, yellow, green] fails.
        Assert.Equal(new[] { Color.red, Color.green }, bar.SkipWhile(c => !c.Equals(Color.red)));
        Assert.Equal(1, loaded);
        Assert.Equal(GameScene.GigPoster, GameManager.Instance.currentScene);
    }

    [Fact]
    public void HomeButtonInAGameOpensBuildIndexZero()
    {
        World.Load("_MainScene");
        Program.Click("GigPoster");
        RunUntil("GigPoster");
        Player.Run(1);   // the home button's entrance
        Program.Click("HomeButton");
        Player.Run(2);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TimeoutRunOutGoesHomeStoppedInTimeDoesNot()
    {
        World.Load("GigPoster");
        Player.Run(2.5f);   // the rocket reaches Venus and starts the level's own timeout, which ours replace
        var timeout = TimeoutManager.instance;
        timeout.StartTimeout(1);
        Player.Run(0.5f);
        // Stopped 0.5 s into a 1 s timeout, then another second passes: 1.5 s after the start, so
        // a timeout that kept running would already have sent the game home.
        timeout.StopTimeout();
        Player.Run(1);
        Assert.Equal("GigPoster", Scene);

        timeout.StartTimeout(1);
        // 1.5 s exceeds the 1 s timeout, so this time the scene must change.
        Player.Run(1.5f);
        Assert.Equal("_MainScene", Scene);
    }

    [Fact]
    public void FireworksBurstInTheSnowContainer()
    {
        World.Load("GigPoster");
        var container = FireworksController.instance.snowburstController.container;
        var bursts = new HashSet<Snowburst>();
        FireworksController.instance.UnleashFireworks();
        // Bursts are gathered on every frame, so ones that finish and leave the container still
        // count towards the three.
        for (int i = 0; i < 120; i++)
        {
            foreach (Transform child in container)
                if (child.GetComponent<Snowburst>() is Snowburst burst)
                    bursts.Add(burst);
            Player.Frame();
        }
        Assert.True(bursts.Count >= 3, bursts.Count + " bursts");
    }

    [Fact]
    public void PlaytimeIsAveragedInTheHoursReport()
    {
        World.Load("RockTag");
        string game = "Flow" + Guid.NewGuid().ToString("N");   // the report map outlives the world
        World.Find<GameplayAnalytics>().gameName = game;
        Program.Click("Start");
        // This real one-second wait is what puts the averaged playtime between 1 and 5.
        Thread.Sleep(1000);
        Program.Click("Done");
        SceneManager.LoadScene("_MainScene");   // the menu's AnalyticsManager writes open hours on quit
        Player.Frame();
        Player.Quit();

        var data = Directory.GetFiles(Path.Combine(Application.dataPath, "Analytics_Temp"))
            .SelectMany(f => XDocument.Load(f).Descendants("data")).ToList();
        // Single needs exactly one entry per action, which the unique game name guarantees across
        // all files in the folder.
        XElement Action(string name) => data.Single(d => (string)d.Element("action") == game + name);
        Assert.Equal("1", (string)Action("_Start").Element("value"));
        Assert.Equal("1", (string)Action("_AVG_Playtime").Element("length"));
        Assert.InRange(double.Parse((string)Action("_AVG_Playtime").Element("value"), CultureInfo.InvariantCulture), 1, 5);
    }
}
