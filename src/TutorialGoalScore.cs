/*
 * Detects the puck in a goal trigger and resets it. While the puck stays in the trigger,
 * OnTriggerStay returns it to its origin with zero velocity and releases any holder. Entering the
 * trigger sets the shared possibleIn flag and raises ticks, and SlowTickReturn clears both about a
 * second later. TrackPuckPosition, when run, counts frames with the puck inside the collider
 * bounds and plays the goal sound and music from the third such frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialGoalScore : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag is shared by every goal.
    /// </summary>
    public static bool possibleIn;
    
	public PlayerTeam.eTeam team;

    /// <summary>
    /// Raised by trigger entries and by frames counted in TrackPuckPosition; reset to 0 by
    /// SlowTickReturn.
    /// </summary>
    private float ticks;
    private Collider col;
    
    /// <summary>
    /// Polls every fixed step; once ticks is positive it waits one second, then clears ticks and
    /// possibleIn.
    /// </summary>
    private IEnumerator SlowTickReturn()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            if (ticks > 0)
            {
                yield return new WaitForSeconds(1f);
            
                ticks = 0;
                possibleIn = false;
                
                Debug.Log("POSSIBLE IN: "+ possibleIn);
            }
            
        }
    }
    
    private IEnumerator TrackPuckPosition()
    {
        while (true)
        {
            yield return null;

            if (col.bounds.Contains(TutorialPuckAI.instance.body.position))
            {
                Debug.LogWarning("GOAL BY POSITION");
                ticks++;
                
                Debug.Log("TICKS: " + ticks);
                // From the third frame inside onward, every frame inside plays the effects until
                // SlowTickReturn resets ticks.
                if (ticks >= 3)
                {
                    SfxManager.instance.PlaySound(SfxManager.eSound.GOAL, transform.position);
                    SfxManager.instance.PlayRandomMusic();
                    
                    Debug.Log("GOOOOOOOOOOOAAAAAAAAAAAAALLLLLLLLL!!!!!!!!");

                    if (TutorialPuckAI.instance.owner != null)
                    {
                        TutorialPuckAI.instance.Release();
                    }
                }
            }
        }
    }

    private void Start()
    {
        StartCoroutine(SlowTickReturn());
        col = GetComponent<Collider>();
    }

    #region SlowMotionPuck

    /// <summary>
    /// After half a second, halves the puck's velocity every nine fixed steps, ten times, leaving
    /// about 1/1024 of it.
    /// </summary>
    private IEnumerator SlowDownPuck()
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			
			
			TutorialPuckAI.instance.body.velocity *= 0.5f;
		}
	}

	#endregion

	public void Goal(Collider other)
	{
		// Only the puck is reset; any other collider is ignored.
		if (other.gameObject != TutorialPuckAI.instance.gameObject)
		{
			return;
		}

    	TutorialPuckAI.instance.transform.position = TutorialPuckAI.instance.origPos;
	    TutorialPuckAI.instance.body.velocity = Vector3.zero;

        if (TutorialPuckAI.instance.owner != null)
        {
            TutorialPuckAI.instance.Release();
        }
    }

    /// <summary>
    /// Any collider entering counts, not only the puck.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        possibleIn = true;
        ticks++;
    }

    public void OnTriggerStay(Collider other)
    {
        Goal(other);
    }
}
