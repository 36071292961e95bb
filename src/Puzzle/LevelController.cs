/*
 * Links the puzzle flow to the planet and rocket scene. Each level move points the planet
 * controller at the level, sends the rocket off and advances the score manager. Reaching a planet
 * unlocks it and builds the next puzzle. A solved puzzle moves on only while the next level number
 * is below 3.
 */
using UnityEngine;
using EvviRen;
using EvviRen.GigPoster;

namespace Puzzle
{
    public class LevelController : MonoBehaviour
    {
        [Header("Scene Refrences")]
        public PicturePuzzleGameplayController puzzleController;
        public ScoreManager scoreManager;
        public PlanetController planetController;
        public Rocket rocket;

        [Header("Internal")]
        public LEVEL prevLevel;
        public LEVEL currLevel;

        public void Start()
        {
            // Starting on SPACE lets the first MoveToLevel to VENUS pass the same-level guard.
            currLevel = LEVEL.SPACE;
            planetController.Initialize();
            rocket.OnPlanetReached += GenerateNextPuzzle;
            puzzleController.OnPuzzleCompleted += OnPuzzleCompleted;
            MoveToLevel(LEVEL.VENUS);
        }

        private void MoveToLevel(LEVEL level)
        {
            if (currLevel == level) return;

            prevLevel = currLevel;
            currLevel = level;
            planetController.CurrentLevel = currLevel;
            
            rocket.MoveRocket(Vector3.zero, currLevel);
            scoreManager.NextLevel();
        }

        void OnPuzzleCompleted(int puzzleIndex)
        {
            // This local shadows the field, which changes only through MoveToLevel. Example:
            // puzzle 0 gives next level 1, which passes the check.
            LEVEL currLevel = (LEVEL)puzzleIndex;
            LEVEL nextLevel = currLevel + 1;
            if ((int)nextLevel < 3)
            {
                Debug.Log("Next Level!");
                MoveToLevel(nextLevel);
            }
        }

        private void GenerateNextPuzzle()
        {
            planetController.UnLockPlanet();
            puzzleController.NextLevel();
        }
    }

}
