/*
 * Ends a bullet's flight. Each frame it measures the horizontal distance to its target. On arrival
 * or overshoot it spawns the impact effect, tells the linked display container to animate damage,
 * and destroys itself. Registering with the container lets that container reach this bullet.
 */
using UnityEngine;

public class MGBullet : MonoBehaviour
{
    [HideInInspector]
    public Vector3 target;
    Hex TargetHex;
    public GameObject ImpactExplosion;

	public float destroyTime = 5.0f;
	float time;
	private DisplayContainer m_DisplayContainer = null;


	private void InsertBulletInfo(DisplayContainer _DisplayContainer)
	{
        m_DisplayContainer = _DisplayContainer;
		if (m_DisplayContainer != null)
			m_DisplayContainer.MGBullet = this;

        if (m_DisplayContainer == null)
        {
            Debug.Log("MG Bullet m_DisplayContainer==null");
        }

    }

	public void SetTrailTime(float f)
	{
		// Length in seconds of the trail drawn behind the bullet.
		this.GetComponent<TrailRenderer>().time = f;
	}

    public void SetTargetHex(World _world, Hex h, DisplayContainer _DisplayContainer)
    {
        InsertBulletInfo(_DisplayContainer);

        if (m_DisplayContainer == null)
        {
            Debug.Log("MG Bullet m_DisplayContainer==null");
        }

        if (m_DisplayContainer != null)
            m_DisplayContainer.MGBullet = this;
        TargetHex = h;
    }

	float OldDistance;
    private void Update()
    {
        Vector3 v = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 v2 = new Vector3(target.x, 0, target.z);

        // Height is ignored, so only the XZ distance decides arrival. Anything within 4 units
        // counts as a hit.
        float distance = (v - v2).magnitude;

        if (distance < 4.0f)
        {
             Vector3 v3 = new Vector3(target.x, target.y + 0.2f, target.z);
            Instantiate(ImpactExplosion, v3, Quaternion.identity);
			if (m_DisplayContainer != null)
			{
                m_DisplayContainer.AnimateDamage();
            }
			Destroy(this.gameObject);
        }
		else
		{
			// OldDistance is stored only on a frame where it is still zero, so later frames
			// compare against that first distance. Moving farther than it counts as an overshoot
			// and also triggers the impact.
			if (OldDistance>0)
			{
				if (distance>OldDistance)
				{
					
					Vector3 v3 = new Vector3(target.x, target.y + 0.2f, target.z);
					Instantiate(ImpactExplosion, v3, Quaternion.identity);
					if (m_DisplayContainer != null)
					{
						m_DisplayContainer.AnimateDamage();
					}
					Destroy(this.gameObject);
				}	
			}
			else
			{
				OldDistance = distance;
			
				// The timeout advances only on frames that take this branch. When it expires, the
				// container is marked as animated without showing damage.
				time += Time.deltaTime;
				if (time > destroyTime)
				{
					
					if (m_DisplayContainer != null)
					{
                        m_DisplayContainer.SetToHasAnimated();
                    }
					Destroy(this.gameObject);
				}
				
			}			
		}
    }
}
