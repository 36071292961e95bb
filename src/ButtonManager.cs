/*
 * Collects the child menu buttons on wake and runs an endless coroutine that waits the interval,
 * triggers one button's attention animation, and moves on to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonManager : MonoBehaviour {
	public MenuButton[] buttons;
	public float attentionInterval;
	private float buttonPressTime;
	public int currentButton;

	void Awake() {
		buttons = GetComponentsInChildren<MenuButton> ();
		currentButton = 0;
		StartCoroutine(EnticeUserWithButtons(attentionInterval));
	}

	public IEnumerator EnticeUserWithButtons (float interval) {
		int buttonIndex = 0;
		while (true) {
			yield return new WaitForSeconds (interval);
			buttons[buttonIndex].ButtonEntice ();
			// The index wraps after the last button, so with 3 buttons the order is 0, 1, 2, 0.
			buttonIndex = (buttonIndex < buttons.Length - 1) ? buttonIndex + 1 : 0;
			yield return null;
		}
	}
}
