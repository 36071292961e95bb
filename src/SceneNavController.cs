/*
 * Records the chosen scene, then loads it by its enum name.
 */
using UnityEngine;

public class SceneNavController : MonoBehaviour {
	public void goToScene (GameScene scene) {
		GameManager.Instance.setCurrentScene(scene);
		LevelLoader.LoadLevel(scene.ToString());
	}

	public void homeButtonAnimationDone () {
		goToScene(GameScene._MainScene);
	}
}
