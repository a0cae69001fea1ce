using System;
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;
using System.Collections.Generic;
using System.IO;
using TMPro;
using System.Text;
public class PanelPlayGame : MonoBehaviour
{
	private class cScenarioDescription
	{
		public string sScenarioName = "";
		public string sLocation = "";
		public string sDescription = "";
		public string sAftermath = "";
		public string sAdvisorText = "";
		public bool bTutorial;
		public void Check()
		{
			if (sScenarioName.Trim() == "") { Debug.Log("Error sScenarioName " + sScenarioName); }
			if (sLocation.Trim() == "") { Debug.Log("Error sLocation " + sLocation); }
			if (sDescription.Trim() == "") { Debug.Log("Error sDescription " + sDescription); }
			if (sAftermath.Trim() == "") { Debug.Log("Error sAftermath " + sAftermath); }
			if (bTutorial)
			{
				if (sAdvisorText.Trim() == "") { Debug.Log("Error sAdvisorText " + sAdvisorText); }
			}
		}
	}

    private void RestorLastTab()
	{
		aButtonPlayScenarios[0].Select();
		if (PlayerPrefs.HasKey("PlayLast_Tab")) { m_nSelectedTab = PlayerPrefs.GetInt("PlayLast_Tab"); } else { m_nSelectedTab = 5; }
		switch (m_nSelectedTab)
		{
			case 0: Button_American_Click(); break;
			case 1: Button_German_Click(); Button_German_vs_Russian_Click(); break;
			case 2: Button_German_Click(); Button_German_vs_American_Click(); break;
			case 3: Button_Russian_Click(); break;
			case 4: Button_Campaign_Click(); break;
			case 5: Button_Tutorial_Infantry_Click(); break;
			case 6: Button_Tutorial_Tank_Click(); break;
		}
		m_nLastSelectedScenario = 0;
		if (PlayerPrefs.HasKey("Play_nLastSelected"))
		{
			m_nLastSelectedScenario = PlayerPrefs.GetInt("Play_nLastSelected");
			aButtonPlayScenarios[m_nLastSelectedScenario].Select();
		}
		else
		{
			int nCnt = 0;
			foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
			{
				if (theButtonPlayScenario.theScenario == "Bootcamp - Advancing") { m_nLastSelectedScenario = nCnt; break; }
				nCnt++;
			}
			aButtonPlayScenarios[m_nLastSelectedScenario].Select();
		}
	}
	private void SaveLastTab()
	{
		PlayerPrefs.SetInt("PlayLast_Tab", m_nSelectedTab);
		PlayerPrefs.SetInt("Play_nLastSelected", m_nLastSelectedScenario);
		PlayerPrefs.Save();
	}

	public ScenarioLoader ScenarioLoader;

	[Header("Big Picture")]
	public Image Big_Picture_Image;

	[Header("Preview")]
	public GetPicture GetPicture;
	public PreviewUnit PreviewVehicle;
	public PreviewUnit PreviewInfantry;
	public PreviewUnit PreviewSW;

	[Header("TMP Text Titel")]
	public TMP_Text TMP_Scenario_Name;
	public TMP_Text TMP_Scenario_Author;

	[Header("Description")]
	public TMP_Text TMP_Scenario_Date_Location;
	public TMP_Text TMP_Scenario_Description;
	public TMP_Text TMP_Scenario_Description_Page2;
	public Image ImageVictoryInDescription;

	[Header("Forces")]
	public TMP_Text TMP_Scenario_Forces_Description;
	public TMP_Text TMP_Scenario_Forces_Location;
	public TMP_Text TMP_Scenario_Forces_Author;
	public Image Forces_Picture_Image;

	public TMP_Text TMP_AI_Nation;
	public TMP_Text TMP_Player_Nation;
	public TMP_Text TMP_AI_Values;
	public TMP_Text TMP_Player_Values;

	public TMP_Text TMP_PictureHints;

	[Header("RectTransform")]
	public RectTransform Player_Panel_Vehicle;
	public RectTransform Player_Panel_Infantry;
	public RectTransform AI_Panel_Vehicle;
	public RectTransform AI_Panel_Infantry;

	[Header("GUI")]
	public Button Button_Play;
	public Button Button_UnlockAll;

	[Header("Panels")]
	public GameObject Panel_American_Scenarios;
	public GameObject Panel_German_Scenarios_vs_Russian;
	public GameObject Panel_German_Scenarios_vs_American;
	public GameObject Panel_Russian_Scenarios;
	public GameObject Panel_Campaign;

	public GameObject Panel_Infantry_Tutorial_Scenarios;
	public GameObject Panel_Tank_Tutorial_Scenarios;

	public GameObject Panel_German_vs;
	public GameObject Panel_Description;
	public GameObject Panel_Forces;
	public GameObject Panel_Picture;


	[Header("Sprites")]
	public Sprite TheLock_Sprite;
	public Sprite TheVictory_sprite;
	public Sprite MapSprite;
	public Sprite Normal_Sprite;
	public Sprite Highlight_Sprite;
	public Sprite Selected_Sprite;
	public Sprite American_Sprite;
	public Sprite German_Sprite;
	public Sprite Russian_Sprite;

	[Header("Campaigns")]
	public ButtonPlayScenario Campaign_1;
	public ButtonPlayScenario Campaign_2;
	public ButtonPlayScenario Campaign_3;
	public ButtonPlayScenario Campaign_4;
	public ButtonPlayScenario Campaign_5;

	[Header("Tab Nation Buttons")]
	public Sprite TabEnabled_Sprite;
	public Sprite TabDisabled_Sprite;

	public Image Tab_Americans;
	public Image Tab_Germans;
	public Image Tab_Germans_vs_Russian;
	public Image Tab_Germans_vs_American;
	public Image Tab_Russians;
	public Image Tab_Campaign;
	public Image Tab_Tutorial_Infantry;
	public Image Tab_Tutorial_Tank;

    private int m_nSelectedTab; //0 American, 1 German vs Russian, 2 German vs American, 3 Russian, 4 Campaign, 5 Tutorial Infantry, 6 Tutorial Tank
    private int m_nLastSelectedScenario;




    [Header("Tab Description Buttons")]
	public Sprite Tab_Inner_Enabled_Sprite;
    public Sprite Tab_Inner_Enabled_Sprite_V2;
    public Sprite Tab_Inner_Disabled_Sprite;
    public Sprite Tab_Inner_Disabled_Sprite_V2;

    public Image Tab_Description;
	public Image Tab_Picture;
	public Image Tab_Forces;

	public TMP_Text TMP_TabForces;

	public Image In_Text_image;
	public Image In_Picture_image;

    World world;
	ButtonPlayScenario m_ButtonPlayScenarioSelected;

	List<ButtonPlayScenario> aButtonPlayScenarios= new List<ButtonPlayScenario>();

    #region Nation Tab Buttons
    public void Button_American_Click()
	{
		m_nSelectedTab = 0;
		Tab_Americans.sprite = TabEnabled_Sprite;
		Tab_Germans.sprite = TabDisabled_Sprite;
		Tab_Russians.sprite = TabDisabled_Sprite;
		Tab_Campaign.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Infantry.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Tank.sprite = TabDisabled_Sprite;

		Panel_American_Scenarios.SetActive(true);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_German_Scenarios_vs_American.SetActive(false);
		Panel_Russian_Scenarios.SetActive(false);
		Panel_Campaign.SetActive(false);
		Panel_Infantry_Tutorial_Scenarios.SetActive(false);
		Panel_Tank_Tutorial_Scenarios.SetActive(false);
		Panel_German_vs.SetActive(false);
	}
    public void Button_German_Click()
	{
		Tab_Americans.sprite = TabDisabled_Sprite;
		Tab_Germans.sprite = TabEnabled_Sprite;
		Tab_Russians.sprite = TabDisabled_Sprite;
		Tab_Campaign.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Infantry.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Tank.sprite = TabDisabled_Sprite;

		Panel_American_Scenarios.SetActive(false);
		Panel_German_Scenarios_vs_Russian.SetActive(true);
		Panel_Russian_Scenarios.SetActive(false);
		Panel_Campaign.SetActive(false);
		Panel_Infantry_Tutorial_Scenarios.SetActive(false);
		Panel_Tank_Tutorial_Scenarios.SetActive(false);
		Panel_German_vs.SetActive(true);

		Button_German_vs_Russian_Click();
	}
	public void Button_German_vs_Russian_Click()
	{
		m_nSelectedTab = 1;
		Tab_Germans_vs_Russian.sprite = TabEnabled_Sprite;
		Tab_Germans_vs_American.sprite = TabDisabled_Sprite;

		Panel_German_Scenarios_vs_Russian.SetActive(true);
		Panel_German_Scenarios_vs_American.SetActive(false);
	}
	public void Button_German_vs_American_Click()
	{
		m_nSelectedTab = 2;
		Tab_Germans_vs_Russian.sprite = TabDisabled_Sprite;
		Tab_Germans_vs_American.sprite = TabEnabled_Sprite;

		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_German_Scenarios_vs_American.SetActive(true);
	}
	public void Button_Russian_Click()
	{
		m_nSelectedTab = 3;
		Tab_Americans.sprite = TabDisabled_Sprite;
		Tab_Germans.sprite = TabDisabled_Sprite;
		Tab_Russians.sprite = TabEnabled_Sprite;
		Tab_Campaign.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Infantry.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Tank.sprite = TabDisabled_Sprite;

		Panel_American_Scenarios.SetActive(false);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_Russian_Scenarios.SetActive(true);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_German_Scenarios_vs_American.SetActive(false);
		Panel_Campaign.SetActive(false);
		Panel_Infantry_Tutorial_Scenarios.SetActive(false);
		Panel_Tank_Tutorial_Scenarios.SetActive(false);
		Panel_German_vs.SetActive(false);
	}
    public void Button_Campaign_Click()
	{
		m_nSelectedTab = 4;
		Tab_Americans.sprite = TabDisabled_Sprite;
		Tab_Germans.sprite = TabDisabled_Sprite;
		Tab_Russians.sprite = TabDisabled_Sprite;
		Tab_Campaign.sprite = TabEnabled_Sprite;
		Tab_Tutorial_Infantry.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Tank.sprite = TabDisabled_Sprite;

		Panel_American_Scenarios.SetActive(false);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_Russian_Scenarios.SetActive(false);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_German_Scenarios_vs_American.SetActive(false);
		Panel_Campaign.SetActive(true);
		Panel_Infantry_Tutorial_Scenarios.SetActive(false);
		Panel_Tank_Tutorial_Scenarios.SetActive(false);
		Panel_German_vs.SetActive(false);
	}
    public void Button_Tutorial_Infantry_Click()
    {
		m_nSelectedTab = 5;
		Tab_Americans.sprite = TabDisabled_Sprite;
		Tab_Germans.sprite = TabDisabled_Sprite;
		Tab_Russians.sprite = TabDisabled_Sprite;
		Tab_Campaign.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Infantry.sprite = TabEnabled_Sprite;
		Tab_Tutorial_Tank.sprite = TabDisabled_Sprite;

		Panel_American_Scenarios.SetActive(false);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_Russian_Scenarios.SetActive(false);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_German_Scenarios_vs_American.SetActive(false);
		Panel_Campaign.SetActive(false);
		Panel_Infantry_Tutorial_Scenarios.SetActive(true);
		Panel_Tank_Tutorial_Scenarios.SetActive(false);
		Panel_German_vs.SetActive(false);
	}
	public void Button_Tutorial_Tank_Click()
    {
		m_nSelectedTab = 6;
		Tab_Americans.sprite = TabDisabled_Sprite;
		Tab_Germans.sprite = TabDisabled_Sprite;
		Tab_Russians.sprite = TabDisabled_Sprite;
		Tab_Campaign.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Infantry.sprite = TabDisabled_Sprite;
		Tab_Tutorial_Tank.sprite = TabEnabled_Sprite;
		Panel_American_Scenarios.SetActive(false);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_Russian_Scenarios.SetActive(false);
		Panel_German_Scenarios_vs_Russian.SetActive(false);
		Panel_German_Scenarios_vs_American.SetActive(false);
		Panel_Campaign.SetActive(false);
		Panel_Infantry_Tutorial_Scenarios.SetActive(false);
		Panel_Tank_Tutorial_Scenarios.SetActive(true);
		Panel_German_vs.SetActive(false);
	}
    #endregion

    #region Description Tab Buttons
    public void Button_Description_Click()
    {
        Tab_Picture.sprite = Tab_Inner_Disabled_Sprite;
		Tab_Forces.sprite = Tab_Inner_Disabled_Sprite;
		Tab_Description.sprite = Tab_Inner_Enabled_Sprite;

		TMP_TabForces.color = Color.white;
		Panel_Description.SetActive(true);
		Panel_Forces.SetActive(false);
		Panel_Picture.SetActive(false);
	}
	public void Button_Forces_Click()
	{
        Tab_Picture.sprite = Tab_Inner_Disabled_Sprite_V2;
		Tab_Forces.sprite = Tab_Inner_Enabled_Sprite_V2;
        Tab_Description.sprite = Tab_Inner_Disabled_Sprite_V2;
        TMP_TabForces.color = myFunctions.Functions.HexToColor("353535");
		Panel_Description.SetActive(false);
		Panel_Forces.SetActive(true);
		Panel_Picture.SetActive(false);
	}
	public void Button_Picture_Click()
	{
		Tab_Picture.sprite = Tab_Inner_Enabled_Sprite;
		Tab_Forces.sprite = Tab_Inner_Disabled_Sprite;
		Tab_Description.sprite = Tab_Inner_Disabled_Sprite;
        TMP_TabForces.color = Color.white;
		Panel_Description.SetActive(false);
		Panel_Forces.SetActive(false);
		Panel_Picture.SetActive(true);
	}
    #endregion

    public void Gather(World world)
    {
        if (world.Localization != null)
        {
            world.Localization.Gather(this.gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }
    public void Init(World _world)
	{
		world = _world;

		world.Localization.TranslateStandard(this.gameObject);

		int nCnt = 0;
		world.Localization.CheckAsianFont(TMP_PictureHints);
		world.Localization.CheckAsianFont(TMP_Scenario_Description);
		world.Localization.CheckAsianFont(TMP_Scenario_Date_Location);
		world.Localization.CheckAsianFont(TMP_Scenario_Description_Page2);

		world.Localization.CheckAsianFont(TMP_Scenario_Forces_Description);
		world.Localization.CheckAsianFont(TMP_Scenario_Forces_Location);

		bool b = false;
		if (!PlayerPrefs.HasKey("Victory__Scenarios")) { b = true; }

		Button_UnlockAll.gameObject.SetActive(true);

		if (!world.bIsMe) { Button_Play.interactable = false; }
		else { Button_Play.interactable = false; }
		TMP_Scenario_Name.text = "";
		m_ButtonPlayScenarioSelected = null;
		Button_Picture_Click();
		List<ButtonPlayScenario> aButtonPlayScenariosTemp = new List<ButtonPlayScenario>();
		//----------------------------Panel_American_Scenarios
		aButtonPlayScenarios.Clear();
		aButtonPlayScenariosTemp.AddRange(Panel_American_Scenarios.transform.GetComponentsInChildren<ButtonPlayScenario>(true));
		foreach (ButtonPlayScenario tempButtonPlayScenario in aButtonPlayScenariosTemp)
		{
			tempButtonPlayScenario.Init(world, this, Types.Nationality.American, Types.Nationality.German, nCnt);
			nCnt++;
		}
		aButtonPlayScenarios.AddRange(aButtonPlayScenariosTemp);
		//--------------------------Panel_German_Scenarios_vs_Russian
		aButtonPlayScenariosTemp.Clear();
		aButtonPlayScenariosTemp.AddRange(Panel_German_Scenarios_vs_Russian.transform.GetComponentsInChildren<ButtonPlayScenario>(true));
		nCnt = 0;
		foreach (ButtonPlayScenario tempButtonPlayScenario in aButtonPlayScenariosTemp)
		{
			{
				tempButtonPlayScenario.Init(world, this, Types.Nationality.German, Types.Nationality.Russian, nCnt);
				nCnt++;
			}
		}
		aButtonPlayScenarios.AddRange(aButtonPlayScenariosTemp);
		//--------------------------Panel_German_Scenarios_vs_American
		aButtonPlayScenariosTemp.Clear();
		aButtonPlayScenariosTemp.AddRange(Panel_German_Scenarios_vs_American.transform.GetComponentsInChildren<ButtonPlayScenario>(true));
		nCnt = 0;
		foreach (ButtonPlayScenario tempButtonPlayScenario in aButtonPlayScenariosTemp)
		{
			{
				tempButtonPlayScenario.Init(world, this, Types.Nationality.German, Types.Nationality.American, nCnt);
				nCnt++;
			}
		}
		aButtonPlayScenarios.AddRange(aButtonPlayScenariosTemp);
        //--------------------------Panel_Russian_Scenarios
        aButtonPlayScenariosTemp.Clear();
		aButtonPlayScenariosTemp.AddRange(Panel_Russian_Scenarios.transform.GetComponentsInChildren<ButtonPlayScenario>(true));
		nCnt = 0;
		foreach (ButtonPlayScenario tempButtonPlayScenario in aButtonPlayScenariosTemp)
		{
			{
				tempButtonPlayScenario.Init(world, this, Types.Nationality.Russian, Types.Nationality.German, nCnt);
				nCnt++;
			}
		}
		aButtonPlayScenarios.AddRange(aButtonPlayScenariosTemp);
		//--------------------------Panel_Campaign
		nCnt = 0;
		aButtonPlayScenariosTemp.Clear();
		aButtonPlayScenariosTemp.AddRange(Panel_Campaign.transform.GetComponentsInChildren<ButtonPlayScenario>(true));
		aButtonPlayScenarios.AddRange(aButtonPlayScenariosTemp);
		Campaign_1.Init(world, this, Types.Nationality.German, Types.Nationality.Russian, nCnt);
		nCnt++;
		Campaign_2.Init(world, this, Types.Nationality.German, Types.Nationality.Russian, nCnt);
		nCnt++;
		Campaign_3.Init(world, this, Types.Nationality.Russian, Types.Nationality.German, nCnt);
		nCnt++;
		Campaign_4.Init(world, this, Types.Nationality.American, Types.Nationality.German, nCnt);
		nCnt++;
		Campaign_5.Init(world, this, Types.Nationality.German, Types.Nationality.Russian, nCnt);
		nCnt++;
		//--------------------------Panel_Infantry_Tutorial_Scenarios
		nCnt = 0;
		aButtonPlayScenariosTemp.Clear();
		aButtonPlayScenariosTemp.AddRange(Panel_Infantry_Tutorial_Scenarios.transform.GetComponentsInChildren<ButtonPlayScenario>(true));
		foreach (ButtonPlayScenario tempButtonPlayScenario in aButtonPlayScenariosTemp)
		{
			tempButtonPlayScenario.Init(world, this, Types.Nationality.Undefined, Types.Nationality.Undefined, nCnt);
			nCnt++;
		}
		aButtonPlayScenarios.AddRange(aButtonPlayScenariosTemp);
		//--------------------------Panel_Tank_Tutorial_Scenarios
		nCnt = 0;
		aButtonPlayScenariosTemp.Clear();
		aButtonPlayScenariosTemp.AddRange(Panel_Tank_Tutorial_Scenarios.transform.GetComponentsInChildren<ButtonPlayScenario>(true));
		foreach (ButtonPlayScenario tempButtonPlayScenario in aButtonPlayScenariosTemp)
        {
			tempButtonPlayScenario.Init(world, this, Types.Nationality.Undefined, Types.Nationality.Undefined, nCnt);
            nCnt++;
        }
        aButtonPlayScenarios.AddRange(aButtonPlayScenariosTemp);

        //---------------------------------------Aufräumen
        //Sehr wichtige Funktion zum Freschalten
        unLockScenarios.init(aButtonPlayScenarios);

        //Tutorial
        foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
        {
			if ((theButtonPlayScenario.bNotIncluded == false) && (theButtonPlayScenario.theScenario != "") && theButtonPlayScenario.bIsTutorial)
			{
                theButtonPlayScenario.Unlock();
                theButtonPlayScenario.SetToIsTutorial();
			}
        }
        //Unlock Branch1
        foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
        {
			if ((theButtonPlayScenario.bNotIncluded == false) && (theButtonPlayScenario.theScenario != "") && !theButtonPlayScenario.bIsTutorial && (theButtonPlayScenario.ScenarioBranch== Types.ScenarioBranch.Branche_1) && theButtonPlayScenario.bIsLocked)
			{
				theButtonPlayScenario.Unlock();
			}
        }
        //Unlock Branch2
        foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
        {
            if ((theButtonPlayScenario.bNotIncluded == false) && (theButtonPlayScenario.theScenario != "") && !theButtonPlayScenario.bIsTutorial && (theButtonPlayScenario.ScenarioBranch == Types.ScenarioBranch.Branche_2) && theButtonPlayScenario.bIsLocked)
            {
                int nUnlockCnt = 0;
				foreach (ButtonPlayScenario theButtonPlayScenario2 in aButtonPlayScenarios)
                {
					if ((theButtonPlayScenario2.bNotIncluded == false) && (theButtonPlayScenario2.theScenario != "") && !theButtonPlayScenario2.bIsTutorial && (theButtonPlayScenario2.nationality == theButtonPlayScenario.nationality) && (theButtonPlayScenario2.vs_nationality == theButtonPlayScenario.vs_nationality) && (theButtonPlayScenario2.scenarioUnlockType == Types.ScenarioUnlockType.UnlockedAndWon))
					{
						nUnlockCnt++;
					}
				}
                if(nUnlockCnt >= 2)
                {
                    theButtonPlayScenario.Unlock();
                }
			}
        }
        //Unlock Branch3
        foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
        {
            if ((theButtonPlayScenario.bNotIncluded == false) && (theButtonPlayScenario.theScenario != "") && !theButtonPlayScenario.bIsTutorial && (theButtonPlayScenario.ScenarioBranch == Types.ScenarioBranch.Branche_3)&& theButtonPlayScenario.bIsLocked)
            {
                int nUnlockCnt = 0;
                foreach (ButtonPlayScenario theButtonPlayScenario2 in aButtonPlayScenarios)
                {
                    if ((theButtonPlayScenario2.bNotIncluded == false) && (theButtonPlayScenario2.theScenario != "") && (theButtonPlayScenario2.ScenarioBranch == Types.ScenarioBranch.Branche_2) && !theButtonPlayScenario2.bIsTutorial && (theButtonPlayScenario2.nationality == theButtonPlayScenario.nationality) && (theButtonPlayScenario2.vs_nationality == theButtonPlayScenario.vs_nationality) && (theButtonPlayScenario2.scenarioUnlockType == Types.ScenarioUnlockType.UnlockedAndWon))
                    {
                        nUnlockCnt++;
                    }
                }
                if (nUnlockCnt >= 2)
                {
                    theButtonPlayScenario.Unlock();
                }
            }
        }
        //Unlock Branch4
        foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
        {
            if ((theButtonPlayScenario.bNotIncluded == false) && (theButtonPlayScenario.theScenario != "") && !theButtonPlayScenario.bIsTutorial && (theButtonPlayScenario.ScenarioBranch == Types.ScenarioBranch.Branche_4) && theButtonPlayScenario.bIsLocked)
            {
                int nUnlockCnt = 0;
                foreach (ButtonPlayScenario theButtonPlayScenario2 in aButtonPlayScenarios)
                {
                    if ((theButtonPlayScenario2.bNotIncluded == false) && (theButtonPlayScenario2.theScenario != "") && !theButtonPlayScenario2.bIsTutorial && (theButtonPlayScenario2.nationality == theButtonPlayScenario.nationality) && (theButtonPlayScenario2.vs_nationality == theButtonPlayScenario.vs_nationality) && (theButtonPlayScenario2.scenarioUnlockType == Types.ScenarioUnlockType.UnlockedAndWon))
                    {
                        nUnlockCnt++;
                    }
                }
                if (nUnlockCnt >= 8)
                {
                    theButtonPlayScenario.Unlock();
                }
            }
        }

        RestorLastTab();
		Campaign_5.Unlock();

		if (world.bIsDeveloper)
		{
			string sCode = "Scenarios in Play Preview" + Environment.NewLine;
			nCnt = 0;
			int nFound = 0;
			foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
			{
				if (ButtonPlayScenario.bNotIncluded == false)
				{
					sCode = sCode + ButtonPlayScenario.name + " " + ButtonPlayScenario.theScenario + Environment.NewLine;
					nFound++;
				}
				else
				{
					sCode = sCode + ButtonPlayScenario.name + " " + Environment.NewLine;
				}
				nCnt++;
			}
        }
		if (world.bIsMe && world.bIsSteamPlayTest)
		{
			sDebugTexts();
        }
    }

	#region " Unlock Handling "
	UnLockScenarios unLockScenarios= new UnLockScenarios();
	#endregion

	#region Mache alle laden
	void GetCode()
	{
		string sFolder = @"C:\Unity\_SecondFront\Assets\Scripts\";
		SearchOption mySearchOption = SearchOption.AllDirectories;
		string[] files = Directory.GetFiles(sFolder, "*.cs", mySearchOption);
		StreamReader objReader = null;
		string sCodes = "";
		int nAll = 0;
		foreach (string sFileName in files)
		{
			if (File.Exists(sFileName))
			{
				if(sFileName.Contains("NavMeshComponents")==false && sFileName.Contains("Steamworks.NET") == false)
				{
					bool bHeadline = false;
					int nLines = 0;
					objReader = new StreamReader(sFileName, true);
					string theLine = "";
					while ((theLine = objReader.ReadLine()) != null)
					{
						string newTheLine = theLine.Trim();
						if (newTheLine.Length > 0)
						{
							if (newTheLine.Length > 1)
							{
								if (newTheLine.Substring(0, 2) != @"\")
								{
									nLines++;
								}
								else //Command started? so remember this line as a headline
								{
									if (bHeadline == false)
									{
										bHeadline = true;
										MonoBehaviour.print(newTheLine);
									}
								}
							}
							else if (newTheLine.Length == 1)
							{
								nLines++; //Count the lines with exact one character
							}
						}
					}
					sCodes = sCodes + sFileName + " " + nLines + Environment.NewLine;
					objReader.Close();
					nAll = nAll + nLines;
				}
			}
		}
		MonoBehaviour.print("All lines " + nAll);
		StreamWriter objWriter2;
		objWriter2 = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\All code files.txt", false, Encoding.UTF8);
		objWriter2.Write(sCodes); objWriter2.Close();
	}

	void Make_one_Vehicle_File()
	{
		//Einlesen
		string sCodes = "";
		string sFolder = myFunctions.Functions.getStreamingAssetsPath() + @"\Text\";
		int nCntFile = 0;
		string sFile = myFunctions.Functions.getStreamingAssetsPath() + @"\All Vehicle Notes text.txt";

        StreamWriter objWriter = new StreamWriter(sFile, true, Encoding.UTF8);
        objWriter.WriteLine("");
        objWriter.Close();

        SearchOption mySearchOption = SearchOption.TopDirectoryOnly;
		string[] aFiles = Directory.GetFiles(sFolder, "*.txt", mySearchOption);
		MonoBehaviour.print("Count " + aFiles.Length);
		foreach (string sFileName in aFiles)
		{
			if (File.Exists(sFileName))
			{
				string sVehcileName = sFileName.Replace(sFolder, "").Replace(".txt", "");
				string theTxt = "";
				StreamReader objReader = null;
            
                objReader = new StreamReader(sFileName);
				theTxt = objReader.ReadToEnd();
				objReader.Close();
				theTxt = theTxt.Replace("�", "");
				theTxt = theTxt.Trim();
				if (theTxt == "") { Debug.Log("sFileName emty"); }
				sCodes = sVehcileName + Environment.NewLine + theTxt + Environment.NewLine;
                //Schreiben append

                // To write a text to a file by appending the content to existing text on different occasions
                File.AppendAllText(sFile, sCodes, System.Text.Encoding.UTF8);

				nCntFile++;
			}
			else { MonoBehaviour.print("File Not Exists: " + sFileName); return; }
		}
		MonoBehaviour.print("Created " + nCntFile + " " + sFile);
	}

	void MakeTranslation_Vehicle_Files()
	{
		string sLo = "";
		string sFolder = "";
		string sTStandard = myFunctions.Functions.getStreamingAssetsPath() + @"\Text\";

		foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
		{
			if ((theButtonPlayScenario.bNotIncluded == false) && theButtonPlayScenario.bIsTutorial == false)
			{
				sLo = sLo + theButtonPlayScenario.name + " " + theButtonPlayScenario.theScenario + Environment.NewLine;
				for (Types.Language theLang = Types.Language.German; theLang <= Types.Language.Russian; theLang = theLang + 1)
				{
					sFolder = sTStandard + theLang.ToString() + @"\"; //Translation folder
					if (Directory.Exists(sFolder) == false)
					{
						Directory.CreateDirectory(sFolder);
					}
				}
			}
		}
		string[] fileEntries = Directory.GetFiles(sTStandard, "*.txt");
		int nCntFile = 0;
		string sTXT = "";
		foreach (string sFileName in fileEntries)
		{
			if (File.Exists(sFileName))
			{
				string sShortName = sFileName.Replace(sTStandard, "");
				string sTag = "'" + sShortName.Replace(".txt", "") + "'";
				string theTxt = "";
				StreamReader objReader = null;
				objReader = new StreamReader(sFileName);
				theTxt = objReader.ReadToEnd();
				theTxt = theTxt.Replace("�", "");
				objReader.Close();

				for (Types.Language theLang = Types.Language.German; theLang <= Types.Language.Russian; theLang = theLang + 1)
				{
					sFolder = sTStandard + theLang.ToString() + @"\";//Translation folder
					StreamWriter objWriter = new StreamWriter(sFolder + myFunctions.Functions.sGetLanguagePrefix(theLang) + " " + sShortName, false, Encoding.UTF8);
					sTXT = "#DO NOT EDIT THIS LINE (" + theLang.ToString() + ") " + sTag + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine + "#DO NOT EDIT THIS LINE Original English for " + sTag + " :" + Environment.NewLine + theTxt;
					objWriter.Write(sTXT);
					objWriter.Close();
					nCntFile++;
				}
			}
			else { MonoBehaviour.print("File Not Exists: " + sFileName); return; }
		}
		MonoBehaviour.print("Created " + nCntFile + " Files");
	}
	void MakeModifiedVehicleNotes()
	{
        //Lade die ALsen neu mit führender BOM (Byte Order Mark) bitte mit Visual Code UTF-8-BOM encodieren
        string sFile = myFunctions.Functions.getStreamingAssetsPath() + @"\All Vehicle Notes-modified.txt";
		string theTxt = new StreamReader(sFile).ReadToEnd();
		sFile = myFunctions.Functions.getStreamingAssetsPath() + @"\Text";
		string sNames = "";

		//Einlesen
		SearchOption mySearchOption = SearchOption.TopDirectoryOnly;
		string[] fileEntries = Directory.GetFiles(sFile, "*.txt", mySearchOption);
		MonoBehaviour.print(" all txt files " + fileEntries.Length);
		List<string> aLogFiles = new List<string>();

		for (int n = 0; n < fileEntries.Length; n++)
		{
			string s = fileEntries[n];
			s = s.Replace(sFile + @"\", "");
			aLogFiles.Add(s);
			sNames = sNames + s + Environment.NewLine;
		}
		sNames = "";
		List<string> aModifiedFiles = new List<string>();

		string[] aLines = theTxt.Split("#DO NOT EDIT THIS LINE", StringSplitOptions.None);
		int nCnt = 0;
		for (int n = 1; n < aLines.Length; n = n + 2)
        {
			string sLine = aLines[n];
			//(German) 'BAR'
			sLine = sLine.Split(")", StringSplitOptions.None)[1].Trim();
			nCnt++; sNames = sNames + nCnt + " '" + sLine + "'" + Environment.NewLine;
			aModifiedFiles.Add(sLine + ".txt");
			string s5 = " Original English for " + sLine+" :";
			string s4 = aLines[n + 1].Replace(s5,"").Trim();
		}
		foreach (String s in aLogFiles)
		{
			if(aModifiedFiles.Contains(s)==false)
			{
				MonoBehaviour.print(s + " not found");
			}
		}
    }

	void ReadModifiedDescriptions()
	{
        //Lade die ALsene neu mit führender BOM (Byte Order Mark) bitte mit Visual Code UTF-8-BOM encodieren
        string sFile = myFunctions.Functions.getStreamingAssetsPath() + @"\All_Description_And_Aftermath-modified.txt";
		string theTxt = new StreamReader(sFile).ReadToEnd();
	
		string[] aLines = theTxt.Split("#DO NOT EDIT THIS LINE", StringSplitOptions.None);
		Debug.Log($"Length: {aLines.Length}");
		string sCodes = "";
		string sSingle = "";
		string sLocation = "";
		string sDescription = "";
        string sAftermath = "";
		string sAdvisorText = "";
        string sOriginalLanguage = "";
		int nCnt = 1; //Skip First
		bool bTutorial = false;
        while (nCnt < aLines.Length)
        {
			sSingle = "";
			bTutorial = false;
			sOriginalLanguage = "";
			sLocation = "";
            sDescription = "";
			sAftermath = "";
			sAdvisorText = "";

            string sScenario = aLines[nCnt];
			if (sScenario.Contains(" Scenario:"))
            {
                string[] bReturns = sScenario.Split(" Scenario:", StringSplitOptions.None);
                if (bReturns.Length>0)
                {
					sSingle = bReturns[1].Trim();
					sSingle=sSingle.Trim();
                    bTutorial= sSingle.Contains("Tutorial");

                    if (bTutorial)
                    {
                        sOriginalLanguage = aLines[nCnt + 5];
                    }
                    else
                    {
                        sOriginalLanguage = aLines[nCnt + 4];
                    }

                    string[] bReturns2 = sOriginalLanguage.Split("Original English:", StringSplitOptions.None);
					if (bReturns2.Length>0)
					{
						string[] bReturns3 = bReturns2[1].Split("Description:", StringSplitOptions.None);
						if (bReturns3.Length>0)
						{
                            sLocation = bReturns3[0].Trim();
                            sLocation = sLocation.Replace("Location:", "");
                            sLocation = sLocation.Trim();
                            sCodes = sCodes + sSingle + " - Location:" + sLocation + Environment.NewLine;
                            if(!bTutorial)
							{
                                bReturns = bReturns3[1].Split(" Aftermath:", StringSplitOptions.None);
                                if (bReturns.Length > 0)
                                {
									sDescription = bReturns[0].Trim();
                                    sDescription=sDescription.Replace(" Description:", "");
                                    sAftermath = bReturns[1].Trim();
                                    sAftermath = sAftermath.Trim();
                                    sCodes = sCodes + "- Description: " + sDescription + Environment.NewLine;
                                    sCodes = sCodes + "- Aftermath: " + sAftermath + Environment.NewLine;
                                }
                            }else//Tutorial
							{
                                bReturns = bReturns3[1].Split(" Aftermath:", StringSplitOptions.None);
                                if (bReturns.Length > 0)
                                {
                                    sDescription = bReturns[0].Trim();
                                    sDescription = sDescription.Replace(" Description:", "");
                                    sAftermath = bReturns[1].Trim();
                                    sAftermath = sAftermath.Trim();
									string[] bReturns4 = sAftermath.Split(" AdvisorText:", StringSplitOptions.None);
									if(bReturns4.Length > 0)
									{
										sAftermath = bReturns4[0];
										sAftermath=sAftermath.Trim();
										sAdvisorText = bReturns4[1];
										sAdvisorText = sAdvisorText.Trim();

                                        sCodes = sCodes + "- Description: " + sDescription + Environment.NewLine;
                                        sCodes = sCodes + "- Aftermath: " + sAftermath + Environment.NewLine;
                                        sCodes = sCodes + "- AdvisorText: " + sAdvisorText + Environment.NewLine;
										sCodes = sCodes + Environment.NewLine;
                                    }
                                }
                            }
                            cScenarioDescription cScenarioDescription = new cScenarioDescription();
                            cScenarioDescription.sScenarioName = sSingle;
                            cScenarioDescription.sLocation = sLocation;
                            cScenarioDescription.sDescription = sDescription;
                            cScenarioDescription.sAftermath = sAftermath;
                            cScenarioDescription.sAdvisorText = sAdvisorText;
                            cScenarioDescription.bTutorial = bTutorial;
                            aScenarioDescriptions.Add(sSingle, cScenarioDescription);
							cScenarioDescription.Check();
						}
                    }
                }
            }else
			{
                Debug.LogWarning("Error in ReadModifiedDescriptions "+aLines[nCnt]);
                sCodes = sCodes +"Error " + aLines[nCnt] + Environment.NewLine;
            }

            if (bTutorial)
            {
                nCnt = nCnt + 6;
            }else { nCnt = nCnt + 5; }

            
        }
        SaveModifiedDescriptions();
    }
	
	Dictionary<string, cScenarioDescription> aScenarioDescriptions= new Dictionary<string, cScenarioDescription>();
    public void SaveModifiedDescriptions()
    {
		CampaignLoader campaignLoader = world.CampaignLoader;
		string sCodes = "";
		string sFolder = myFunctions.Functions.getStreamingAssetsPath() + @"\Scenarios\Single\";
		string sFilename = "";
		foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
        {
			sFilename = "";
			if ((theButtonPlayScenario.bNotIncluded == false) && (theButtonPlayScenario.theScenario != ""))
			{
				cScenarioDescription cScenarioDescriptionToChange= null;
                if (!theButtonPlayScenario.bIsCampaign)
				{
                    sFilename = sFolder + theButtonPlayScenario.theScenario + ".scen";
                    if (File.Exists(sFilename))
                    {
						if (aScenarioDescriptions.TryGetValue(theButtonPlayScenario.theScenario,out cScenarioDescriptionToChange))
						{
							sCodes = sCodes + cScenarioDescriptionToChange.sScenarioName + Environment.NewLine;
							WriteToScenarioFile(cScenarioDescriptionToChange, sFilename);
                            TransferToResource(cScenarioDescriptionToChange, sFilename);
                        }else
						{
                            Debug.Log("No Entry " + theButtonPlayScenario.theScenario);
                        }
                    }else { Debug.Log("File Not Exists " + theButtonPlayScenario.theScenario); }
                }else//Campaign
				{
                    //Campaign of theButtonPlayScenario
					campaignLoader.sInstalledLocalFolder = "";//Not from Steam Folder
					campaignLoader.LoadCampaignFromFile(theButtonPlayScenario.theScenario);
                    foreach (Types.ScenarioDescription scenarioDescription in campaignLoader.aScenarios)
                    {
                        sFilename = sFolder + scenarioDescription.sScenarioName + ".scen";
                        if (File.Exists(sFilename))
                        {
                            if (aScenarioDescriptions.TryGetValue(scenarioDescription.sScenarioName, out cScenarioDescriptionToChange))
                            {
                                sCodes = sCodes + cScenarioDescriptionToChange.sScenarioName + Environment.NewLine;
                                WriteToScenarioFile(cScenarioDescriptionToChange, sFilename);
                                TransferToResource(cScenarioDescriptionToChange, sFilename);
                            }else
							{
                                Debug.Log("No Entry " + scenarioDescription.sScenarioName);
                            }
                        }else { Debug.Log("File Not Exists " + scenarioDescription.sScenarioName); }
                    }
                }
			}
        }
        Debug.Log(sCodes);
    }

    private void WriteToScenarioFile(cScenarioDescription desc, string sFilename)
    {
        if (!File.Exists(sFilename)) { Debug.Log(sFilename+" not exists  "); return; }
        List<string> aLines = new List<string>();
        StreamReader objReader = new StreamReader(sFilename);
		if (objReader != null)
		{
            string theLine = "";
            while ((theLine = objReader.ReadLine()) != null)
            {
                if ("" != theLine.Trim())
                {
                    aLines.Add(theLine);
                }
            }
            objReader.Close();
        }
        for (int n = 0; n < aLines.Count; n++) 
        {
			string[] aSegments = aLines[n].Split(';');
			string s; string sKeyWord= aSegments[0];
			switch(sKeyWord)
			{
				case "File":
                    aSegments[8] = desc.sLocation;
					s = "";
                    foreach(string sSegment in aSegments)
					{
						s = s + sSegment + ";";
					}
                    aLines[n] = s;
                    break;
                case "Description":
                    aSegments[1] = myFunctions.Functions.ReplaceTextEnds(desc.sDescription);
                    aSegments[2] = myFunctions.Functions.ReplaceTextEnds(desc.sAftermath);
                    s = "";
                    foreach (string sSegment in aSegments)
                    {
                        s = s + sSegment + ";";
                    }
                    aLines[n] = s;
                    break;
            }
        }
        StreamWriter objWriter = new StreamWriter(sFilename, false, Encoding.UTF8);
        if (objWriter != null)
        {
            foreach(string s in aLines)
			{
                objWriter.WriteLine(s);
            }
            objWriter.Close();
        }
    }
    private void TransferToResource(cScenarioDescription desc, string sFilename)
    {
		string sFilenameWithoutExtension = desc.sScenarioName.Replace(".scen", "") + ".txt";
        string sTargetName = Application.dataPath + @"\Resources\Scenarios\" + sFilenameWithoutExtension;


        bool bTargetExists = false;
        if (File.Exists(sTargetName))
        {
            MonoBehaviour.print("Resources Path: " + sTargetName);
            bTargetExists = true;
        }
        else
        {
            MonoBehaviour.print("Not Exists Asset Path: " + sTargetName);
        }

        string sSourceName = sFilename;
        if (bTargetExists)
        {
            try
            {
                byte[] data = File.ReadAllBytes(sSourceName);
                using (var target = new FileStream(sTargetName, FileMode.Create))
                {
                    target.Write(data, 0, data.Length);
                    target.Close();
                }
                MonoBehaviour.print("Copied to " + sTargetName);
            }
            catch
            {

            }
        }
    }
    #region "Description Creator"
    void MakeTranslation_Scenario_Files()
	{
		//Einlesen
		string sLo = "";
		string sFolder = "";
		string sTStandard = myFunctions.Functions.getStreamingAssetsPath() + @"\Text\";

		foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
		{
			if ((theButtonPlayScenario.bNotIncluded == false) && (theButtonPlayScenario.bIsTutorial == false))
			{
				sLo = sLo + theButtonPlayScenario.name + " " + theButtonPlayScenario.theScenario + Environment.NewLine;
				for (Types.Language theLang = Types.Language.German; theLang <= Types.Language.Russian; theLang = theLang + 1)
				{
					sFolder = sTStandard + theLang.ToString() + @"\"; //Translation folder
					if (Directory.Exists(sFolder) == false)
					{
						Directory.CreateDirectory(sFolder);
					}
				}
			}
		}
		sTStandard = myFunctions.Functions.getStreamingAssetsPath() + @"\TextEmpty\";
		//Schreiben
		foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
		{
			if ((theButtonPlayScenario.bNotIncluded == false) && (theButtonPlayScenario.bIsTutorial == false))
			{
				sLo = sLo + theButtonPlayScenario.name + " " + theButtonPlayScenario.theScenario + Environment.NewLine;
				for (Types.Language theLang = Types.Language.German; theLang <= Types.Language.Russian; theLang = theLang + 1)
				{
					sFolder = sTStandard + theLang.ToString() + @"\"; //Translation folder
					if (Directory.Exists(sFolder) == false)
					{
						Directory.CreateDirectory(sFolder);
					}
					string sTheScenario = theButtonPlayScenario.theScenario;
					if (sTheScenario != "" && !theButtonPlayScenario.bIsTutorial)
					{
						string sFilename = sFolder + myFunctions.Functions.sGetLanguagePrefix(theLang) + " " + sTheScenario + ".txt";
						string sDescription = "";
						string sAftermath = "";
						string sLocation = "";
						string sTag1 = "";
						string sTag2 = "";
						ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
						sLo = "#DO NOT EDIT THIS LINE" + " (" + theLang.ToString() + ") Scenario: " + sTheScenario + Environment.NewLine;
						sLo = sLo + "#DO NOT EDIT THIS LINE" + " Location:" + Environment.NewLine + Environment.NewLine;
						sLo = sLo + "#DO NOT EDIT THIS LINE" + " Description:" + Environment.NewLine + Environment.NewLine;
						sLo = sLo + "#DO NOT EDIT THIS LINE" + " Aftermath:" + Environment.NewLine + Environment.NewLine + Environment.NewLine;
						sLo = sLo + "#DO NOT EDIT THIS LINE" + " Original English:" + Environment.NewLine;
						sLo = sLo + " Location:" + Environment.NewLine + sLocation + Environment.NewLine;
						sLo = sLo + " Description:" + Environment.NewLine + sDescription + Environment.NewLine + " Aftermath:" + Environment.NewLine + sAftermath + Environment.NewLine + Environment.NewLine;
						StreamWriter objWriter = new StreamWriter(sFilename, false, Encoding.UTF8);
						objWriter.Write(sLo);
						objWriter.Close();
					}
				}
			}
		}
	}


	private void MakeAllAftermathAndDescriptionFile()
	{
		//Sammle alle
		string sCodes = "";
		int nSingles = 0;
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && !ButtonPlayScenario.bIsCampaign)
				{
					nSingles++;
					string sDescription = "";
					string sAftermath = "";
					string sLocation = "";
					string sTag1 = "";
					string sTag2 = "";
					ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
					sCodes = sCodes + Environment.NewLine + sLocation + Environment.NewLine + sDescription + Environment.NewLine + sAftermath + Environment.NewLine + Environment.NewLine;
				}
			}
		}
		int nCampaign = 0;
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial && ButtonPlayScenario.bIsCampaign)
				{
					//Lade ein Campaign -> das kommt in die Battle aber der Loader lädt noch einmal nach
					world.CampaignLoader.LoadCampaignFromFile(sTheScenario);
					foreach (Types.ScenarioDescription theScenario in world.CampaignLoader.aScenarios)
					{
						nCampaign++;
						string sDescription = "";
						string sAftermath = "";
						string sLocation = "";
						string sTag1 = "";
						string sTag2 = "";
						ScenarioLoader.ReadScenarioFileTexts(theScenario.sScenarioName, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
						sCodes = sCodes + Environment.NewLine + sLocation + Environment.NewLine + sDescription + Environment.NewLine + sAftermath + Environment.NewLine + Environment.NewLine;
					}
				}
			}
		}

		StreamWriter objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\UNformated Description And Aftermath.txt", false, Encoding.UTF8);
		objWriter.Write(sCodes);
		objWriter.Close();
		MonoBehaviour.print(nSingles + " " + nCampaign);
	}
	public void MakeAdvisorText()
	{
		//Sammle alle
		string sCodes = "";
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && ButtonPlayScenario.bIsTutorial && !ButtonPlayScenario.bIsCampaign)
				{
					string sDescription = "";
					string sAftermath = "";
					string sLocation = "";
					string sTag1 = "";
					string sTag2 = "";
					string sAdvisorText = "";
					ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
					ScenarioLoader.ReadAdvisorFileTexts(sTheScenario, ref sAdvisorText);
					sCodes = sCodes + Environment.NewLine + sAdvisorText + Environment.NewLine;
				}
			}
		}
		StreamWriter objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\unformated All Bootcamp Description Aftermath and Advisor English.txt", false, Encoding.UTF8);
		objWriter.Write(sCodes);
		objWriter.Close();
	}
	
	private void MakeAllAuthorsFile()
	{
		//Sammle alle
		string sCodes = "";
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial && !ButtonPlayScenario.bIsCampaign)
				{
					string sDescription = "";
					string sAftermath = "";
					string sLocation = "";
					string sTag1 = "";
					string sAuthor = "";
					ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sAuthor);
					sCodes = sCodes + " Scenario: " + sTheScenario + " "+ sAuthor + Environment.NewLine;
				}
			}
		}
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && ButtonPlayScenario.bIsTutorial && !ButtonPlayScenario.bIsCampaign)
				{
					string sDescription = "";
					string sAftermath = "";
					string sLocation = "";
					string sTag1 = "";
					string sAuthor = "";
					ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sAuthor);
					sCodes = sCodes + " Scenario: " + sTheScenario + " " + sAuthor + Environment.NewLine;
				}
			}
		}
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial && ButtonPlayScenario.bIsCampaign)
				{
					//Lade ein Campaign -> das kommt in die Battle aber der Loader lädt noch einmal nach
					world.CampaignLoader.LoadCampaignFromFile(sTheScenario);
					foreach (Types.ScenarioDescription theScenario in world.CampaignLoader.aScenarios)
					{
						string sDescription = "";
						string sAftermath = "";
						string sLocation = "";
						string sTag1 = "";
						string sAuthor = "";
						ScenarioLoader.ReadScenarioFileTexts(theScenario.sScenarioName, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sAuthor);
						sCodes = sCodes + " Scenario: " + theScenario.sScenarioName + " " + sAuthor + Environment.NewLine;
					}
				}
			}
		}
		StreamWriter objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\All Authors.txt", false, Encoding.UTF8);
		objWriter.Write(sCodes);
		objWriter.Close();
	}


	private void MakeAllScenariosAndMapsFile()
	{
		//Sammle alle
		string sCodes = "";
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial && !ButtonPlayScenario.bIsCampaign)
				{
					string sDescription = "";
					string sAftermath = "";
					string sLocation = "";
					string sTag1 = "";
					string sTag2 = "";
					ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
					sCodes = sCodes + "\"" + sTheScenario + "\"," + Environment.NewLine;
				}
			}
		}
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && ButtonPlayScenario.bIsTutorial && !ButtonPlayScenario.bIsCampaign)
				{
					string sDescription = "";
					string sAftermath = "";
					string sLocation = "";
					string sTag1 = "";
					string sTag2 = "";
					ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
					sCodes = sCodes + "\"" + sTheScenario + "\"," + Environment.NewLine;
				}
			}
		}
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false)
			{
				string sTheScenario = ButtonPlayScenario.theScenario;
				if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial && ButtonPlayScenario.bIsCampaign)
				{
					//Lade ein Campaign -> das kommt in die Battle aber der Loader lädt noch einmal nach
					world.CampaignLoader.LoadCampaignFromFile(sTheScenario);
					foreach (Types.ScenarioDescription theScenario in world.CampaignLoader.aScenarios)
					{
						string sTheScenario2= theScenario.sScenarioName;
						string sDescription = "";
						string sAftermath = "";
						string sLocation = "";
						string sTag1 = "";
						string sTag2 = "";
						ScenarioLoader.ReadScenarioFileTexts(sTheScenario2, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
						sCodes = sCodes + "\"" + sTheScenario2 + "\"," + Environment.NewLine;
					}
				}
			}
		}


		StreamWriter objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\All Scenarios and Maps.txt", false, Encoding.UTF8);
		objWriter.Write(sCodes);
		objWriter.Close();
	}
	private void sDebugTexts()
	{
		//Sammle alle mit enem Eintrag
		string sCodes = "";
		int nButtonSize = 0;
		int nFilled = 0;
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			if (ButtonPlayScenario.bNotIncluded == false && !ButtonPlayScenario.bIsTutorial)
			{
				sCodes = sCodes + ButtonPlayScenario.name + " " + ButtonPlayScenario.theScenario + Environment.NewLine;
				nFilled++;
			}
			if (!ButtonPlayScenario.bIsTutorial)
            {
				nButtonSize++;

			}
		}
		string sSlots = "Scenario-Slots: " + nButtonSize + " filled: " + nFilled + " not filled: " + (nButtonSize - nFilled);
		sCodes = sSlots + Environment.NewLine + Environment.NewLine + sCodes + Environment.NewLine + Environment.NewLine;
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			string sDescription = "";
			string sAftermath = "";
			string sLocation = "";
			string sTag1 = "";
			string sTag2 = "";
			string sTheScenario = ButtonPlayScenario.theScenario;
			if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial)
			{
				ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
				sCodes = sCodes + "Scenario: " + sTheScenario + Environment.NewLine + " Location:" + Environment.NewLine + sLocation + Environment.NewLine + " Description:" + Environment.NewLine + sDescription + Environment.NewLine + " Aftermath:" + Environment.NewLine + sAftermath + Environment.NewLine + Environment.NewLine;
			}
		}
		StreamWriter objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\Scenario Description And Aftermath.txt", false, Encoding.UTF8);
		objWriter.Write(sCodes);
		objWriter.Close();

		sCodes = "";
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			string sDescription = "";
			string sAftermath = "";
			string sLocation = "";
			string sTag1 = "";
			string sTag2 = "";
			string sTheScenario = ButtonPlayScenario.theScenario;
			if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial)
			{
				ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
				if (sDescription.Trim() == "" || sAftermath.Trim() == "")
				{
					sCodes = sCodes + "Scenario: " + sTheScenario + Environment.NewLine + " Location:" + Environment.NewLine + sLocation + Environment.NewLine + " Description:" + Environment.NewLine + sDescription + Environment.NewLine + " Aftermath:" + Environment.NewLine + sAftermath + Environment.NewLine + Environment.NewLine;
				}
			}
		}
		objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\Scenarios without Description And Aftermath.txt", false, Encoding.UTF8);
		objWriter.Write(sCodes);
		objWriter.Close();

		sCodes = "";
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			string sDescription = "";
			string sAftermath = "";
			string sLocation = "";
			string sTag1 = "";
			string sTag2 = "";
			string sTheScenario = ButtonPlayScenario.theScenario;
			if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial)
			{
				ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
				if (sLocation.Trim() == "")
				{
					sCodes = sCodes + "Scenario: " + sTheScenario + Environment.NewLine + " Location:" + Environment.NewLine + sLocation + Environment.NewLine + " Description:" + Environment.NewLine + sDescription + Environment.NewLine + " Aftermath:" + Environment.NewLine + sAftermath + Environment.NewLine + Environment.NewLine;
				}
			}
		}
		if (sCodes.Trim() != "")
		{
			objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\Scenarios without Loacation.txt", false, Encoding.UTF8);
			objWriter.Write(sCodes);
			objWriter.Close();
		}
		sCodes = "";
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			string sDescription = "";
			string sAftermath = "";
			string sLocation = "";
			string sTag1 = "";
			string sTag2 = "";
			string sTheScenario = ButtonPlayScenario.theScenario;
			if (sTheScenario != "" && ButtonPlayScenario.bIsTutorial)
			{
				ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sTag2);
				sCodes = sCodes + "Scenario: " + sTheScenario + Environment.NewLine + " Location:" + Environment.NewLine + sLocation + Environment.NewLine + " Description:" + Environment.NewLine + sDescription + Environment.NewLine + " Aftermath:" + Environment.NewLine + sAftermath + Environment.NewLine + Environment.NewLine;
			}
		}
		objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\Tutorial Description And Aftermath.txt", false, Encoding.UTF8);
		objWriter.Write(sCodes);
		objWriter.Close();

		sCodes = "";
		foreach (ButtonPlayScenario ButtonPlayScenario in aButtonPlayScenarios)
		{
			string sDescription = "";
			string sAftermath = "";
			string sLocation = "";
			string sTag1 = "";
			string sAuthor = "";
			string sTheScenario = ButtonPlayScenario.theScenario;
			if (sTheScenario != "" && !ButtonPlayScenario.bIsTutorial)
			{
				ScenarioLoader.ReadScenarioFileTexts(sTheScenario, ref sTag1, ref sDescription, ref sAftermath, ref sLocation, ref sAuthor);
				if (sAuthor == "")
				{
					sCodes = sCodes + "Scenario: " + sTheScenario + Environment.NewLine + Environment.NewLine;
				}
			}
		}
		objWriter = new StreamWriter(myFunctions.Functions.getStreamingAssetsPath() + @"\Scenarios without Author.txt", false, Encoding.UTF8);
		objWriter.Write(sCodes);
		objWriter.Close();
	}
	#endregion

	#endregion

	public void  Select(ButtonPlayScenario _buttonPlayScenario)
    {
		if (m_ButtonPlayScenarioSelected == _buttonPlayScenario) { return; }
        if (m_ButtonPlayScenarioSelected != null) { m_ButtonPlayScenarioSelected.UnSelect(); }
        m_ButtonPlayScenarioSelected = _buttonPlayScenario;
		In_Text_image.sprite = m_ButtonPlayScenarioSelected.Map_sprite;
		Big_Picture_Image.sprite = m_ButtonPlayScenarioSelected.Big_Picture_Sprite;
		int nCnt = 0;
		foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios)
        {
			if(theButtonPlayScenario == _buttonPlayScenario)
            {
				m_nLastSelectedScenario = nCnt;
				break;
            }
			nCnt++;
		}
        Button_Play.interactable = m_ButtonPlayScenarioSelected.theScenario != "";

		string sLoadFile = "";
		if (m_ButtonPlayScenarioSelected.bIsCampaign == true)
		{
			world.CampaignLoader.LoadCampaignFromFile(m_ButtonPlayScenarioSelected.theScenario);
			sLoadFile = world.CampaignLoader.sGetFirstScenarioName();
		}else
		{ 
			sLoadFile = m_ButtonPlayScenarioSelected.theScenario;
		}
		bool bUseTranslation = true;
		ScenarioLoader.LoadScenarioFromFile(sLoadFile, null, false, null, false, bUseTranslation, Types.ScenarioTypeToLoad.SingleScenario,true,null);

		TMP_Scenario_Name.text = m_ButtonPlayScenarioSelected.theScenario;
		string sLocation = ScenarioLoader.sLocation;
		string sTranslatedDescription = "";
		string sTranslatedAftermath = "";
		string sTranslatedLocation = "";
		ScenarioLoader.TranslateScenarioFileTexts(world.Localization,ScenarioLoader.sScenarioName, ref sTranslatedDescription, ref sTranslatedAftermath, ref sTranslatedLocation);

		if (_buttonPlayScenario.bIsVictory)
		{
			ImageVictoryInDescription.enabled = true;
			TMP_Scenario_Description.text = sTranslatedDescription + Environment.NewLine + Environment.NewLine + "<color=black><b>" + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Aftermath") + ":</b></color>" + Environment.NewLine + sTranslatedAftermath;
		}else
		{
			ImageVictoryInDescription.enabled = false;
			if(world.bIsDeveloper)
			{ 
				TMP_Scenario_Description.text = sTranslatedDescription + Environment.NewLine + Environment.NewLine + "<color=black><b>" + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Aftermath") + ":</b></color>" + Environment.NewLine + sTranslatedAftermath;
			}
			else
			{ TMP_Scenario_Description.text = sTranslatedDescription  + Environment.NewLine + Environment.NewLine; }
		}

		TMP_Scenario_Forces_Description.text = sTranslatedDescription;
		TMP_Scenario_Forces_Location.text = sTranslatedLocation + _buttonPlayScenario.sGetStars();
		TMP_Scenario_Forces_Author.text = ScenarioLoader.sGetAuthor();
		Forces_Picture_Image.sprite = m_ButtonPlayScenarioSelected.Big_Picture_Sprite;

		TMP_Scenario_Date_Location.text = sTranslatedLocation + ", " + ScenarioLoader.sGetDate() + _buttonPlayScenario.sGetStars();
		TMP_Scenario_Author.text = ScenarioLoader.sGetAuthor();


		TMP_Player_Nation.text = myFunctions.Functions.sGetNatinalitySymbol(ScenarioLoader.HumanPlayerNation) + " " + ScenarioLoader.HumanPlayerNation.ToString() + " (Player)";
		TMP_AI_Nation.text = myFunctions.Functions.sGetNatinalitySymbol(ScenarioLoader.CPU_PlayerNation) + " " + ScenarioLoader.CPU_PlayerNation.ToString();
		ScenarioLoader.SetPlayerValuesForInLoad(ref TMP_Player_Values, ref TMP_AI_Values);
		ScenarioLoader.CreatePreviewScenario(world, Player_Panel_Vehicle, Player_Panel_Infantry, AI_Panel_Vehicle, AI_Panel_Infantry, GetPicture, PreviewVehicle, PreviewInfantry, PreviewSW, ScenarioLoader.bPlayAsAxisFraction);
	}

	public void Button_Play_Click()
	{
		SaveLastTab();
		this.gameObject.SetActive(false);

		world.CampaignLoader.StopCampaign();

		if (m_ButtonPlayScenarioSelected.bIsCampaign == true)
		{
			world.CampaignLoader.LoadCampaignFromFile(m_ButtonPlayScenarioSelected.theScenario);
			world.CampaignLoader.StartCampaign();
			string sFullFilename = world.CampaignLoader.sGetFirstScenarioFileName();
			world.StartLoadingTheScenario(sFullFilename, false, Types.LoadScenarioDialogType.Load_Scenario, Types.ScenarioTypeToLoad.SingleScenario, true, true);
		}
		else
        {
			world.StartLoadingTheScenario(m_ButtonPlayScenarioSelected.theScenario, false, Types.LoadScenarioDialogType.Load_Scenario, Types.ScenarioTypeToLoad.SingleScenario, true, true);
		}

	}
	public void Button_Cancel_Click()
	{
		SaveLastTab();
		this.gameObject.SetActive(false);
		ScenarioLoader.bFromResource = false;
		world.GameUI.changeToPanelMainMenu(false);
	}
    #region Freischalten
    public void Button_UnlockAll_Click()
    {
        foreach (ButtonPlayScenario theButtonPlayScenario in aButtonPlayScenarios) { theButtonPlayScenario.Unlock(); }
    }
    #endregion
    private void LateUpdate()
	{
		if (Input.GetKey(KeyCode.Escape))
		{
			Button_Cancel_Click();
		}
	}
	#region "Hoover"
	public void HooverButton(string _sHint)
    {
		TMP_PictureHints.text = _sHint;
    }
	public void SetHintToSelected()
	{
		if (m_ButtonPlayScenarioSelected != null)
		{
			if (m_ButtonPlayScenarioSelected.bIsTutorial)
			{
                TMP_PictureHints.text = m_ButtonPlayScenarioSelected.sHintText();
            }else
            { 
			    TMP_PictureHints.text = m_ButtonPlayScenarioSelected.sHintText() + Environment.NewLine + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Difficulty") + m_ButtonPlayScenarioSelected.sGetStars();
            }
        }

    }
    #endregion
    void DiceTest()
	{
		List<int> a = new List<int>();
		String sList = "";
		int c = 0;
		for (int n = 0; n < 500; n++)
		{

			int nDice = myFunctions.Functions.Dice6();
			if (nDice <= 3)
			{
				c++;
            }
            else
            {
				if (c > 0)
				{
					sList = sList + c + ",";
				}
				else { sList = sList + "1,"; }
				c = 0;
            }
		}
		MonoBehaviour.print(sList);
	}
}
