/*
 * A serializable pairing of a state type with the game object for that state.
 */
using System;
using UnityEngine;

namespace EvviRen {
	[Serializable]
	public class GameState {
		public StateType state;
		public GameObject stateObject;
	}
}
