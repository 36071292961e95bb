/*
 * When switched on, shows the score manager's score in both the main and shadow text, sets the
 * star rating from its star value, and fires the show animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Puzzle;

namespace EvviRen {
	public class EndStateController : StateController {
		public Animator endScoreAnimator;
		public Text endScore;
		public Text endScoreShadow;
		public ScoreManager scoreManager;
		public StarSelector ss;

		override public void On () {
			base.On ();
			endScore.text = scoreManager.getScore().ToString();
			endScoreShadow.text = scoreManager.getScore().ToString();
			ss.setStarRating(scoreManager.getStarValue());
			endScoreAnimator.SetTrigger("show");
		}

		override public void Off () {
			base.Off();
		}
	}
}
