/*
 * A menu button that plays its hit animation once and ignores attention prompts after a hit until
 * ResetState. GoToGame sends the scene navigation controller to the button's configured scene.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

public class MenuButton : MonoBehaviour {
	public GameScene GotToScene;
	public SceneNavController snc;
	public ButtonState btn_state;

	void Awake () {
		btn_state = ButtonState.BTN_IDLE;
	}

	public void ButtonHit () {
		if (btn_state != ButtonState.BTN_HIT) {
			// The button is moved to the last sibling so it draws above the other buttons during
			// its hit animation.
			transform.SetAsLastSibling();
			btn_state = ButtonState.BTN_HIT;
			GetComponent<Animator>().SetTrigger("hit");
		}
	}

	public void ButtonEntice() {
		if (btn_state != ButtonState.BTN_HIT) {
			GetComponent<Animator>().SetTrigger("attention");
		}
	}

	public void ResetState () {
		btn_state = ButtonState.BTN_IDLE;
	}

	public void GoToGame () {
		Debug.Log("Load level: " + GotToScene);
		snc.goToScene(GotToScene);
	}
}
