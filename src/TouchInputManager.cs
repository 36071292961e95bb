/*
 * Single-instance source of current pointer positions; any later copy destroys its own GameObject,
 * and the mouse cursor is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchInputManager : MonoBehaviour
{
    public static TouchInputManager instance = null;
    private void Awake()
    {
        if (instance == null) instance = this;
        else if (instance != this) Destroy(gameObject);
        Cursor.visible = false;
    }

    public List<Vector2> GetTouchInputs()
    {
        List<Vector2> touches = new List<Vector2>();
        // Unlike a press check, this returns a held mouse and every touch in any phase on each
        // frame they last.
        if (Input.GetMouseButton(0) && Input.touchCount == 0) touches.Add(Input.mousePosition);
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            touches.Add(touch.position);
        }
        return touches;
    }
}
