/*
 * Drives a small marker drawn for a group of counters on a hex: a background, an icon for the
 * cover the hex gives infantry, a victory-point label and a count of enemy hexes. Init stores the
 * world and sprite list and hides every part; setOff hides them again and setOn restores the
 * background. SetCounter reads the group and the scenario to decide which parts show, taking the
 * cover icon from the first counter's hex, while SetNumberOfCanFireAt sets the count label on its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

#region GroupFlag

public class GroupFlag : MonoBehaviour
{

	public Image BackGround;
	public Image CVP_BackGround;
	public TMP_Text TMP_CVP;
	public TMP_Text TMP_EnemyHexes;
	public Image BuildingLevelImage;

	private bool bIsEnemy = true;
	/// <summary>
	/// Indexed by SetCounter: 0 to 2 for stone building or bunker stories, 3 to 5 for wooden
	/// building stories, 6 for orchard and 7 for woods, so those branches need eight entries.
	/// </summary>
	private List<Sprite> HexInfoSprtes;

	private World world;

	public void SetColor(Color c)
	{
		BackGround.color = c;
		if (CVP_BackGround != null)
			CVP_BackGround.color = c;
	}

	public void Init(List<Sprite> _HexInfoSprtes, World _world)
	{
		world = _world;
		HexInfoSprtes = _HexInfoSprtes;
		BackGround.enabled = false;
		BuildingLevelImage.enabled = false;
		if (TMP_CVP != null)
		{
			TMP_CVP.enabled = false;
		}

		if (CVP_BackGround != null)
		{
			CVP_BackGround.enabled = false;
		}
	}

	public void setOff() {
		if(TMP_CVP!=null){
			TMP_CVP.enabled = false;
		}
		if(CVP_BackGround!=null){
			CVP_BackGround.enabled = false;
		}
		BackGround.enabled = false;
		BuildingLevelImage.enabled = false;
	}
	
	public void setOn(){
		// Shows the background only if this component itself is enabled.
		BackGround.enabled = base.enabled;
	}
	public void SetCounter(List<Counter> aCounter, bool _bIsEnemy, bool m_bDoctrineUnits, Counter m_theTank)
	{
		bIsEnemy = _bIsEnemy;

		bool bIsInACT = false;
		bool bIsOnBreakthrough=false;
		int sum_cvps=0;

		if(world.ScenarioLoader.bBreakThrough){
			bIsOnBreakthrough = true;
		}
		
		// A null or empty group hides the background and icon and returns before the VP label is
		// touched.
		if (aCounter == null || aCounter.Count == 0)
		{
			BackGround.enabled = false;
			if (BuildingLevelImage)
				BuildingLevelImage.enabled = false;
			return;
		}

		if (m_bDoctrineUnits && m_theTank!= null)
		{
			bIsInACT = m_theTank.bIsActiv;
		}

		// Only for doctrine units in a breakthrough scenario: sums the victory points of active
		// counters, so two active counters worth 3 and 2 show "5VP", while a total of 0 hides the
		// label and its background.
		if(m_bDoctrineUnits&bIsOnBreakthrough){
			foreach(Counter c in aCounter){
				if (c.bIsActiv == true) {
					sum_cvps+=c.nCalc_nCVPs_ForVictory(world.ScenarioLoader.ExitVictoryPointType);
				}
			}
			if(sum_cvps>0){
				TMP_CVP.enabled = true;
				CVP_BackGround.enabled = true;
				TMP_CVP.text = sum_cvps.ToString()+"VP";
			}else{
				TMP_CVP.text = "";
				TMP_CVP.enabled = false;
				CVP_BackGround.enabled = false;
			}
		}

		Counter c0 = aCounter[0];

		if (BuildingLevelImage)
		{
			// The icon shows only when the first counter is infantry and the doctrine units' tank
			// is not active; otherwise it is hidden.
			if (c0.bIsInfantry && !bIsInACT)
			{
				Hex h = c0.actualCounterHex;
				if (h.terrainType == Types.TerrainType.WooddenBuilding)
				{
					BackGround.enabled = true;
					BuildingLevelImage.enabled = true;
					// Story levels outside 0 to 2 keep the previous sprite while the icon stays
					// enabled.
					switch (h.StoryLevel)
					{
						case 0:
							BuildingLevelImage.sprite = HexInfoSprtes[3];
							break;

						case 1:
							BuildingLevelImage.sprite = HexInfoSprtes[4];
							break;

						case 2:
							BuildingLevelImage.sprite = HexInfoSprtes[5];
							break;
					}
				}
				else if (h.terrainType == Types.TerrainType.StoneBuilding)
				{
					BackGround.enabled = true;
					BuildingLevelImage.enabled = true;
					switch (h.StoryLevel)
					{
						case 0:
							BuildingLevelImage.sprite = HexInfoSprtes[0];
							break;

						case 1:
							BuildingLevelImage.sprite = HexInfoSprtes[1];
							break;

						case 2:
							BuildingLevelImage.sprite = HexInfoSprtes[2];
							break;
					}
				}
				else if (h.terrainType == Types.TerrainType.Bunker)
				{
					BackGround.enabled = true;
					BuildingLevelImage.enabled = true;
					switch (h.StoryLevel)
					{
						case 0:
							BuildingLevelImage.sprite = HexInfoSprtes[0];
							break;

						case 1:
							BuildingLevelImage.sprite = HexInfoSprtes[1];
							break;

						case 2:
							BuildingLevelImage.sprite = HexInfoSprtes[2];
							break;
					}
				}
				else if (h.terrainType == Types.TerrainType.Woods)
				{
					BackGround.enabled = true;
					BuildingLevelImage.enabled = true;
					BuildingLevelImage.sprite = HexInfoSprtes[7];
				}
				else if (h.terrainType == Types.TerrainType.Orchard)
				{
					BackGround.enabled = true;
					BuildingLevelImage.enabled = true;
					BuildingLevelImage.sprite = HexInfoSprtes[6];
				}
				else
				{
					BuildingLevelImage.enabled = false;
				}
			}
			else
				BuildingLevelImage.enabled = false;
		}
		// A non-enemy first counter always shows the background, whatever the terrain branches
		// decided.
		if (!c0.bIsEnemy)
			BackGround.enabled = true;
	}

	public void SetNumberOfCanFireAt(int n)
	{
		// A count of zero or less hides the label.
		if (n > 0)
		{
			TMP_EnemyHexes.enabled = true;
			TMP_EnemyHexes.text = n.ToString();
		}
		else
			TMP_EnemyHexes.enabled = false;
	}
}
#endregion
