// A plain stand-in of the runner engine asset's LevelManager: GotoLevel loads the named scene.
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
	public class LevelManager : MonoBehaviour
	{
		public void GotoLevel(string levelName)
		{
			LevelLoader.LoadLevel(levelName);
		}
	}
}
