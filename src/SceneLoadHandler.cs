using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent scene loader. A name ending in "loading" shows that loading scene for a moment and
/// then loads the scene named before "loading" ("gameloading" then "game").
/// </summary>
public class SceneLoadHandler : MonoBehaviour
{
	private const string LOADING_SUFFIX = "loading";

	/// <summary>
	/// How long a loading scene shows, in real seconds.
	/// </summary>
	private const float LOADING_TIME = 1.0f;

	public static SceneLoadHandler instance;

	/// <summary>
	/// True from a loading scene request until its target scene is loaded.
	/// </summary>
	private bool isLoading;

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Requests made while a loading scene is showing are ignored.
	/// </summary>
	public void LoadScene(string p_name)
	{
		if(isLoading)
		{
			return;
		}

		if(p_name.EndsWith(LOADING_SUFFIX))
		{
			isLoading = true;
			SceneManager.LoadScene(p_name);
			StartCoroutine(LoadAfterLoadingScene(p_name.Substring(0, p_name.Length - LOADING_SUFFIX.Length)));
		}
		else
		{
			SceneManager.LoadScene(p_name);
		}
	}

	/// <summary>
	/// Counts real time, so it also ends when the time scale is 0.
	/// </summary>
	private IEnumerator LoadAfterLoadingScene(string p_name)
	{
		float timer = 0.0f;
		while(timer < LOADING_TIME)
		{
			yield return null;
			timer += Time.unscaledDeltaTime;
		}
		isLoading = false;
		SceneManager.LoadScene(p_name);
	}
}
