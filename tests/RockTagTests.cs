/*
 * Plays RockTag through its buttons. Start hides the idle screen and pops out one character sized
 * to its current skin. Tagging a character scores once, and Done stops spawning and shows the end
 * score. Once every character is tagged, none pops out again until the tags wear off.
 */
using System.Linq;
using EvviRen;
using EvviRen.RockTag;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RockTagTests
{
    static string Text(string name) => World.Named(name).GetComponent<Text>().text;

    [Fact]
    public void StartPopsATagScoresOnceAndDoneStopsAndShowsTheScore()
    {
        World.Load("RockTag");
        Program.Click("Start");
        Assert.False(World.Named("Idle").activeSelf); // IdleStateController.Off hides its screen
        var chars = World.Find<CharController>().chars;
        var popped = Assert.Single(chars, c => c.charState == CharState.POPOUT);
        Assert.Equal("popOut", popped.charAnimator.lastTrigger);
        var skin = Assert.Single(popped.charSkins, s => s.overrideController == popped.charAnimator.runtimeAnimatorController);
        Assert.Equal(new Vector2(skin.width, skin.height), popped.GetComponent<RectTransform>().sizeDelta);

        Program.Click(popped.name);
        // A second click on the same character adds nothing.
        Program.Click(popped.name);
        Assert.Equal("1", Text("Score"));

        Program.Click("Done");
        Assert.All(chars, c => Assert.Equal(CharState.IDLE, c.charState));
        Assert.True(World.Named("EndScore").activeSelf);
        Assert.Equal("1", Text("EndScore"));
        Player.Run(3); // spawning stopped
        Assert.All(chars, c => Assert.Equal(CharState.IDLE, c.charState));
    }

    [Fact]
    public void NoneIdleNonePopsTillOneIsIdleAgain()
    {
        World.Load("RockTag");
        Program.Click("Start");
        var chars = World.Find<CharController>().chars;
        // All four are tagged, so none is idle.
        foreach (var c in chars) Program.Click(c.name); // all tagged
        Assert.Equal("4", Text("Score"));
        Player.Run(2.3f);
        Assert.All(chars, c => Assert.Equal("hit", c.charAnimator.lastTrigger));
        Player.Run(0.5f); // tags over 2.5 s after
        Assert.Single(chars, c => c.charState == CharState.POPOUT);
    }
}
