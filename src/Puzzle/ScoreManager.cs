/*
 * Keeps a running score and a time-based star rating for each level. Each NextLevel closes the
 * previous level by taking a star off a starting 6 for every maxDelay seconds spent, adds the
 * result to the total, tightens maxDelay by a second and restarts the timer. Score changes are
 * published as text through OnScoreChanged.
 */
using UnityEngine;
using System;

namespace Puzzle
{
    public class ScoreManager : MonoBehaviour
    {


        private int currentLevel;
        public int intScore = 0;
        public float startTime;
        public float totalStars;
        public int starRating;
        public float maxDelay;
        public StringEvent OnScoreChanged = new StringEvent();

        void Awake()
        {
            // Set to -1 so the first NextLevel reaches 0 and skips the star accounting, since no
            // level has finished yet.
            currentLevel = -1;
            intScore = 0;
            totalStars = 0f;
            maxDelay = 6f;

            OnScoreChanged.Invoke(intScore.ToString());
        }

        public void NextLevel()
        {
            currentLevel++;

            if (currentLevel > 0)
            {
                updateStarValue();
                totalStars += starRating;
                maxDelay--;
            }


            // Every level starts at six stars.
            starRating = (6);
            startTimer();
        }

        public int getStarValue()
        {
            // Averages the stored stars plus the current starRating, which has no time deducted
            // yet, over currentLevel + 1 levels. Example: totalStars 9, currentLevel 2, starRating
            // 6 gives 15 / 3 = 5.
            float val = (totalStars + (starRating)) / (currentLevel + 1);
            return (int)Math.Max(0, val);
        }

        public void startTimer()
        {
            startTime = (float)(Time.realtimeSinceStartup * 1000);
        }

        public void incrementScore(int val = 1)
        {
            intScore += val;
            OnScoreChanged.Invoke(intScore.ToString());
        }

        private void updateStarValue()
        {
            float timeElapsed = (float)(Time.realtimeSinceStartup * 1000);
            int differenceMilliSeconds = (int)(timeElapsed - startTime);
            // Counts whole maxDelay periods elapsed, truncated. Example: maxDelay 5 and 12,400 ms
            // give 2, so 6 becomes 4; the rating never drops below 0.
            int SubtractVal = (int)(differenceMilliSeconds / (float)(maxDelay * 1000));
            Debug.Log("SubtractVal : " + SubtractVal);
            starRating = Math.Max(0, (starRating) - SubtractVal);
            Debug.Log("Rating : " + starRating);
        }

        public void updateScore(int val = 1)
        {
            intScore = val;
            OnScoreChanged.Invoke(intScore.ToString());
        }

        public void decrementScore()
        {
            // Clamped so the score never goes below zero.
            intScore = Math.Max(0, (intScore - 1));
            OnScoreChanged.Invoke(intScore.ToString());
        }

        public void resetScore()
        {
            intScore = 0;
            OnScoreChanged.Invoke(intScore.ToString());
        }

        public int getScore()
        {
            return intScore;
        }

    }
}
