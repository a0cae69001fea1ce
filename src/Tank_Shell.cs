using UnityEngine;

/// <summary>
/// Ejected cartridge case: pushed on spawn by x_str, y_str, z_str along its own axes, then falls,
/// and is removed LifeTime seconds after Start.
/// </summary>
public class Tank_Shell : MonoBehaviour
{
    public float x_str, y_str, z_str;
    public float LifeTime = 14f;
    private Vector3 m_vVelocity;

    void Start()
    {
        m_vVelocity = transform.TransformDirection(new Vector3(x_str, y_str, z_str));
        Destroy(gameObject, LifeTime);
    }

    void Update()
    {
        m_vVelocity.y -= 9.81f * Time.deltaTime;
        transform.position += m_vVelocity * Time.deltaTime;
    }
}
