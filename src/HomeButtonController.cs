/*
 * Plays the home button's press animation only on the first hit, and forwards
 * homeButtonAnimationDone to the scene navigation controller when it is invoked.
 */
using UnityEngine;

public class HomeButtonController : MonoBehaviour {
	public Animator homeButtonAnimator;
	public SceneNavController snc;
	public ButtonState btn_state;

	void Awake () {
		btn_state = ButtonState.BTN_IDLE;
	}

	public void ButtonHit () {
		if (btn_state != ButtonState.BTN_HIT) {
			btn_state = ButtonState.BTN_HIT;
			homeButtonAnimator.SetTrigger("press");
		}
	}

	private void homeButtonAnimationDone() {
		snc.homeButtonAnimationDone();
	}
}
