using UnityEngine;

public class StarSelector : MonoBehaviour 
{
	public GameObject [] stars;

	void Awake () 
	{
		resetStarRating();
	}

	/// <summary>
	/// starVal is a zero-based index below stars.Length; it shows only that star and leaves the
	/// others unchanged.
	/// </summary>
	public void setStarRating(int starVal)
	{
		Debug.Log(starVal);
		// Sets the stars to whatever level the player has completed so far
		stars[starVal].SetActive(true);
	}

	public void resetStarRating()
	{
		foreach(GameObject star in stars)
		{
			// Removes the stars from being displayed
			star.SetActive(false);
		}
	}
}
