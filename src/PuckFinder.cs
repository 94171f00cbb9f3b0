/*
 * While the puck is within 100 units and has been for 0.1 s, this shows puckFinderImg above the
 * puck when a ray toward the puck hits something on the WALLS layer. Otherwise it hides the image
 * and resets the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuckFinder : MonoBehaviour
{
	const float WAIT_TIMER = 0.1f;
	
	public Transform puck;
	public Image puckFinderImg;
	LayerMask mask;
	float timer;
	
	// Use this for initialization
	void Start ()
	{
		// The mask contains only the WALLS layer, so the ray ignores players and the puck.
		mask = (1 << Layers.WALLS);
	}

	void FixedUpdate()
	{
		float distance = 100;
		
		if(Vector3.Distance(transform.position, puck.position) < distance)
		{
			timer += Time.deltaTime;
			if(timer < WAIT_TIMER)
			{
				return;
			}
			
			RaycastHit hit;
			if(Physics.Raycast(transform.position, puck.position - transform.position, out hit, distance, mask.value))
			{
				puckFinderImg.rectTransform.anchoredPosition3D = puck.position + new Vector3(0, 4.5f, 0);
				puckFinderImg.enabled = true;
			}
			else
			{
				puckFinderImg.enabled = false;
				timer = 0;
			}
		}
		else
		{
			puckFinderImg.enabled = false;
			timer = 0;
		}
	}
}
