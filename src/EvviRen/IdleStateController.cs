/*
 * A state controller whose On and Off only defer to the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvviRen {
	public class IdleStateController : StateController {
		public Animator idleAnimator;

		override public void On () {
			base.On ();
		}

		override public void Off () {
			base.Off();
		}

	}
}
