// A plain stand-in of the runner engine asset's SingleHighScoreManager: the saved high score.
namespace MoreMountains.InfiniteRunnerEngine
{
	public static class SingleHighScoreManager
	{
		public static float HighScore { get; set; }

		public static void ResetHighScore()
		{
			HighScore = 0;
			UnityEngine.Debug.Log("high score " + HighScore);
		}
	}
}
