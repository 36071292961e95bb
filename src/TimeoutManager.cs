/*
 * Runs one countdown that other code starts and stops; Update ticks it down and sends the player
 * home once it runs out.
 */
using UnityEngine;

/// <summary>
/// Sends the player home when a countdown runs out before it is stopped.
/// </summary>
public class TimeoutManager : MonoBehaviour
{
    public static TimeoutManager instance = null;

    private float timeLeft;
    private bool counting;

    private void Awake()
    {
        // The first instance stays; any later one destroys its own object.
        if (instance == null) instance = this;
        else if (instance != this) Destroy(gameObject);
    }

    public void StartTimeout(float seconds)
    {
        timeLeft = seconds;
        counting = true;
    }

    public void StopTimeout()
    {
        counting = false;
    }

    void Update()
    {
        if (!counting) return;

        timeLeft -= Time.deltaTime;
        // The countdown fires once timeLeft reaches zero or below.
        if (timeLeft > 0) return;

        counting = false;
        // Goes home through TransitionMaster when one exists; otherwise it uses the scene's
        // SceneNavController.
        if (TransitionMaster.instance != null)
        {
            TransitionMaster.instance.ClickedHomeButton();
        }
        else
        {
            FindObjectOfType<SceneNavController>().goToScene(GameScene._MainScene);
        }
    }
}
