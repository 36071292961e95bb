using UnityEngine;

// Dragging an object 2D from point A to B over time
public class Draggable2D : MonoBehaviour
{
    public DragState dragState;
    
    public int touchesThisTurn;
    
    public enum DragState
    {
        None,
        Start,
        Dragging,
        Finish
    }

    private Vector2 touchOffset;
    
    public float maxVelocity = 3.0f;
    
    private Vector2 dragDirection;

    public float dragVelocity = 0.0f;
    private Vector3 propelTarget;
    
    public bool draggable = false;

    public float dragFriction;

    public BoxCollider2D draggableBounds;
    
    private RectTransform rt;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    // If this item is touched, we should react to touches
    public bool CheckTouchInput(Vector2 screenInput)
    {
        // This local hides the field of the same name.
        RectTransform rt = GetComponent<RectTransform>();
        Vector2 screenPoint1 = new Vector2(screenInput.x, screenInput.y);

        bool touchedThis = false;

        // How do we see that we've touched this object?
        // For 2D, this means our touch needs to overlap with the collider
        Collider2D touchCollider = GetComponent<BoxCollider2D>();
        // The raw screen point is tested against a world-space collider, so hits line up only when
        // screen and world coordinates match, as with an overlay canvas.
        if (touchCollider.OverlapPoint(screenPoint1))
        {
            touchedThis = true;
        }

        if (touchedThis)
        {
            touchesThisTurn += 1;
            return true;
        }

        return false;
    }

    // Process the input
    public void ProcessTouchInput(Vector2 screenInput)
    {
        // If we are not draggable, do not do anything
        if (!draggable)
        {
            return;
        }

        switch (dragState)
        {
            case DragState.Start:
                // Moves the piece to the end of its parent so it draws above its siblings while
                // held.
                transform.SetAsLastSibling();

                dragState = DragState.Dragging;
                
                Vector2 objectToScreenPoint1 = RectTransformUtility.WorldToScreenPoint(null, transform.position);
                // Keeps the grab point under the finger so the piece does not jump to centre on
                // the touch.
                touchOffset = screenInput - objectToScreenPoint1;
                break;

            case DragState.Dragging:
                Drag(screenInput);
                break;

            case DragState.Finish:
                // A touch landing in Finish restarts the drag, recomputing the offset.
                dragState = DragState.Start;
                break;

            case DragState.None:
            default:
                dragState = DragState.Start;
                break;
        }
    }

    // Drag to get the new velocity and position of this object
    void Drag(Vector2 inputPosition)
    {
        if (!draggable)
        {
            return;
        }

        Vector3 newPosition = inputPosition - touchOffset;

        // If touching
        if (!newPosition.Equals(transform.position))
        {
            dragDirection = newPosition - transform.position;
            dragDirection = Vector2.ClampMagnitude(dragDirection, maxVelocity);

            // Any movement resets the glide speed to full; the clamp below can never trigger.
            dragVelocity = 1.0f;

            if (dragVelocity > 1.0f)
            {
                dragVelocity = 1.0f;
            }
        }
        else
        {
            // Otherwise, decrease velocity
            dragVelocity -= dragFriction * Time.deltaTime;

            if (dragVelocity < 0.0f)
            {
                dragVelocity = 0.0f;
            }
        }

        Vector2 sPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, newPosition);
        


        // If the new position is within the bounds, set it
        BoxCollider2D c = draggableBounds;

        // A step leaving the bounds is dropped entirely, not clipped to the edge, and the glide
        // stops.
        if (c.bounds.Contains(newPosition))
        {
            transform.position = newPosition;
        }
        else
        {
            // Otherwise, stop immediately
            dragVelocity = 0.0f;
            dragDirection = Vector2.zero;
        }
    }

    void SelfPropel()
    {
        if (!draggable || dragVelocity == 0.0f)
        {
            return;
        }

        // Decrease velocity
        dragVelocity -= dragFriction * Time.deltaTime;

        if (dragVelocity < 0.0f)
        {
            dragVelocity = 0.0f;
        }

        // dragDirection was clamped to maxVelocity, so each frame moves at most maxVelocity times
        // dragVelocity, which decays from 1 to 0; e.g. friction 2 gives about half a second of
        // glide.
        Vector3 velocityVector = dragDirection * dragVelocity;
        Vector3 newPosition = transform.position + velocityVector;

        // If the new position is within the bounds, set it
        BoxCollider2D c = draggableBounds;
        if (c.bounds.Contains(newPosition))
        {
            transform.position = newPosition;
        }
        else
        {
            // Otherwise, stop immediately
            dragVelocity = 0.0f;
            dragDirection = Vector2.zero;
        }
    }

    // If this item has not been touched, but if we were touching it before
    public void ProcessLackOfTouchInput()
    {
        if (!draggable)
        {
            return;
        }

        // After release the state steps Dragging to Finish to None over successive untouched
        // calls, while gliding continues every call.
        switch (dragState)
        {
            case DragState.Start:
            case DragState.Dragging:
                dragState = DragState.Finish;
                break;

            case DragState.Finish:
                dragState = DragState.None;
                propelTarget = (transform.position + (Vector3)dragDirection) * 5.0f;
                break;

            case DragState.None:
            default:
                // Clears the grab offset so the next press computes it afresh.
                touchOffset = Vector2.zero;
                break;
        }

        // Glide runs only when this is called, so the caller must invoke it each untouched frame.
        SelfPropel();
    }
}
