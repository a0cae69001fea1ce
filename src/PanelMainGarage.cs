using System.Collections.Generic;
using System.IO;
using myFunctions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Root of the garage scene: lists the units of the ScenarioLoader prefab lists, shows the picked
/// vehicle of each side on its spot with its values, sounds and the Allied/Axis comparison.
/// </summary>
public class PanelMainGarage : MonoBehaviour
{
    public ScenarioLoader ScenarioLoader;
    public TMP_FontAsset ChineseFont;

    [Header("Panels")]
    public PanelUnitInfo PanelUnitInfo;
    public PanelSliderDate PanelSliderDate;
    public PanelSliderRange PanelSliderRange;
    public PanelCompareTool PanelCompareTool;
    public PanelAudio PanelAudio;

    [Header("Date")]
    public Slider SliderDate; // months since January 1939
    public TMP_Text TextSliderDate;

    [Header("Prefabs")]
    public TankAudio TankAudioPrefab;
    public Motion_Smoke Motion_SmokePrefab;
    public VehicleAudioSetLoader VehicleAudioLoader;
    public UnitScrollContentToggle VehicleScrollContentTogglePrefab;
    public UnitScrollContentToggle InfantryScrollContentTogglePrefab;
    public UnitScrollContentToggle SmallWeaponScrollContentTogglePrefab;

    [Header("Lists")]
    public Sprite VehicleBackground;
    public Transform TankFolder;
    public Transform ContentGerman;
    public Transform ContentRussian;
    public Transform ContentAmerican;
    public ToggleGroup ToggleGroupAllied;
    public ToggleGroup ToggleGroupAxis;

    [Header("Garage Spots")]
    public Transform TankPositionAllied;
    public Transform TankPositionAxis;

    [HideInInspector] public Localization Localization;
    [HideInInspector] public List<string> aCheckMarks = new List<string>();
    [HideInInspector] public string[] aMonthNames;
    [HideInInspector] public pTank DisplayTank_Allied;
    [HideInInspector] public pTank DisplayTank_Axis;

    List<UnitScrollContentToggle> aVehicleScrollContentToggle = new List<UnitScrollContentToggle>();

    string sCheckMarkPath { get { return Functions.MakeStreamingAssetsPathToFile("TextEmpty", "CheckMarked.txt"); } }

    void Start()
    {
        Localization = new Localization(Types.LocalizationScene.Garage, ChineseFont);
        PanelUnitInfo.Gather(Localization);
        if (Localization.EndOFGather() && PlayerPrefs.HasKey("Language"))
        {
            Localization.Process((Types.Language)PlayerPrefs.GetInt("Language"));
        }

        // Index is the month number (Types.DateMonthType), so slot 0 stays empty.
        aMonthNames = new string[13];
        aMonthNames[0] = "";
        for (int i = 1; i <= 12; i++) aMonthNames[i] = Functions.sGetShortMonth(i);

        ReadCheckMark();

        PanelSliderDate.Init(this);
        PanelSliderRange.Init(this);
        SliderDate.minValue = 0;
        SliderDate.maxValue = 6 * 12 + 11;
        SliderDate.wholeNumbers = true;
        // The slider can only be moved while its panel is open, so every move filters by date.
        SliderDate.onValueChanged.AddListener(v => ChangeDate(false));

        FillUnitLists();
        ChangeDate(true);

        // The first entry of each side is picked, so both spots and the comparison have a unit.
        foreach (var sct in aVehicleScrollContentToggle)
        {
            if (!sct.theToggle.group.AnyTogglesOn()) sct.SetOn();
        }
    }

    void ReadCheckMark()
    {
        try
        {
            if (Functions.FileExists(sCheckMarkPath))
            {
                aCheckMarks.Clear();
                foreach (string sLine in File.ReadAllLines(sCheckMarkPath))
                {
                    if (sLine.Trim() != "") aCheckMarks.Add(sLine);
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Writes the vehicles marked in the garage, read by the scenario editor's lists.
    /// </summary>
    void SaveCheckMark()
    {
        aCheckMarks.Clear();
        foreach (var sct in aVehicleScrollContentToggle)
        {
            if (sct.VehicleValuesDisplay.bCheckmarkIsVisble) aCheckMarks.Add(sct.pEditTank.name.Replace("(Clone)", ""));
        }
        try { File.WriteAllLines(sCheckMarkPath, aCheckMarks); }
        catch (System.Exception) { }
    }

    Transform Content(Types.Nationality nationality)
    {
        switch (nationality)
        {
            case Types.Nationality.German: return ContentGerman;
            case Types.Nationality.Russian: return ContentRussian;
            default: return ContentAmerican;
        }
    }

    void FillUnitLists()
    {
        foreach (pTank p in ScenarioLoader.aTankPrefabs)
        {
            if (p == null) continue;
            UnitScrollContentToggle sct = Instantiate(VehicleScrollContentTogglePrefab);
            sct.Init(this, p);
            // Grouped by unit mode (tanks first), then by list number.
            sct.nCompare = (int)sct.GarageUnitMode * 10000 + sct.pEditTank.vehicleValuesInput.NumberInList;
            aVehicleScrollContentToggle.Add(sct);
        }
        aVehicleScrollContentToggle.Sort();
        aVehicleScrollContentToggle.Reverse();
        foreach (var sct in aVehicleScrollContentToggle)
        {
            sct.transform.SetParent(Content(sct.Nationality), false);
            sct.toggleGroup = sct.pEditTank.Fraction == Types.Fraction.Axis ? ToggleGroupAxis : ToggleGroupAllied;
        }

        AddInfantry(ScenarioLoader.aGermanInfantryValuesInputPrefab, Types.Nationality.German);
        AddInfantry(ScenarioLoader.aRussianInfantryValuesInputPrefab, Types.Nationality.Russian);
        AddInfantry(ScenarioLoader.aAmericanInfantryValuesInputPrefab, Types.Nationality.American);
        AddSmallWeapons(ScenarioLoader.aGermanSmallWeaponValuesInputPrefab, Types.Nationality.German);
        AddSmallWeapons(ScenarioLoader.aRussianSmallWeaponValuesInputPrefab, Types.Nationality.Russian);
        AddSmallWeapons(ScenarioLoader.aAmericanSmallWeaponValuesInputPrefab, Types.Nationality.American);
    }

    void AddInfantry(List<InfantryValuesInput> a, Types.Nationality nationality)
    {
        foreach (var vi in a)
        {
            pInfantry p = ScenarioLoader.GetInfantryPrefab(vi, nationality);
            if (p == null) continue;
            UnitScrollContentToggle sct = Instantiate(InfantryScrollContentTogglePrefab);
            sct.Init(p, vi);
            sct.transform.SetParent(Content(nationality), false);
        }
    }

    void AddSmallWeapons(List<SmallWeaponValuesInput> a, Types.Nationality nationality)
    {
        foreach (var vi in a)
        {
            // Radios never get a list entry.
            pSmallWeapon p = vi.bIsRadio ? null : ScenarioLoader.GetSmallWeaponPrefab(vi);
            if (p == null) continue;
            UnitScrollContentToggle sct = Instantiate(SmallWeaponScrollContentTogglePrefab);
            sct.Init(p, vi);
            sct.transform.SetParent(Content(nationality), false);
        }
    }

    /// <summary>
    /// Open date panel (bUp false): only vehicles in service at the slider's month are listed.
    /// Closed (bUp true): all vehicles are listed.
    /// </summary>
    public void ChangeDate(bool bUp)
    {
        int nMonths = (int)SliderDate.value;
        int nYear = 1939 + nMonths / 12;
        int nMonth = nMonths % 12 + 1;
        TextSliderDate.text = aMonthNames[nMonth] + " " + nYear.ToString();

        foreach (var sct in aVehicleScrollContentToggle)
        {
            sct.gameObject.SetActive(bUp || sct.pEditTank.vehicleValuesInput.bDateIsBetweenStartAndEnd(nYear, nMonth));
        }
    }

    /// <summary>
    /// Called by a vehicle entry on every toggle change. Switched off, its vehicle leaves its spot;
    /// switched on, it takes its side's spot and becomes the unit shown in the panels.
    /// </summary>
    public void SetVehicleInGarage(UnitScrollContentToggle u)
    {
        pTank p = u.pEditTank;
        if (!u.theToggle.isOn)
        {
            p.gameObject.SetActive(false);
            return;
        }

        bool bAxis = p.Fraction == Types.Fraction.Axis;
        if (bAxis) DisplayTank_Axis = p;
        else DisplayTank_Allied = p;

        Transform spot = bAxis ? TankPositionAxis : TankPositionAllied;
        p.transform.position = spot.position;
        p.transform.rotation = spot.rotation;
        p.gameObject.SetActive(true);
        p.InitGarage(this);

        // The info entry makes its own hidden copy of the shown vehicle; the previous copy goes.
        if (PanelUnitInfo.InfoUnitScrollContentToggle.pEditTank) Destroy(PanelUnitInfo.InfoUnitScrollContentToggle.pEditTank.gameObject);
        PanelUnitInfo.Init(this, p);
        PanelUnitInfo.SetText(this, p);

        if (p.VehicleAudioSet != null) PanelAudio.SetVehicle(p);

        if (PanelCompareTool.gameObject.activeInHierarchy)
        {
            PanelCompareTool.SetTankAxis(DisplayTank_Axis);
            PanelCompareTool.SetTankAllied(DisplayTank_Allied);
        }
    }

    /// <summary>
    /// Description from SA/Text/&lt;vehicle&gt;.txt; empty when there is none.
    /// </summary>
    public string LoadTankText(pTank p)
    {
        string sPath = Functions.MakeStreamingAssetsPathToFile("Text", p.name.Replace("(Clone)", "") + ".txt");
        if (!Functions.FileExists(sPath)) return "";
        return File.ReadAllText(sPath).Replace("\uFFFD", "").Trim();
    }

    public void Exit()
    {
        SaveCheckMark();
        SceneManager.LoadSceneAsync("LoadingScene");
    }
}
