/*
 * Shows or hides an arrow graphic by switching its SpriteRenderer on or off. Show and Hide change
 * only the enabled flag, so the GameObject stays active and keeps its position. ArrowSprite must
 * be assigned before either method is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TCA_Arrow : MonoBehaviour
{
    //======================================================
    public SpriteRenderer ArrowSprite;
    //======================================================
    //======================================================
    public void Show()
    {
        ArrowSprite.enabled = true;
    }
    //======================================================
    public void Hide()
    {
        ArrowSprite.enabled = false;
    }
    //======================================================
    //======================================================
    //======================================================
}
