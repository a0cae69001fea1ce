/*
 * Handles per-frame mouse and keyboard input for the scenario map editor. Until init supplies the
 * owning WorldScenarioEdit, Update does nothing; after that it waits for the map to load. Each
 * frame it raycasts from the mouse to find the hovered hex and, when no usable hex is found,
 * checks for reinforcement and exit arrows. It then passes clicks to SetContent or RemoveContent,
 * or passes the hover to HooverHex. Tab cycles building visibility through
 * AdvanceBuildingLevelState, and the coroutines save a scenario-named PNG from the screen into the
 * StreamingAssets Pictures folder.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using myFunctions;
using UnityEngine.UI;

public class ScenarioEdit : MonoBehaviour
{

	/// <summary>
	/// Hidden by init, by Escape and after captureScreenshot writes its file.
	/// </summary>
	public Image TakePhotoImage;

	[HideInInspector]
	public Vector3 gizmoPosition;


	[HideInInspector]
	public Hex editHex;

	/// <summary>
	/// Taken from WorldScenarioEdit in init; turns raycast hits into hexes and holds the first- and
	/// second-level hex lists.
	/// </summary>
	private HexField m_HexFieldScenarioEdit;
	private List<Hex> m_aHex;
	private string m_sName;


	private WorldScenarioEdit WorldScenarioEdit;
	/// <summary>
	/// Scale applied to the cropped capture size; captureScreenshot sets it to 2 before use.
	/// </summary>
	private float ImageMultiply = 1;
	Counter animationCounter;


	[HideInInspector]
	public bool bIsActiveMap;

	/// <summary>
	/// Starts at the enum's default value and changes only through AdvanceBuildingLevelState.
	/// </summary>
	private Types.BuildingLevelState eBuildingLevelState;
	/// <summary>
	/// The current arrow is compared with the old one so highlights are switched only when the
	/// hovered arrow changes, not every frame.
	/// </summary>
	private ReinForcementArrow ReinfArrow;
	private ReinForcementArrow OldReinfArrow;
	private ExitArrow ExitArrow;
	private ExitArrow OldExitArrow;

	private Hex lastlastHex;
	/// <summary>
	/// Hex hovered in the previous frame; set to null whenever the cursor enters GUI or an unusable
	/// hex, so the next valid hover counts as a new hex.
	/// </summary>
	private Hex lastHex;
	private Types.VehicleDirection nDirection;
	private Types.VehicleDirection nOldDirection = Types.VehicleDirection.undefined;
	[HideInInspector]
	public Hex lastClickedHex;

	private bool m_bLeftClick;
	private bool m_bRightClick;
	private bool m_bShiftDown;
	private bool m_bWithDragon;

	private Hex hPosition;

	private RaycastHit hit_Position;
	private Ray ray_Hex;
	private RaycastHit hit;
	private RaycastHit hit_Dragon;

	/// <summary>
	/// True while the pointer is over UI or over no usable hex; HideAllEdit and ShowAllEdit are
	/// called only when this flag changes.
	/// </summary>
	private bool bIsOverGUI;
	private bool bIsOffBoard;
	private bool bPrepareForScreenShot = false;


	public void init(string _name, WorldScenarioEdit _WorldScenarioEdit)
	{
		WorldScenarioEdit = _WorldScenarioEdit;
		m_sName = _name;
		m_HexFieldScenarioEdit = WorldScenarioEdit.HexFieldScenarioEdit;
		WorldScenarioEdit.MapBuildingHexCursor.Show();
		TakePhotoImage.gameObject.SetActive(false);
		bPrepareForScreenShot = false;
	}





	/// <summary>
	/// Cycles allOn to RoofOff to SecondLevelOff to FirstLevelOff and back to allOn, then applies
	/// the new state to every building, deko and level-hex counter.
	/// </summary>
	public void AdvanceBuildingLevelState()
	{
		switch (eBuildingLevelState)
		{
			case Types.BuildingLevelState.allOn:
				eBuildingLevelState = Types.BuildingLevelState.RoofOff;
				break;

			case Types.BuildingLevelState.RoofOff:
				eBuildingLevelState = Types.BuildingLevelState.SecondLevelOff;
				break;

			case Types.BuildingLevelState.SecondLevelOff:
				eBuildingLevelState = Types.BuildingLevelState.FirstLevelOff;
				break;

			case Types.BuildingLevelState.FirstLevelOff:
				eBuildingLevelState = Types.BuildingLevelState.allOn;
				break;
		} // E N D   of   S W I T C H


		foreach (Building MyBuilding in WorldScenarioEdit.MapLoader.aBuildings)
		{
			MyBuilding.Adjust(eBuildingLevelState, Types.HexCursorActionType.CanNotDoAnything);
		}

		foreach (Deko MyDeko in WorldScenarioEdit.MapLoader.aDekos)
		{
			MyDeko.Adjust(eBuildingLevelState);
		}


		// allOn and RoofOff show counters on both levels, SecondLevelOff hides only second-level
		// counters, and FirstLevelOff hides both.
		switch (eBuildingLevelState)
		{
			case Types.BuildingLevelState.allOn:

				foreach (Hex hex in m_HexFieldScenarioEdit.aFirstLevelHex)
				{
					hex.ShowCounter_for_BuildingState();
				}

				foreach (Hex hex in m_HexFieldScenarioEdit.aSecondLevelHex)
				{
					hex.ShowCounter_for_BuildingState();
				}
				break;

			case Types.BuildingLevelState.RoofOff:

				foreach (Hex hex in m_HexFieldScenarioEdit.aFirstLevelHex)
				{
					hex.ShowCounter_for_BuildingState();
				}

				foreach (Hex hex in m_HexFieldScenarioEdit.aSecondLevelHex)
				{
					hex.ShowCounter_for_BuildingState();
				}
				break;

			case Types.BuildingLevelState.SecondLevelOff:

				foreach (Hex hex in m_HexFieldScenarioEdit.aFirstLevelHex)
				{
					hex.ShowCounter_for_BuildingState();
				}

				foreach (Hex hex in m_HexFieldScenarioEdit.aSecondLevelHex)
				{
					hex.HideCounter_for_BuildingState();
				}
				break;


			case Types.BuildingLevelState.FirstLevelOff:

				foreach (Hex hex in m_HexFieldScenarioEdit.aFirstLevelHex)
				{
					hex.HideCounter_for_BuildingState();
				}

				foreach (Hex hex in m_HexFieldScenarioEdit.aSecondLevelHex)
				{
					hex.HideCounter_for_BuildingState();
				}
				break;

		} // E N D    of    S W I T C H   
	}




	/// <summary>
	/// Removes every arrow highlight, hides the reinforcement panel and clears all four references,
	/// so Update treats the next hovered arrow as new.
	/// </summary>
	public void HideReinfArrowAndExitArrows()
	{
		if (OldReinfArrow != null)
		{
			OldReinfArrow.HighLight_Off();
		}
		if (ReinfArrow != null)
		{
			ReinfArrow.HighLight_Off();
			ReinfArrow.HideActive();
		}
		if (OldExitArrow != null)
		{
			OldExitArrow.HighLight_Off();
		}
		if (ExitArrow != null)
		{
			ExitArrow.HighLight_Off();
		}
		// Unity object check; before init this reference is null and the panel is skipped.
		if (WorldScenarioEdit)
		{
			WorldScenarioEdit.panelMainEditScenario.PanelReinforcements.Hide();
		}

		OldReinfArrow = null;
		ReinfArrow = null;
		OldExitArrow = null;
		ExitArrow = null;
	}




	public bool bWithDragon
	{
		get
		{
			return m_bWithDragon;
		}
		set
		{
			m_bWithDragon = value;
		}
	}




	private bool bMouseOverGUI()
	{ // multiple Raycasts are necessary for different positions, not used
		if (EventSystem.current.IsPointerOverGameObject())
		{
			return true;
		}
		return false;
	}


	private void Update()
	{
		if (WorldScenarioEdit)
		{
			if (!WorldScenarioEdit.MapLoader.bMapIsLoaded)
			{
				return;
			}
			else
			{
				// Reset each frame so a click is acted on in one frame only.
				m_bLeftClick = false;
				m_bRightClick = false;

				if (Input.GetKeyDown(KeyCode.Tab))
				{
					WorldScenarioEdit.ScenarioEdit.AdvanceBuildingLevelState();
				}
				else if (!Input.GetKeyDown(KeyCode.H) && Input.GetKeyDown(KeyCode.Escape))
				{
					bPrepareForScreenShot = false;
					TakePhotoImage.gameObject.SetActive(false);
				}

				// Returning here keeps clicks on UI from editing the map; HideAllEdit runs only on
				// the first frame over GUI.
				if (EventSystem.current.IsPointerOverGameObject())
				{ // mouse is over GUI
					if (!bIsOverGUI)
					{
						WorldScenarioEdit.HideAllEdit();
						lastHex = null;
					}
					bIsOverGUI = true;
					return;
				}
				else
				{ // mouse is not over GUI
					if (bIsOverGUI)
					{ // mouse has been over GUI in previous frame
						WorldScenarioEdit.ShowAllEdit();
					}
					bIsOverGUI = false;
				}

				Hex Hex = null;
				hPosition = null;
				Vector3 v3PosOnHex = Vector3.zero;

				ray_Hex = Camera.main.ScreenPointToRay(Input.mousePosition);

				// In dragon mode only the dragon layer is highlighted and hPosition stays null, so
				// the ground raycast below supplies the hex.
				if (m_bWithDragon)
				{
					if (Physics.Raycast(ray_Hex, out hit_Dragon, 1300, WorldScenarioEdit.DragonLayerMask))
					{ // dragonmap
						WorldScenarioEdit.MapBuildingHexCursor.HighLightDragon(hit_Dragon);
					}
				}

				if (!m_bWithDragon)
				{
					if (Physics.Raycast(ray_Hex, out hit_Position, 1300, WorldScenarioEdit.BuildingLayerMask))
					{ // buildingmap or deko
						hPosition = m_HexFieldScenarioEdit.getHex(hit_Position.point, hit_Position.collider.tag, hit_Position);
					}
				}

				if (hPosition == null)
				{
					if (Physics.Raycast(ray_Hex, out hit, 1000, WorldScenarioEdit.GroundLayerMask))
					{ // groundmap
						// v3PosOnHex is set only for ground hits; a building or deko hit leaves it
						// at Vector3.zero.
						Hex = m_HexFieldScenarioEdit.getHexForEditMap(hit.point, hit.collider.tag);
						v3PosOnHex = hit.point;
					}
				}
				else
				{
					Hex = hPosition;
				}

				// Arrows are looked for only when there is no hex or the hex is blocked.
				if (Hex == null || Hex.terrainType == Types.TerrainType.Blocked)
				{ // perhaps arrow

					if (Physics.Raycast(ray_Hex, out hit, 1000, WorldScenarioEdit.ReinforcementsArrowLayerMask))
					{ // ArrowLayer
						GameObject arrow = hit.collider.gameObject;
						if (arrow != null)
						{
							// The collider sits on a child object; the arrow component is on its
							// parent.
							ReinfArrow = arrow.transform.parent.GetComponent<ReinForcementArrow>();
							if (ReinfArrow != null)
							{ // es ist ein Pfeil da
								// A click on a reinforcement arrow goes straight to the panel; the
								// blocked-hex return further down keeps it from also reaching
								// SetContent.
								if (Input.GetMouseButtonDown(0))
								{
									WorldScenarioEdit.panelMainEditScenario.PanelReinforcements.MouseButtonClick(ReinfArrow);
								}
								if (ReinfArrow != OldReinfArrow)
								{
									if (OldReinfArrow != null)
									{
										OldReinfArrow.HighLight_Off();
									}

									ReinfArrow.HighLight_On();
									OldReinfArrow = ReinfArrow;
								}
							}
							else
							{
								if (OldReinfArrow != null)
								{
									OldReinfArrow.HighLight_Off();
									OldReinfArrow = null;
								}
								ExitArrow = arrow.transform.parent.GetComponent<ExitArrow>();
								if (ExitArrow != null)
								{ // es ist ein ExitPfeil da
									if (ExitArrow != OldExitArrow)
									{
										if (OldExitArrow != null)
										{
											OldExitArrow.HighLight_Off();
										}

										ExitArrow.HighLight_On();
										OldExitArrow = ExitArrow;
									}
								}
								else
								{ // kein ExitPfeil da
									if (OldExitArrow != null)
									{
										OldExitArrow.HighLight_Off();
									}
									OldExitArrow = null;
								}
							}
						}
					}
				} // E N D   of   Hex == null || Hex.terrainType == Types.TerrainType.Blocked
				else if (OldReinfArrow != null)
				{ // not blocked
					OldReinfArrow.HighLight_Off();
					OldReinfArrow = null;
				}
				else if (OldExitArrow != null)
				{
					OldExitArrow.HighLight_Off();
					OldExitArrow = null;
				}


				// A missing or blocked hex is handled like GUI: the edit display is hidden and the
				// rest of the frame is skipped.
				if (Hex == null || Hex.terrainType == Types.TerrainType.Blocked)
				{
					if (!bIsOverGUI)
					{
						WorldScenarioEdit.HideAllEdit();
						lastHex = null;
					}
					bIsOverGUI = true;
					return;
				}
				else
				{
					if (bIsOverGUI)
					{
						WorldScenarioEdit.ShowAllEdit();
					}
					bIsOverGUI = false;
				}


				// Left acts on button press, right on button release.
				if (Input.GetMouseButtonDown(0))
				{
					m_bLeftClick = true;
					m_bRightClick = false;
					if (Hex != null)
					{
						lastClickedHex = Hex;
					}
				}

				if (Input.GetMouseButtonUp(1))
				{
					m_bRightClick = true;
					m_bLeftClick = false;
					if (Hex != null)
					{
						lastClickedHex = Hex;
					}
				}




				// If both happen in one frame, right wins because its branch runs second and
				// clears the left flag. The return skips the hover update, so lastHex keeps its
				// old value.
				if (m_bLeftClick || m_bRightClick)
				{ // mouse click
					if (m_bRightClick)
					{
						WorldScenarioEdit.RemoveContent(Hex, v3PosOnHex);
					}
					else
					{ // left
						if (m_bLeftClick)
						{
							WorldScenarioEdit.SetContent(Hex, v3PosOnHex, WorldScenarioEdit.MapBuildingHexCursor.getHighlightedDirection());
						}
					}

					Hex = null;
					return;
				} // E N D   OF   Mouse click


				// The dragon cursor moves only when the hex changes; its highlighted direction
				// becomes nDirection for HooverHex.
				if (bWithDragon)
				{ // I am told to build Dragonmap
					if (Hex != lastHex)
					{
						WorldScenarioEdit.MapBuildingHexCursor.setNewHex(Hex);
					}
					nDirection = WorldScenarioEdit.MapBuildingHexCursor.getHighlightedDirection();
					nOldDirection = nDirection;
				}

				// Outside dragon mode nDirection keeps the last dragon-mode value, or its default.
				// The third argument tells HooverHex whether the hovered hex changed.
				WorldScenarioEdit.HooverHex(Hex, v3PosOnHex, Hex != lastHex, nDirection);
				lastHex = Hex;
			}
		}
	} // E N D    of   Update()




	/// <summary>
	/// Waits for the end of the frame so rendering is finished before ReadPixels, then saves the
	/// whole screen. Nothing is saved unless the save button is interactable.
	/// </summary>
	IEnumerator OriginalcaptureScreenshot()
	{
		yield return new WaitForEndOfFrame();

		if (WorldScenarioEdit.panelMainEditScenario.SaveButton.interactable)
		{
			string filepath = Functions.MakeStreamingAssetsPathToFile("Pictures", WorldScenarioEdit.ScenarioLoader.sScenarioName + ".png");
			Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);//MipMaps important for speed. Set to false
			image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			image.Apply();
			var bytes = image.EncodeToPNG();
			File.WriteAllBytes(filepath, bytes);
		}
	}


	IEnumerator captureScreenshot()
	{
		yield return new WaitForEndOfFrame();

		if (WorldScenarioEdit.panelMainEditScenario.SaveButton.interactable)
		{
			string filepath = Functions.MakeStreamingAssetsPathToFile("Pictures", WorldScenarioEdit.ScenarioLoader.sScenarioName + ".png");
			// Base crop size; with ImageMultiply 2 this becomes 638 by 356 pixels.
			int width = 319;
			int height = 178;

			ImageMultiply = 2;
			width = (int)(width * ImageMultiply);
			height = (int)(height * ImageMultiply);

			// Fixed pixel offset of the crop; Unity's ReadPixels measures from the bottom-left
			// corner, so the area is 681 to 1319 in x and 322 to 678 in y.
			int xPos = 681;
			int yPos = 322;


			Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);//MipMaps important for speed. Set to false
			image.ReadPixels(new Rect(xPos, yPos, width, height), 0, 0);
			image.Apply();
			var bytes = image.EncodeToPNG();
			Debug.Log("Saved " + WorldScenarioEdit.ScenarioLoader.sScenarioName + ".png");
			File.WriteAllBytes(filepath, bytes);

			// The photo overlay is hidden only when a file was written; if the save button is not
			// interactable it stays visible.
			TakePhotoImage.gameObject.SetActive(false);
		}
	}
}
