/*
 * Sets ocean foam on a shore piece. When ocean is present, it writes the _FoamOn flag and, when
 * foam is on, the foam rotation from the given direction. With no ocean, the sand-water renderer
 * is simply disabled.
 */
using UnityEngine;
using Types;
using System.Resources;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SandWater : MonoBehaviour
{
	public MeshRenderer m_SlopeRenderer;
	public MeshRenderer m_SandWaterRenderer;

	public void SetOceanFoam(bool bOn, bool bWithOcean, int _nDirection)
	{
		if(bWithOcean)
		{
			if(m_SandWaterRenderer != null)
			{
				if(bOn)
				{
					m_SandWaterRenderer.material.SetFloat("_FoamOn", 1);
					// The integer direction is passed through unchanged as the float rotation
					// parameter.
					m_SandWaterRenderer.material.SetFloat("_FoamRotation", _nDirection);
					
				}
				else
				{
					m_SandWaterRenderer.material.SetFloat("_FoamOn", 0);
				}
			}
			else
			{
				Debug.Log("m_Renderer Null " + name + " " + bOn.ToString() + " " + _nDirection.ToString()); 
			}


		}
		else
		{
				m_SandWaterRenderer.enabled = false;
		}
		
	}
} // SandWater
