/*
 * Animates one UI image as a short burst. Burst starts a half-second move to a random point within
 * burstSpread of the current anchored position, with x eased and y linear. Meanwhile its colour
 * blends from startColour to finishColour and it shrinks from startingScaleFactor to nothing. At
 * the end it tells its controller to drop it and destroys its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Snowburst : MonoBehaviour
{
    private Image img;
    private RectTransform rt;

    public SnowburstController controller;
    public Color startColour;
    public Color finishColour;

    public Vector2 burstSpread = new Vector2(50.0f, 50.0f);

    public float startingScaleFactor = 2.0f;

    /// <summary>
    /// Components are cached here, so Burst needs Awake to have run first.
    /// </summary>
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        img = GetComponent<Image>();
    }

    public void Burst()
    {
        StartCoroutine(BurstCoroutine());
    }

    IEnumerator BurstCoroutine()
    {
        Vector2 start = rt.anchoredPosition;
        Vector2 finish = new Vector2()
        {
            x = start.x + Random.Range(-burstSpread.x, burstSpread.x),
            y = start.y + Random.Range(-burstSpread.y, burstSpread.y)
        };
        float duration = 0.5f;
        float elapsedTime = 0;

        while (elapsedTime < duration)
        {
            float newX = Mathf.Lerp(start.x, finish.x, Easing.Circular.Out(elapsedTime / duration));
            float newY = Mathf.Lerp(start.y, finish.y, elapsedTime / duration);
            rt.anchoredPosition = new Vector2(newX, newY);
            img.color = Color.Lerp(startColour, finishColour, elapsedTime / duration);

            // Scale follows one minus the eased value: startingScaleFactor at t = 0 and close to
            // zero at the end.
            float scaleFactor = 1.0f - Easing.Circular.Out(elapsedTime / duration);
            rt.localScale = new Vector3(scaleFactor * startingScaleFactor,
                                        scaleFactor * startingScaleFactor,
                                        1.0f);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        if(controller != null)
        {
            controller.RemoveBurst(this);
        }

        Destroy(gameObject);

        yield return null;
    }
}
