using UnityEngine;

[ExecuteInEditMode]
public class MimicBoundsFromRect : MonoBehaviour {

    public BoxCollider2D collider;
    public RectTransform rect;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (collider == null || rect == null)
            return;

        // Runs in edit mode too, so the collider follows the rect while laying out scenes.
        collider.size = new Vector2(rect.rect.width, rect.rect.height);
    }

}
