/*
 * Base state controller where On and switchState are empty hooks and Off deactivates its own game
 * object.
 */
using UnityEngine;

namespace EvviRen {
	public class StateController : MonoBehaviour {
		public float sceneDuration;
		public StateType nextState;

		virtual public void On () {}
		virtual public void switchState () {}

		virtual public void Off () {
			gameObject.SetActive (false);
		}
	}
}
