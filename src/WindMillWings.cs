/*
 * Turns windmill wings about their local forward axis after a random start delay, and lets callers
 * show or hide all child renderers at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WindMillWings : MonoBehaviour
{
    public float m_fRotateSpeed = 20f;
    
    float waitSeconds = 0.2f;

    List<MeshRenderer> m_aMeshRenderer = new List<MeshRenderer>();

    // Start is called before the first frame update
    public void Start()
    {
        // Adds a random extra delay, so mills placed together do not turn in step.
        waitSeconds += myFunctions.Functions.getRandomRange(0, 5);
        
        // Clearing first keeps a repeated Start from listing the renderers twice.
        m_aMeshRenderer.Clear();
        Renderer[] mr = GetComponentsInChildren<Renderer>();
        foreach (MeshRenderer r in mr)
            m_aMeshRenderer.Add(r);
    }

    // Update is called once per frame
    void Update()
    {

        if (waitSeconds <= 0)
        {
            // At the default 20 degrees per second, one full turn takes 18 seconds.
            transform.Rotate(Vector3.forward, -m_fRotateSpeed * Time.deltaTime);
        }
        else
            waitSeconds -= Time.deltaTime;
    }

    public void RendererOn(bool bOn)
    {
        foreach (MeshRenderer m in m_aMeshRenderer)
            m.enabled = bOn;
    }
}
