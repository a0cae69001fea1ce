using UnityEngine;

/// <summary>
/// Tells whether the screen is wider than 16:9, the widest band MainCamera places for.
/// </summary>
public class ResolutionManager : MonoBehaviour
{
    public bool bExtraWideScreen;

    public bool bGetExtraWide()
    {
        bExtraWideScreen = Screen.height > 0 && (float)Screen.width / Screen.height > 1.8f;
        return bExtraWideScreen;
    }
}
