using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent frame rate meter. fps is the rate over the last half second; during a benchmark each
/// half-second rate is kept in listFPS and fps is their average.
/// </summary>
public class FPS : MonoBehaviour
{
	private const float SAMPLE_TIME = 0.5f;

	public static FPS instance;

	public float fps;
	public List<float> listFPS = new List<float>();
	public bool isBenchmark;

	private float timer;
	private int frames;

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

	void Update()
	{
		frames++;
		timer += Time.unscaledDeltaTime;
		if(timer < SAMPLE_TIME)
		{
			return;
		}

		float sample = frames / timer;
		frames = 0;
		timer = 0.0f;

		if(isBenchmark)
		{
			listFPS.Add(sample);
			float sum = 0.0f;
			foreach(float f in listFPS)
			{
				sum += f;
			}
			fps = sum / listFPS.Count;
		}
		else
		{
			fps = sample;
		}
	}
}
