/*
 * Start and Update have empty bodies, so this component has no behavior.
 */
using UnityEngine;


public class DownloadFile : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
