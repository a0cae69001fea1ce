/*
 * Shows a thrown charge at a target position and hands its explosion to the active counter.
 * PlaceTheThrownDC must run first: it stores the world, target hex, firer, weapon, DRM and
 * description, and copies the firer's nationality and fraction. Show then snaps the target onto
 * the navmesh, randomizes the rotation, enables the mesh matching the nationality, and starts the
 * sound and sparks. PrepareExplode stops the sparks, and Explode hides all meshes before calling
 * DC_Explode.
 */
using myFunctions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.VFX;

public class Thrown_DC : MonoBehaviour
{

    public MeshRenderer A_DC;
    public MeshRenderer G_DC;
    public MeshRenderer R_DC;
    public AudioSource AudioSource;
    public VisualEffect VFXSparcles;
    [HideInInspector]
    public Hex hTarget;
    [HideInInspector]
    public Counter DC_Firer;
    [HideInInspector]
    public pSmallWeapon pDC;
    [HideInInspector]
    public int nFinalDRM;
    [HideInInspector]
    public string sFireDescription;
    World world;
    Types.Nationality m_Nationality;
    Types.Fraction m_Fraction;
    public void PlaceTheThrownDC(World _world, Hex _hTarget, Counter _DC_Firer, pSmallWeapon _pDC, int _nFinalDRM, string _sFireDescription)
    {

        world = _world;
        hTarget = _hTarget;
        DC_Firer = _DC_Firer;
        pDC = _pDC;
        nFinalDRM = _nFinalDRM;
        sFireDescription = _sFireDescription;
        VFXSparcles.Stop();
        m_Nationality = DC_Firer.m_Nationality;
        m_Fraction = DC_Firer.Fraction;
    }


    public void Show(Vector3 target)
    {
        Vector3 np2 = target;
        UnityEngine.AI.NavMeshHit nvmeshhit2;
        // Searches within 10 units on all navmesh areas (mask -1); if no point is found, the raw
        // target is kept.
        if (UnityEngine.AI.NavMesh.SamplePosition(np2, out nvmeshhit2, 10, -1)) np2 = nvmeshhit2.position;
        transform.position = np2;
        transform.rotation = Functions.getRandomRotation();
        // Nationalities other than these three leave the mesh enabled states unchanged.
        switch (m_Nationality)
        {
            case Types.Nationality.American:
                A_DC.enabled = true;
                G_DC.enabled = false;
                R_DC.enabled = false;
                break;
            case Types.Nationality.German:
                G_DC.enabled = true;
                A_DC.enabled = false;
                R_DC.enabled = false;
                break;
            case Types.Nationality.Russian:
                R_DC.enabled = true;
                A_DC.enabled = false;
                G_DC.enabled = false;
                break;
        }
        AudioSource.Play();
        VFXSparcles.Play();
    }
    public void PrepareExplode()
    {
        VFXSparcles.Stop();
    }
    public void Explode()
    {

        A_DC.enabled = false;
        G_DC.enabled = false;
        R_DC.enabled = false;

        // Passes the fraction stored at placement, not the firer's current one, along with this
        // object's final position.
        world.activeCounter.DC_Explode(Types.ActionType.Fire_DC, m_Fraction, pDC, hTarget, nFinalDRM, transform.position);
    }
}
