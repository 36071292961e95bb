/*
 * Spawns particle bursts from a random prefab inside a UI container wherever the user clicks or
 * taps, capping how many stay alive. Update takes new presses from GetInput and calls SpawnBurst
 * once per particle for each press. It plays one sound in any frame that spawned at least one.
 * Spawned bursts are tracked in activeParticles and leave it through RemoveBurst, which frees room
 * under particleLimit.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnowburstController : MonoBehaviour
{
	public GameObject[] particlePrefabs;
	
	public RectTransform container;
	public AudioSource spawnAudio;
	public int particlesPerBurst = 10;
	public int particleLimit = 100;
	public List<Snowburst> activeParticles = new List<Snowburst>();

	private void Update()
	{
		var didBurst = 0;

		var inputs = GetInput();
		foreach (var input in inputs)
		{
			// The limit is checked again before each spawn, and the list grows as it goes, so with
			// 95 active, 10 per burst and a limit of 100, one tap spawns 5.
			for (int i = 0; i < particlesPerBurst; i++)
			{
				if (activeParticles.Count < particleLimit)
				{
					SpawnBurst(input);
					didBurst++;
				}
			}
		}
		if (didBurst > 0 && spawnAudio != null && spawnAudio.clip != null)
		{
			spawnAudio.PlayOneShot(spawnAudio.clip);
		}
	}

	public void SpawnBurst(Vector2 screenPosition)
	{
		var sys = Instantiate(RandomPrefab);
		sys.transform.SetParent(container.transform, false);
		Vector2 outputPosition = Vector2.zero;
		// The screen point becomes a point local to the container, measured from its pivot;
		// OffsetByPivot then measures it from the container's lower-left corner.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(container, screenPosition, Camera.main, out outputPosition);
		sys.GetComponent<RectTransform>().anchoredPosition = VectorUtilities.OffsetByPivot(container, outputPosition);
		
		var burst = sys.GetComponent<Snowburst>();
		burst.controller = this;
		burst.Burst();

		activeParticles.Add(burst);
		return;
	}

	public List<Vector2> GetInput()
	{
		var touches = new List<Vector2>();
		// A mouse release counts only when no finger is down; otherwise only touches that began
		// this frame count.
		if (Input.GetMouseButtonUp(0) && Input.touchCount == 0) touches.Add(Input.mousePosition);
		else
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				var touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began)
				{
					touches.Add(touch.position);
				}
			}
		}
		return touches;
	}

	/// <summary>
	/// With an empty prefab array the index is out of range.
	/// </summary>
	public GameObject RandomPrefab => particlePrefabs[Random.Range(0, particlePrefabs.Length)];

	public void RemoveBurst(Snowburst burst) => activeParticles.Remove(burst);
	
}
