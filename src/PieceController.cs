/*
 * Holds the drag and snap state for one puzzle piece. resetPeice picks a start position and clears
 * the snap flags. CheckReachedTarget tests whether the local position is within distanceDelta of
 * targetPos. SnapInToTarget glides the piece onto the target and locks dragging; when
 * OnPieceAtTarget has listeners, it also shows a flashing tint overlay before raising the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PieceController : MonoBehaviour
{

    public List<Vector2> points;
    public int id;
    public PieceNeighbour[] neighbours;
    public bool isMaster;
    public HashSet<GameObject> slaves;
    public bool isLocked;
    public float peiceSnapDist;
    public float peiceSnapDelta;

    public int touchID = -1;

    public Vector3 sourcePos;
    public Vector3 currenPos;
    public Vector3 targetPos;
    public Vector3 newTransPos;
    public Vector3 currGPos;
    public float distanceDelta;
    public float speed;


    public event PieceAtTarget OnPieceAtTarget;

    /// <summary>
    /// Picks a random screen point with a 150 pixel margin on each side; the overload only stores
    /// it in sourcePos and does not move the transform.
    /// </summary>
    public void resetPeice()
    {
        float x = UnityEngine.Random.Range(150, Screen.width - 150);
        float y = UnityEngine.Random.Range(150, Screen.height - 150);
        resetPeice(new Vector2(x, y));
    }

    public void resetPeice(Vector2 startPosition)
    {
        sourcePos = startPosition;
        isAtTarget = false;
        isSnappingIn = false;
        touchID = -1;
    }


    public float distance;


    /// <summary>
    /// Also records currenPos and distance for inspection; the distance is measured in 2D, ignoring
    /// z.
    /// </summary>
    public bool CheckReachedTarget()
    {
        currenPos = GetComponent<RectTransform>().localPosition;
        distance = Vector2.Distance(currenPos, targetPos);
        if (distance <= distanceDelta)
        {
            return true;
        }
        return false;
    }


    public bool isSnappingIn = false;
    public bool isAtTarget = false;
    /// <summary>
    /// isAtTarget turns true as soon as the snap starts, not when it ends, and dragging stays
    /// disabled afterwards.
    /// </summary>
    public IEnumerator SnapInToTarget()
    {



        GetComponent<Draggable2D>().draggable = false;

        isAtTarget = true;
        float duration = 0.5f;
        float elapsedTime = 0;
        Vector3 start = GetComponent<RectTransform>().localPosition;
        Vector3 finish = targetPos;
        
        while (elapsedTime < duration)
        {
            GetComponent<RectTransform>().localPosition = Vector3.Lerp(start, finish, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The lerp stops short of t = 1, so the exact target is set here.
        GetComponent<RectTransform>().localPosition = targetPos;

        if (OnPieceAtTarget != null)
        {
            // Moving the parent to first sibling draws it beneath the other UI siblings.
            transform.parent.SetAsFirstSibling();

            JigsawPuzzlePiece piece = GetComponent<JigsawPuzzlePiece>();
            piece.img_tint.gameObject.SetActive(true);

            // Rebuilt with a centred pivot and a zeroed position, so the tint covers the piece
            // image exactly.
            piece.img_tint.sprite = Sprite.Create(
                piece.img.sprite.texture,
                new Rect(0, 0, piece.img.sprite.texture.width, piece.img.sprite.texture.height),
                new Vector2(0.5f, 0.5f));

            piece.img_tint.SetNativeSize();

            piece.img_tint.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            piece.img_tint.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            // flash the image a cool colour
            piece.img_tint.material = new Material(piece.img_tint.material);
            // Animating the cloned material leaves any other pieces that shared the original
            // material untouched.
            StartCoroutine(FlashGreenCoroutine(piece.img_tint.material));
            piece.dropshadow.enabled = false;

            OnPieceAtTarget();
        }
    }

    /// <summary>
    /// Two 0.25 s phases on mat.color: alpha rises to 1, then falls to 0, leaving the tint
    /// invisible. Each target's red, green and blue are start's alpha, blue and green, in that
    /// order.
    /// </summary>
    public IEnumerator FlashGreenCoroutine(Material mat)
    {
        const float duration = 0.25f;
        float elapsedTime = 0;

        Color start = mat.color;
        Color finish = new Color(start.a, start.b, start.g, 1.0f);

        while (elapsedTime < duration)
        {
            mat.color = Color.Lerp(start, finish, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0.0f;

        start = mat.color;
        finish = new Color(start.a, start.b, start.g, 0.0f);

        while (elapsedTime < duration)
        {
            mat.color = Color.Lerp(start, finish, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        yield return null;
    }
}
