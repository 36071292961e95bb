/*
 * Menu actions that load a named level through the level manager, reload the current level, or
 * load level index 0. Others unpause through this namespace's GameManager singleton or clear the
 * stored high score.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{	
	public class LevelSelector : MonoBehaviour 
	{
		public string LevelName;

		public virtual void GoToLevel () 
		{
			Singleton<LevelManager>.Instance.GotoLevel (LevelName);
		}

		public virtual void RestartLevel()
		{
			LevelLoader.LoadLevel(Application.loadedLevel);
		}

		public void GotToMainMenu()
		{
			LevelLoader.LoadLevel(0);
		}

		public virtual void Resume()
		{
			Singleton<GameManager>.Instance.UnPause();
		}

		public virtual void ResetScore()
		{
			SingleHighScoreManager.ResetHighScore();	
		}
	}
}
