using UnityEngine;

/// <summary>
/// Persistent object that shows that a match search runs. It starts hidden; MainManager hides it
/// again when a search stops.
/// </summary>
public class SearchingManager : MonoBehaviour
{
	public static SearchingManager instance;

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		gameObject.SetActive(false);
	}
}
