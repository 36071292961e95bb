/*
 * On starts spawning after base activation; Off stops spawning and resets all characters before
 * the base Off.
 */
using UnityEngine;

namespace EvviRen.RockTag {
	public class GameStateController : StateController {

		public CharController controller;

		public override void On() {
			base.On();
			controller.startSpawning();
		}

		public override void Off() {
			controller.stopSpawning();
			base.Off();
		}
	}
}
