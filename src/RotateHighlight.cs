/*
 * Spins the object around its Z axis at 300 degrees per second, clockwise by default.
 */
using UnityEngine;

public class RotateHighlight : MonoBehaviour
{
	public bool isCC = false;
	float speed = -300;

    Vector3 rotation = Vector3.zero;

	void Start()
	{
        // Keeps its own angle vector and adds to it, rather than reading back eulerAngles, which
        // Unity may return in a different but equal form.
        rotation = transform.eulerAngles;
        
		// The direction is set once in Start, so changing isCC later has no effect.
		if(isCC)
		{
			speed *= -1f;
		}
	}
	
	void FixedUpdate()
	{
		rotation += Vector3.forward * Time.deltaTime * speed;
        transform.eulerAngles = rotation;
	}
}
