using UnityEngine;

/// <summary>
/// Awake has an empty body.
/// </summary>
public class HideByRegionController : MonoBehaviour {
    

	void Awake()
    {
	}
}
