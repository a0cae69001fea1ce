/*
 * Unity component that calls its Hide method when Start runs.
 */
using UnityEngine;

public class HexSymbol : MonoBehaviour
{
    void Start()
    {
        Hide();
    }


    public void Show()
    {
    }

    public void Hide()
    {
    }
}
