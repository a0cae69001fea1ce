/*
 * Drives a VFX Graph track effect. StartSpurs picks a track texture by size index and sets
 * "Started", and StopSpurs clears it. While theTank is assigned, Update passes the tank's yaw to
 * "YRotation" every frame.
 */
using UnityEngine;
using UnityEngine.VFX;

public class TankSpurs : MonoBehaviour
{


    /// <summary>
    /// Hidden from the inspector, so it has to be assigned from code before rotation is forwarded.
    /// </summary>
    [HideInInspector]
    public Transform theTank;
    public VisualEffect theTankSpurs;

    public Texture2D Tracks_verySmall;
    public Texture2D Tracks_Small;
    public Texture2D Tracks_Normal;
    public Texture2D Tracks_Big;
    public Texture2D Tracks_veryBig;



    void Update()
    {
        if (theTank)
        {
            Vector3 f3TankRot = theTank.eulerAngles;
            theTankSpurs.SetFloat("YRotation", f3TankRot.y);
        }
    }

    public void StartSpurs(int nTrack_Size)
    {
        // Sizes run from 0 (very small) to 4 (very big); any other index keeps the current texture
        // but still starts the effect.
        switch(nTrack_Size)
        {
            case 0:
                theTankSpurs.SetTexture("Tracks", Tracks_verySmall);
                break;
            case 1:
                theTankSpurs.SetTexture("Tracks", Tracks_Small);
                break;
            case 2:
                theTankSpurs.SetTexture("Tracks", Tracks_Normal);
                break;
            case 3:
                theTankSpurs.SetTexture("Tracks", Tracks_Big);
                break;
            case 4:
                theTankSpurs.SetTexture("Tracks", Tracks_veryBig);
                break;
        }


        theTankSpurs.SetBool("Started", true);
    }

    public void StopSpurs()
    {
        theTankSpurs.SetBool("Started", false);
    }
}
