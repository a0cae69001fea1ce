/*
 * Sweeps a searchlight: Center turns about Y toward a random heading at 15 degrees per second, and
 * Tube tilts about X toward a random angle at 5 degrees per second. New targets for both are drawn
 * only when Center reaches its heading, so Tube may be redirected before it arrives.
 */
using UnityEngine;
using static myFunctions.Functions;

public class SearchLightRotation : MonoBehaviour
{
    private Quaternion m_toRotation_y;
    private Quaternion m_toRotation_x;
    private float m_toRotationSpeed_y = 15f;
    private float m_toRotationSpeed_x = 5f;
    public Transform Center;
    public Transform Tube;

    public void Start()
    {
        RandomToRotation();
    }
    private void Update()
    {
        if (!Center.localRotation.Approximately_Equal(m_toRotation_y))
        {
            Center.localRotation = Quaternion.RotateTowards(Center.localRotation, m_toRotation_y, Time.deltaTime * m_toRotationSpeed_y);
        }
        else
        {
            RandomToRotation();
        }
        if (!Tube.localRotation.Approximately_Equal(m_toRotation_x))
        {
            Tube.localRotation = Quaternion.RotateTowards(Tube.localRotation, m_toRotation_x, Time.deltaTime * m_toRotationSpeed_x);
        }
    }
    private void RandomToRotation()
    {
        m_toRotation_y = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
        // Random.Range with int arguments excludes the maximum, so the tilt is a whole number from
        // 20 to 49 degrees.
        m_toRotation_x = Quaternion.Euler(Random.Range(20, 50), 0f, 0f);
    }
}
