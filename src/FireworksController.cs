using System.Collections;
using UnityEngine;

/// <summary>
/// Sets off a few snow bursts at random points of the area, one after another.
/// </summary>
public class FireworksController : MonoBehaviour
{
	public static FireworksController instance = null;

	public SnowburstController snowburstController;
	public RectTransform area;

	private void Awake()
	{
		if (instance == null) instance = this;
		else if (instance != this) Destroy(gameObject);
	}

	public void UnleashFireworks()
	{
		StartCoroutine(FireworksCoroutine());
	}

	IEnumerator FireworksCoroutine()
	{
		for (int i = 0; i < 5; i++)
		{
			snowburstController.SpawnBurst(VectorUtilities.RandomPositionInsideRectTransform(area));
			yield return new WaitForSeconds(0.25f);
		}
	}
}
