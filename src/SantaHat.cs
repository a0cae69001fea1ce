/*
 * Toggles between two hat renderers so one shows: the stopped hat at start and on Stop, the
 * driving hat on Driving.
 */
using UnityEngine;

public class SantaHat : MonoBehaviour
{
    public MeshRenderer SantaHatStoped, SantaHatDriving;

    void Start()
    {
        SantaHatStoped.enabled = true;
        SantaHatDriving.enabled = false;
    }

    public void Stop()
    {
        SantaHatStoped.enabled = true;
        SantaHatDriving.enabled = false;
    }
    public void Driving()
    {
        SantaHatStoped.enabled = false;
        SantaHatDriving.enabled = true;
    }
}
