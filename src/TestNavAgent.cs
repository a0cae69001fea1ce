using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Click-to-move test agent that sends the NavMeshAgent to any point clicked on a collider tagged
/// Ground.
/// </summary>
public class TestNavAgent : MonoBehaviour
{

    Animator anim;
    public UnityEngine.AI.NavMeshAgent Agent;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("Click");
			RaycastHit hit;

			// Clicks that hit no collider, or one without the Ground tag, leave the agent's
			// destination unchanged.
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if(hit.collider.tag == "Ground")
                {
                    Debug.Log("Hit");
                    Agent.SetDestination(hit.point);

                }
            }

        }
       
    }
}
