using UnityEngine;

/// <summary>
/// Removes its object LifeTime seconds after Start.
/// </summary>
public class SelfDestroy : MonoBehaviour
{

	public float LifeTime=3;
    // Use this for initialization
    void Start()
    {
        Destroy(this.gameObject, LifeTime);
    }
}
