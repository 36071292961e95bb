/*
 * Plays GigPoster's three jigsaw levels through to the end. Each level is checked for the rocket's
 * target and for which planets are conquered and unlocked; the end of the trip is checked for its
 * score, star, fireworks and the return to _MainScene. A separate ScoreManager test shows how
 * stars are lost for slow levels and how levels are averaged.
 */
using System.Linq;
using EvviRen.GigPoster;
using Puzzle;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GigPosterTripTests
{
    [Fact]
    public void ThreePuzzlesTakeTheRocketPlanetToPlanetThenTheTripEnds()
    {
        World.Load("GigPoster");
        var rocket = World.Find<Rocket>().rocketAnimator;
        var planets = new[] { "Venus", "Mars", "Galacta" }.Select(n => World.Named(n).GetComponent<Planet>()).ToArray();
        var engine = World.Find<JigsawPuzzleEngine>();
        int placed = 0;
        for (int level = 0; level < 3; level++)
        {
            Assert.Equal(new[] { "venus", "mars", "galacta" }[level], rocket.lastTrigger);
            Assert.Equal(planets.Take(level), planets.Where(p => p.Conqured)); // the one it left
            Assert.Equal(planets.Take(level), planets.Where(p => !p.Locked));
            Player.Run(2.1f); // the flight
            Assert.Equal(planets.Take(level + 1), planets.Where(p => !p.Locked));

            foreach (var piece in engine.pieceGrid)
            {
                piece.transform.SetAsLastSibling(); // on top, so the press picks it
                // Each piece is dropped at the board's position plus the piece's own targetPos.
                Program.Drag(piece.transform.position, engine.board.position + piece.GetComponent<PieceController>().targetPos);
                placed++;
            }
            Player.Run(1);
        }

        var sm = World.Find<ScoreManager>();
        var stars = World.Named("Stars").GetComponent<StarSelector>().stars;
        // The end score equals the number of pieces dragged, so each placement scores one.
        Assert.Equal(placed.ToString(), World.Named("EndScoreText").GetComponent<UnityEngine.UI.Text>().text);
        // Exactly one star object is shown: the one that getStarValue indexes.
        Assert.Equal(new[] { stars[sm.getStarValue()] }, stars.Where(s => s.activeInHierarchy));
        Assert.Equal("Finished!", engine.piecesPlacedCounter.text);
        Assert.NotEmpty(World.Find<FireworksController>().snowburstController.activeParticles);
        Player.Run(4);
        Assert.Equal("GigPoster", SceneManager.GetActiveScene().name);
        // The scene is still GigPoster 4 s after the end and _MainScene 1.5 s later.
        Player.Run(1.5f);
        Assert.Equal("_MainScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StarsAreLostPerMaxDelayWhichShrinksEachLevelAndAveraged()
    {
        // Resets the clock and input, since this test loads no scene.
        Player.Reset();
        var sm = new GameObject("Score").AddComponent<ScoreManager>();
        sm.NextLevel(); // the first level only starts the clock
        Assert.Equal(6, sm.getStarValue());
        Player.Run(17); // two whole 6 s periods: 4 stars
        sm.NextLevel();
        Assert.Equal(5, sm.getStarValue()); // (4 + 6) / 2
        Player.Run(11); // two whole 5 s periods: 4 stars (one at 6 s)
        sm.NextLevel();
        Assert.Equal(4, sm.getStarValue()); // (4 + 4 + 6) / 3, rounded down
        Player.Run(60); // no fewer than 0 stars
        sm.NextLevel();
        Assert.Equal(3, sm.getStarValue()); // (4 + 4 + 0 + 6) / 4
    }
}
