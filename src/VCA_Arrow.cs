/*
 * Shows or hides the assigned arrow sprite by switching its renderer on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class VCA_Arrow : MonoBehaviour {
	public SpriteRenderer Arrow;

	public void Show()
	{
		Arrow.enabled = true;
	}
	public void Hide()
	{
		Arrow.enabled = false;
	}

}
