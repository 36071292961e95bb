/*
 * Checks that GameManager announces only real state changes and that the end screen shows a
 * ScoreManager's score and rating. Each test begins with Player.Reset.
 */
using System.Linq;
using Puzzle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StateTests
{
    [Fact]
    public void GameManagerAnnouncesOnlyRealChangesAndResetsSilently()
    {
        Player.Reset();
        // The listener is added through Instance while calls go through gm, so both must be the
        // same manager for the count to move.
        var gm = GameManager.Instance;   // each access must reach the same manager and its listeners
        int announced = 0;
        GameManager.Instance.OnStateChange += () => announced++;
        gm.SetGameState(StateType.GameState);
        // Setting the state it already holds must not announce again.
        gm.SetGameState(StateType.GameState);
        Assert.Equal(1, announced);
        gm.Reset();
        Assert.Equal(1, announced);
        gm.SetGameState(StateType.GameState); // new again after Reset
        Assert.Equal(2, announced);
    }

    [Fact]
    public void EndStateShowsTheScoreInBothLabelsAndTheRatedStar()
    {
        Player.Reset();
        var sm = new GameObject("Score").AddComponent<ScoreManager>();
        sm.NextLevel();
        Player.Run(13); // 2 stars lost of 6
        sm.NextLevel(); // (4 + 6) / 2 = 5
        // The end labels must show this score of 2, not the star rating.
        sm.incrementScore(2);
        // Seven stars, all hidden first, so the only active one afterwards is the one the end
        // state chose: index 5, matching the average rating of 5.
        var stars = Enumerable.Range(0, 7).Select(i => new GameObject("Star" + i)).ToArray();
        foreach (var star in stars) star.SetActive(false);
        Text Label() => new GameObject("Label").AddComponent<Text>();
        var end = new EvviRen.EndStateController
        {
            endScore = Label(), endScoreShadow = Label(), scoreManager = sm,
            ss = new StarSelector { stars = stars }, endScoreAnimator = new GameObject("End").AddComponent<Animator>(),
        };
        end.On();
        Assert.Equal("2", end.endScore.text);
        Assert.Equal("2", end.endScoreShadow.text);
        Assert.Equal(new[] { stars[5] }, stars.Where(s => s.activeSelf));
        Assert.Equal("show", end.endScoreAnimator.lastTrigger);
    }
}
