/*
 * Pops out characters one at a time after random delays while spawning is on. Times are
 * milliseconds from realtimeSinceStartup, so minDelay, maxDelay and timeToNextBandit are in
 * milliseconds. A drawn ID waits until its character is IDLE. IDs come from a pool of idle
 * indices, drawn without repeats and refilled when empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Puzzle;

namespace EvviRen.RockTag {
	public class CharController : MonoBehaviour {

		public CharAnimationController[] chars;
		public int nextID;
		public CharState banditState;

		public float minDelay;
		public float maxDelay;
		private float startTime;

		public float timeToNextBandit;

		public ScoreManager scoreManager;
		public bool beginSpawning;

		public List<int> available = new List<int>();

		void Start () {
		}

		public void startSpawning(){
			beginSpawning = true;
			nextID = getNextAvailableBanditID();
			scoreManager.startTimer();
			startTime = Time.realtimeSinceStartup * 1000.0f;
		}

		public void stopSpawning(){
			beginSpawning = false;
			foreach (CharAnimationController ca in chars){
				ca.reset();
			}
		}

		// Update is called once per frame
		void Update () {
			if (beginSpawning)
			{
				float elapsedTime = (Time.realtimeSinceStartup * 1000.0f) - startTime;

				if (elapsedTime >= timeToNextBandit)
				{
					if (nextID < 0)
						nextID = getNextAvailableBanditID();
					// The timer is not reset until a popout happens, so once the delay passes this
					// check runs every frame.
					if (nextID >= 0 && chars[nextID].charState == CharState.IDLE)
					{
						if (nextID >= 0)
						{
							chars[nextID].popout();
							banditState = chars[nextID].charState;
						}
						startTime = Time.realtimeSinceStartup * 1000.0f;
						timeToNextBandit = UnityEngine.Random.Range(minDelay, maxDelay);
						nextID = getNextAvailableBanditID();
					}
				}
			}
		}

		private int getNextAvailableBanditID(){
			int returnID = -1;
			// Refills only once the pool is empty; returns -1 when no character is IDLE, and
			// Update draws again next frame.
			if(available.Count <= 0){
				available = new List<int>();
				for (int i = 0; i < chars.Length; i++){
					if(chars[i].charState == CharState.IDLE){
						available.Add(i);
					}
				}	
			}
			if (available.Count <= 0)
				return returnID;
			int itemID = UnityEngine.Random.Range(0, available.Count);
			returnID = available[itemID];
			available.RemoveAt(itemID);
			return returnID;
		}
	}
}
