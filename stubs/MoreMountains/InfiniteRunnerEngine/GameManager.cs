// A plain stand-in of the runner engine asset's GameManager: UnPause sets the time running again.
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
	public class GameManager : MonoBehaviour
	{
		public void UnPause()
		{
			Time.timeScale = 1;
			Debug.Log("time scale " + Time.timeScale);
		}
	}
}
