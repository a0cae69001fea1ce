using UnityEngine;

/// <summary>
/// Removes the smoke object after LifeTime seconds.
/// </summary>
public class GunMuzzleSmoke : MonoBehaviour
{
	float LifeTime = 7f;

	// Use this for initialization
	void Start ()
	{
		Destroy(this.gameObject, LifeTime);
	}
}
