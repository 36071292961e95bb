/*
 * Keeps one persistent overlay across scene loads that shows a logo and a home button and handles
 * the return to build index 0. Awake keeps a single instance, picks the home look or an animated
 * entrance by build index, and sets state None. Start moves to Idle and subscribes to
 * LevelLoader's loaded event, so each finished load goes back to Idle. Clicking home switches to
 * Transition, which hides the logo and button objects, runs the exit animation when there is an
 * Animator, and then loads index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionMaster : MonoBehaviour
{
    public static TransitionMaster instance = null;

    public Image logo;
    public RectTransform homeButton;

    public enum State
    {
        None,
        Idle,
        Transition
    }

    public State state;

    public AudioSource sfx_returnhome;
    public AudioSource sfx_gameselected;

    private bool hasAnimator;
    private void Awake()
    {
        if (instance == null) instance = this;
        else if (instance != this) Destroy(gameObject);
        DontDestroyOnLoad(gameObject);
        hasAnimator = GetComponent<Animator>() != null;

        // Build index 0 counts as home; only there is the logo Image enabled, which is separate
        // from the GameObject's active flag that SetState controls.
        var isHome = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0;
        logo.enabled = isHome;
        // On home the button is hidden and cannot be clicked; in any other scene it animates in.
        if (isHome)
        {
            instance.ShowHomeButton(false);
        }
        else
        {
            StartCoroutine(HomeButtonEntranceCoroutine());

        }
        SetState(State.None);
    }

    private void Start()
    {
        SetState(State.Idle);
        LevelLoader.OnLevelLoaded += LevelLoadedCallback;
    }

    /// <summary>
    /// None leaves the objects unchanged; Idle shows both the logo and home button GameObjects, and
    /// Transition hides them.
    /// </summary>
    private void SetState(State newState)
    {
        state = newState;
        switch (state)
        {
            case State.Idle:
                logo.gameObject.SetActive(true);
                homeButton.gameObject.SetActive(true);
                break;

            case State.Transition:
                logo.gameObject.SetActive(false);
                homeButton.gameObject.SetActive(false);
                break;
        }
    }

    private void LevelLoadedCallback()
    {
        SetState(State.Idle);
    }
    public void ClickedHomeButton()
    {
        ReturnHome();
        PlayReturnHomeAudio();
    }

    public void ShowHomeButton(bool value)
    {
        homeButton.GetComponent<Image>().enabled = value;
        homeButton.GetComponent<Button>().interactable = value;
    }
    public System.Collections.IEnumerator HomeButtonEntranceCoroutine()
    {
        // Without an Animator this ends at once and leaves the button as it was; with one, clicks
        // are blocked for the 0.5 s entrance.
        if (hasAnimator)
        {
            homeButton.GetComponent<Image>().enabled = true;
            transform.GetComponent<Animator>().SetTrigger("Enter");
            homeButton.GetComponent<Button>().interactable = false;
            yield return new WaitForSeconds(.5f);
            homeButton.GetComponent<Button>().interactable = true;
        }
    }

    public System.Collections.IEnumerator HomeButtonExitCoroutine()
    {
        if (hasAnimator)
        {
            transform.GetComponent<Animator>().SetTrigger("Exit");
            homeButton.GetComponent<Button>().interactable = false;
            yield return new WaitForSeconds(.5f);
            homeButton.GetComponent<Image>().enabled = false;
        }
    }
    public void ReturnHome()
    {
        StartCoroutine(ReturnHomeCoroutine());
    }

    public System.Collections.IEnumerator ReturnHomeCoroutine()
    {
        SetState(State.Transition);
        // The load waits for the 0.5 s exit to finish, or starts at once when there is no
        // Animator.
        yield return StartCoroutine(HomeButtonExitCoroutine());
        LevelLoader.LoadLevel(0);
    }
    public void GoToScene(string sceneName)
    {
        LevelLoader.LoadLevel(sceneName);
    }

    public void PlayReturnHomeAudio()
    {
        if (sfx_returnhome != null && sfx_returnhome.clip != null) sfx_returnhome.PlayOneShot(sfx_returnhome.clip);
    }
    public void PlayGameSelectedAudio()
    {
        if (sfx_gameselected != null && sfx_gameselected.clip != null) sfx_gameselected.PlayOneShot(sfx_gameselected.clip);
    }
   
}
