using UnityEngine;
using UnityEngine.EventSystems;

/**
* CustomStandAloneInputModule class used by Event system to read the new
* CustomBaseInput class to handle custom inputs.
*/
public class CustomStandAloneInputModule : StandaloneInputModule
{
	public CustomStandAloneInputModule()
	{}

	/// <summary>
	/// Routes this module's axis and button reads through CustomBaseInput instead of the Input
	/// Manager.
	/// </summary>
	protected override void Awake()
	{
		m_InputOverride = gameObject.AddComponent<CustomBaseInput>();
	}
}
