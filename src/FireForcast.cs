/*
 * Shows or hides a renderer whose material gets "_Devide" once from fFrequence and "_OffSet" as
 * the negated range, so Show(3) writes -3.
 */
using UnityEngine;

public class FireForcast : MonoBehaviour
{
    public float fFrequence = 3.0f;
    public float fOffSet = 3.0f;

    public Renderer Renderer;
    bool m_bHidden = true;
    public bool bHidden
    {
        get
        {
            return m_bHidden;
        }
    }

    private void Start()
    {
        Renderer.material.SetFloat("_Devide", fFrequence);
        // The forecast starts hidden.
        this.Hide();
    }
    public void Show(int nRange)
    {
        Renderer.material.SetFloat("_OffSet", nRange * -1.0f);
        m_bHidden = false;
        Renderer.enabled = true;
    }
    public void Hide()
    {
        m_bHidden = true;
        Renderer.enabled = false;
    }
}
