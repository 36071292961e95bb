/*
 * Drives a run of picture puzzles from levelData. After an optional home-button entrance it
 * switches to Gameplay. NextLevel builds levelData[levelIndex] through the puzzle engine with a 60
 * second timeout, and levelIndex goes up once that build finishes. On a solve every piece flashes
 * and the timer stops; then either OnPuzzleCompleted is raised and a listener decides when to call
 * NextLevel, or the next level starts after one second. After the last level it shows the final
 * score and stars, plays the finished sequence and leaves the scene five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvviRen;

public class PicturePuzzleGameplayController : MonoBehaviour
{
    [Header("Scene References")]
    public JigsawPuzzleEngine puzzleEngine;
    public Image GameOverBanner;
    public Puzzle.ScoreManager scoreManager;
    public StarSelector starSelector;
    public Text endScore;
    public Animator endScoreAnim;

    [Header("Level Data")]
    public JigsawPuzzleLevel[] levelData;
    public int levelIndex = 0;

    public enum State
    {
        Introduction,
        Gameplay,
        Presentation
    }

    [Header("Internal")]
    public State state;

    /// <summary>
    /// Receives the index of the puzzle just solved; when it has a listener, it replaces the
    /// automatic advance.
    /// </summary>
    public event PuzzleCompleted OnPuzzleCompleted;

    /// <summary>
    /// Without a TransitionMaster the game enters Gameplay at once; otherwise the state changes
    /// only after the entrance coroutine ends.
    /// </summary>
    void Start()
    {
        state = State.Introduction;
        
        puzzleEngine.OnPuzzleSolved += PuzzleEngine_OnPuzzleSolved;

        if(TransitionMaster.instance != null)
        {
            StartCoroutine(BeginGameplayCoroutine());
        }
        else
        {
            state = State.Gameplay;
        }

    }

    public IEnumerator BeginGameplayCoroutine()
    {
        yield return TransitionMaster.instance.StartCoroutine(TransitionMaster.instance.HomeButtonEntranceCoroutine());
        state = State.Gameplay;
        yield return null;
    }

    /// <summary>
    /// Slides the banner from where it sits to anchored zero over 1.5 s with circular ease-out; the
    /// last loop step stops short of t = 1, so the final assignment lands it exactly.
    /// </summary>
    IEnumerator AnimateCompletionBannerCoroutine()
    {
        float duration = 1.5f;
        float elapsedTime = 0;
        Vector2 start = GameOverBanner.rectTransform.anchoredPosition;
        Vector2 finish = Vector2.zero;

        while (elapsedTime < duration)
        {
            float lerp = Easing.Circular.Out(elapsedTime / duration);
            GameOverBanner.rectTransform.anchoredPosition = Vector2.Lerp(start, finish, lerp);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        GameOverBanner.rectTransform.anchoredPosition = finish;
    }

    /// <summary>
    /// Every grid cell must hold a piece, since each one's PieceController and tint material are
    /// used.
    /// </summary>
    void PuzzleEngine_OnPuzzleSolved()
    {
        var grid = puzzleEngine.pieceGrid;
        int w = grid.GetLength(0);
        int h = grid.GetLength(1);

        for (int x = 0; x < w; x++)
        {
            for (int y = 0; y < h; y++)
            {
                JigsawPuzzlePiece piece = grid[x, y];
                piece.StartCoroutine(piece.GetComponent<PieceController>().FlashGreenCoroutine(piece.img_tint.material));
            }
        }

        // stop the timer
        TimeoutManager.instance.StopTimeout();

        // levelIndex already counts the solved puzzle, because StartNextLevelCoroutine increments
        // it after building, so levelIndex - 1 is that puzzle's index. Example: the first puzzle
        // leaves levelIndex at 1 and listeners get 0.
        if(levelIndex < levelData.Length) 
        {
            if(OnPuzzleCompleted != null)
            {
                OnPuzzleCompleted(levelIndex - 1);
            }
            else
            {
                StartCoroutine(NextLevelAfterDelay(1.0f));
            }
        }
        else
        {
            // Last puzzle: shows the score and the averaged star rating, then calls NextLevel,
            // which finds no level left and runs the finished sequence.
            endScoreAnim.gameObject.SetActive(true);
            
            int score = scoreManager.getScore();
            endScore.text = score.ToString();

            starSelector.setStarRating(scoreManager.getStarValue());
            endScoreAnim.SetTrigger("show");

            NextLevel();
        }
    }

    IEnumerator NextLevelAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        NextLevel();
    }

    /// <summary>
    /// The levelIndex bounds check picks between building the next puzzle with a fresh 60 s timeout
    /// and the all-done path.
    /// </summary>
    public void NextLevel()
    {
        if(levelIndex < levelData.Length) 
        {
            TimeoutManager.instance.StartTimeout(60.0f);

            StartCoroutine(StartNextLevelCoroutine(levelData[levelIndex]));
        }
        else
        {
            TimeoutManager.instance.StopTimeout();
            StartCoroutine(CompletedAllPuzzlesCoroutine());
        }
    }

    /// <summary>
    /// Fireworks and the banner are optional. It leaves through TransitionMaster's home button if
    /// one exists, otherwise it loads the main scene directly.
    /// </summary>
    public IEnumerator CompletedAllPuzzlesCoroutine()
    {
        if(FireworksController.instance != null)
        {
            FireworksController.instance.UnleashFireworks();
        }

        if(GameOverBanner != null)
        {
            StartCoroutine(AnimateCompletionBannerCoroutine());
        }
        
        puzzleEngine.piecesPlacedCounter.text = "Finished!";

        yield return new WaitForSeconds(5.0f);

        if(TransitionMaster.instance != null)
        {
            TransitionMaster.instance.ClickedHomeButton();
        }
        else
        {
            FindObjectOfType<SceneNavController>().goToScene(GameScene._MainScene);
        }

        yield return null;
    }

    /// <summary>
    /// Passes the level's y before x. levelIndex is incremented only after the engine's build
    /// coroutine completes, so while it runs levelIndex still names the level being built.
    /// </summary>
    public IEnumerator StartNextLevelCoroutine(JigsawPuzzleLevel levelDetails)
    {
        yield return puzzleEngine.StartCoroutine(
            puzzleEngine.CreatePuzzleCoroutine(levelDetails.texture, 
                                               levelDetails.y, 
                                               levelDetails.x, 
                                               0));

        levelIndex++;
    }
}
