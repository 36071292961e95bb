using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    // Notes each "attention" pulse a button's animator receives, as an animation event would.
    class PulseLog : MonoBehaviour
    {
        public List<string> log;
        void Pulsed() => log.Add(gameObject.name);
    }

    [Fact]
    public void PulseGoesToEachButtonInTurnWrapsAndSkipsAPressedOne()
    {
        World.Load("_MainScene");
        var log = new List<string>();
        foreach (var button in World.Find<ButtonManager>().buttons)
        {
            button.gameObject.AddComponent<PulseLog>().log = log;
            button.GetComponent<Animator>().AddEvent("attention", "Pulsed", 0);
        }
        Player.Run(12.2f); // a pulse every 3 s
        Assert.Equal(new[] { "GigPoster", "RockTag", "CraterDash", "GigPoster" }, log);

        Player.Run(2.6f);
        Program.Click("RockTag"); // pressed just before its turn, half a second before its game opens
        Player.Run(0.4f);
        Assert.Equal(4, log.Count);
        Assert.Equal("hit", World.Named("RockTag").GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void TapsBurstSnowUpToTheLimitWithOneSoundEachAndItMeltsAway()
    {
        World.Load("_MainScene");
        var snow = World.Find<SnowburstController>();
        int Particles() => snow.container.GetComponentsInChildren<Snowburst>().Length;
        var counts = new List<int>();
        int sounds = SnowSounds(() =>
        {
            for (int i = 0; i < 11; i++)
            {
                Program.Drag(new Vector2(300, 200), null);
                counts.Add(Particles());
            }
        });

        // 10 a tap up to the limit of 100; the 11th tap spawns none and is silent.
        Assert.Equal(Enumerable.Range(1, 11).Select(i => Math.Min(10 * i, 100)), counts);
        Assert.Equal(10, sounds);
        Player.Run(0.55f);
        Assert.Equal(0, Particles());
        Assert.Empty(snow.activeParticles);
    }

    [Fact]
    public void ATwoFingerTapBurstsSnowAtBothPointsWithOneSound()
    {
        World.Load("_MainScene");
        var snow = World.Find<SnowburstController>();
        var points = new[] { new Vector2(500, 500), new Vector2(1400, 300) };
        int sounds = SnowSounds(() => Program.Touch(points, points));

        foreach (var point in points)
            Assert.Equal(10, snow.activeParticles.Count(p => Vector2.Distance(p.transform.position, point) < 50));
        Assert.Equal(1, sounds);
    }

    // How many times the snow's sound plays while the action runs.
    static int SnowSounds(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString().Split('\n').Count(l => l.Trim() == "sound: snow");
    }
}
