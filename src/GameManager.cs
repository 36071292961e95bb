/*
 * A lazily created singleton that holds the current game state and scene, and raises OnStateChange
 * whenever the state actually changes.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	private static GameManager _instance = null;

	public event OnStateChangeHandler OnStateChange;
	public StateType gameState { get; private set; }
	public GameScene currentScene;

	public static GameManager Instance {
		get {
			if (_instance == null) {
				// On first access, a new object named GameManager is built and kept across scene
				// loads.
				_instance = new GameObject ("GameManager").AddComponent<GameManager> ();
				DontDestroyOnLoad (_instance);
			}
			return _instance;
		}
	}

	public void Reset(){
		// Reset sets the state directly and raises no OnStateChange event.
		gameState = StateType.NullState;
	}

	public void SetGameState (StateType gameState) {
		// Setting the current state again returns early, so listeners hear no duplicate change.
		if (gameState == this.gameState) { return; }
		this.gameState = gameState;
		if (OnStateChange != null) {
			OnStateChange ();
		}
	}

	public void setCurrentScene (GameScene currScene) {
		currentScene = currScene;
	}
}
