/*
 * A singleton that persists across scene loads and holds sprite tables filled in the inspector,
 * then looks sprites and textures up from them. Counter sprites are found by name, with a linear
 * scan of per-nationality lists. Officer portraits are chosen by nationality, and scenario and
 * campaign icons by casting an icon-type enum value to a list index. The two workshop methods
 * build a picture from a screen texture plus these textures through the watermark helper, and save
 * it as a PNG named after the scenario or campaign.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetPicture : MonoBehaviour {
    /// <summary>
    /// Backing field for Instance; it holds the first GetPicture whose Awake ran.
    /// </summary>
    private static GetPicture instance; 
    public World world;

    [Header("Counter Sprites")]
    public List<Sprite> American_Infantry = new List<Sprite>();
    public List<Sprite> American_Vehicle = new List<Sprite>();
    public List<Sprite> American_SW = new List<Sprite>();

    public List<Sprite> German_Infantry = new List<Sprite>();
    public List<Sprite> German_Vehicle = new List<Sprite>();
    public List<Sprite> German_SW = new List<Sprite>();

    public List<Sprite> Russian_Infantry = new List<Sprite>();
    public List<Sprite> Russian_Vehicle = new List<Sprite>();
    public List<Sprite> Russian_SW = new List<Sprite>();


    [Header("Officer Sprites")]
    public Sprite American_Officer;
    public Sprite German_Officer;
    public Sprite Russian_Officer;

    [Header("Scenario Sprites")]
    public List<Sprite> ScenarioTypes = new List<Sprite>();

    [Header("Campaign Sprites")]
    public List<Sprite> CampaignTypes = new List<Sprite>();

    /// <summary>
    /// Returns null until some GetPicture has run Awake; nothing creates one on demand.
    /// </summary>
    public static GetPicture Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // A later copy destroys its own game object, so lookups go through the first instance. The
        // second test lets Awake run again on the kept instance without destroying it.
        if (instance != null && instance != this)
            Destroy(gameObject);
        else
        {
            instance = this;

        }
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
    }

    /// <summary>
    /// Uses only the list for the given nationality and compares names exactly, including case; the
    /// first sprite with that name wins. Undefined or any other nationality falls through to the
    /// log and returns null.
    /// </summary>
    public Sprite Get_InfantrySprite(string sKey, Types.Nationality nat)
    {
        switch (nat)
        {
            case Types.Nationality.American:
                foreach (Sprite s in American_Infantry)
                {
                    if (s.name == sKey)
                        return s;
                }
                break;

            case Types.Nationality.German:
                foreach (Sprite s in German_Infantry)
                {
                    if (s.name == sKey)
                        return s;
                }
                break;

            case Types.Nationality.Russian:
                foreach (Sprite s in Russian_Infantry)
                {
                    if (s.name == sKey)
                        return s;
                }
                break;
        }

        Debug.Log("Picture " + sKey + " " + nat.ToString() + " not Found");
        return null;
    }

    /// <summary>
    /// Searches the American, German and Russian lists in that order with a case-insensitive match,
    /// so a name present in two lists resolves to the first. The ref value reports the side:
    /// American and Russian hits give Allied, German gives Axis. sKey must not be null, since
    /// ToLower and Contains are called on it.
    /// </summary>
    public Sprite Get_VehicleSprite(string sKey, ref Types.Fraction f)
    {
        foreach (Sprite s in American_Vehicle)
        {
            if (s.name.ToLower() == sKey.ToLower())
            {
                f = Types.Fraction.Allied;
                return s;
            }
        }

        foreach (Sprite s in German_Vehicle)
        {
            if (s.name.ToLower() == sKey.ToLower())
            {
                f = Types.Fraction.Axis;
                return s;
            }
        }

        foreach (Sprite s in Russian_Vehicle)
        {
            if (s.name.ToLower() == sKey.ToLower())
            {
                f = Types.Fraction.Allied;
                return s;
            }
        }

        // No match: the side is reset to Undefined so the caller cannot keep a stale value.
        f = Types.Fraction.Undefined;

        // Keys containing "Target" are looked up without a log line when they miss.
        if (!sKey.Contains("Target"))
            Debug.Log("Picture " + sKey + " not Found");

        return null;
    }

    /// <summary>
    /// Picks one list from the key's first character and matches names exactly. For example, a key
    /// starting with 'R' searches only Russian_SW and sets Allied on a hit. The key must be
    /// non-empty, because sKey[0] is read.
    /// </summary>
    public Sprite Get_SWSprite(string sKey, ref Types.Fraction f)
    {
        Types.Nationality nat = Types.Nationality.Undefined;

        // Case-sensitive: a lowercase first letter leaves nat Undefined, so the switch matches
        // nothing and null is returned.
        if (sKey[0] == 'A')
            nat = Types.Nationality.American;
        if (sKey[0] == 'R')
            nat = Types.Nationality.Russian;
        if (sKey[0] == 'G')
            nat = Types.Nationality.German;

        switch (nat)
        {
            case Types.Nationality.American:
                foreach (Sprite s in American_SW)
                {
                    if (s.name == sKey)
                    {
                        f = Types.Fraction.Allied;
                        return s;
                    }
                }
                break;

            case Types.Nationality.German:
                foreach (Sprite s in German_SW)
                {
                    if (s.name == sKey)
                    {
                        f = Types.Fraction.Axis;
                        return s;
                    }
                }
                break;

            case Types.Nationality.Russian:
                foreach (Sprite s in Russian_SW)
                {
                    if (s.name == sKey)
                    {
                        f = Types.Fraction.Allied;
                        return s;
                    }
                }
                break;
        }

        // Unlike Get_VehicleSprite, a miss leaves f as the caller passed it and writes no log.
        return null;
    }

    /// <summary>
    /// Logs one "name = index," line per ScenarioTypes entry, giving the list position that
    /// GetScenarioIconTypeTexture indexes for each sprite.
    /// </summary>
    void ListNames()
    {
        string s = "";
        int n = 0;

        foreach(Sprite sp in ScenarioTypes)
        {
            s += sp.name + " = " + n.ToString() + "," + System.Environment.NewLine;
            n++;
        }

        Debug.Log(s);
    }

    /// <summary>
    /// bSealanding stays false here, so the sea-landing early return in GetScenarioIconTypeTexture
    /// is never taken from this path.
    /// </summary>
    public void CreateScenarioWorkshopItemPicture(ScenarioLoader scenLoader, Texture2D screenImage)
    {
        bool bSealanding = false;

        Texture2D screen = screenImage;
        Texture2D icontype = GetScenarioIconTypeTexture(scenLoader.HumanPlayerNation, scenLoader.CPU_PlayerNation, scenLoader.bDefend, scenLoader.bBreakThrough, bSealanding);
        Texture2D officer = GetOfficer(scenLoader.HumanPlayerNation);

        // The officer is stamped onto the screen image first and the icon onto that result, so the
        // icon is drawn over the officer wherever they overlap.
        myFunctions.Functions.SaveTextureTo_PNG_file(myFunctions.Functions.AddWatermark(myFunctions.Functions.AddWatermark(screen, officer), icontype), "512", scenLoader.sScenarioName + ".png");
    }

    /// <summary>
    /// Campaign pictures get only the icon watermark; no officer portrait is added.
    /// </summary>
    public void CreateCampaignWorkshopItemPicture(CampaignLoader campaignloader, Texture2D screenImage)
    {
        Texture2D screen = screenImage;
        Texture2D icontype = GetCampaignIconTypeTexture(campaignloader.HumanPlayerNation, campaignloader.CPU_PlayerNation);

        myFunctions.Functions.SaveTextureTo_PNG_file(myFunctions.Functions.AddWatermark(screen, icontype), "512", campaignloader.sCampaignName + ".png");
    }


    // Vorlage für Workshop Icon
    public Texture2D GetOfficer(Types.Nationality HumanPlayerNation)
    {
        // Returns the officer sprite's texture for the three handled nationalities and null for
        // any other value.
        switch (HumanPlayerNation)
        {
            case Types.Nationality.American: return American_Officer.texture;
            case Types.Nationality.German: return German_Officer.texture;
            case Types.Nationality.Russian: return Russian_Officer.texture;
        }

        return null;
    }

    public Texture2D GetScenarioIconTypeTexture(Types.Nationality HumanPlayerNation, Types.Nationality CPU_PlayerNation, bool bDefend, bool bIsBreakThrough, bool bIsSealanding)
    {
        // The LC icon is the fallback: it is returned for sea landings, and it is kept for any
        // pairing not handled below, such as American against Russian.
        Types.ScenarioIconType sit = Types.ScenarioIconType.American_v_German_LC;

        if (bIsSealanding)
        {
            return ScenarioTypes[(int)sit].texture;
        }

        switch (HumanPlayerNation)
        {
            case Types.Nationality.American:
                if (CPU_PlayerNation == Types.Nationality.German)
				{
					// bDefend is tested before the breakthrough flag, so a scenario with both set
					// gets the Defense icon.
					if (bDefend)
					{
						sit = Types.ScenarioIconType.American_v_German_Defense;
					}
					else if (bIsBreakThrough)
					{
						sit = Types.ScenarioIconType.American_v_German_Break_Player;
					}
					else
                    {
						sit = Types.ScenarioIconType.American_v_German_Attack;
					}	
                }
                break;

            case Types.Nationality.German:
                if (CPU_PlayerNation == Types.Nationality.Russian)
                {
					if (bDefend)
					{
						sit = Types.ScenarioIconType.German_v_Russian_Defense;
					}
					else if (bIsBreakThrough)
					{
						sit = Types.ScenarioIconType.German_v_Russian_Break_Player;
					}
					else
                    {
						sit = Types.ScenarioIconType.German_v_Russian_Attack;
					}
                }

                // The CPU nation can equal only one of the two values, so at most one of these
                // blocks sets the icon. For example, German against American with bDefend false
                // and a breakthrough gives German_v_American_Break_Player.
                if (CPU_PlayerNation == Types.Nationality.American)
				{
					if (bDefend)
					{
						sit = Types.ScenarioIconType.German_v_American_Defense;
					}
					else if (bIsBreakThrough)
					{
						sit = Types.ScenarioIconType.German_v_American_Break_Player;
					}
					else
                    {
						sit = Types.ScenarioIconType.German_v_American_Attack;
					}
                }
                break;

            case Types.Nationality.Russian:
                if (CPU_PlayerNation == Types.Nationality.German)
                {
					if (bDefend)
					{
						sit = Types.ScenarioIconType.Russian_v_German_Defense;
					}
					else if (bIsBreakThrough)
					{
						sit = Types.ScenarioIconType.Russian_v_German_Break_Player;
					}
					else
                    {
                        sit = Types.ScenarioIconType.Russian_v_German_Attack;
					}
                }
                break;
        }

        // The enum value is used directly as a list index, so ScenarioTypes must be ordered like
        // the enum; a value past the list's end throws.
        return ScenarioTypes[(int)sit].texture;
    }

    public Texture2D GetCampaignIconTypeTexture(Types.Nationality HumanPlayerNation, Types.Nationality CPU_PlayerNation)
    {
        // Pairings not listed below keep American_v_German_Campaign; the value is then cast to an
        // index into CampaignTypes, which must follow the enum's order.
        Types.CampaignIconType cit = Types.CampaignIconType.American_v_German_Campaign;

        switch (HumanPlayerNation)
        {
            case Types.Nationality.American:
                if (CPU_PlayerNation == Types.Nationality.German)
                    cit = Types.CampaignIconType.American_v_German_Campaign;
                break;

            case Types.Nationality.German:
                if (CPU_PlayerNation == Types.Nationality.Russian)
                    cit = Types.CampaignIconType.German_v_Russian_Campaign;

                if (CPU_PlayerNation == Types.Nationality.American)
                    cit = Types.CampaignIconType.German_v_American_Campaign;
                break;

            case Types.Nationality.Russian:
                if (CPU_PlayerNation == Types.Nationality.German)
                    cit = Types.CampaignIconType.Russian_v_German_Campaign;
                break;
        }

        return CampaignTypes[(int)cit].texture;
    }

    /// <summary>
    /// Same mapping as GetCampaignIconTypeTexture but returns the Sprite itself; a change to one
    /// mapping has to be made in both.
    /// </summary>
    public Sprite GetCampaignIconTypeSprite(Types.Nationality HumanPlayerNation, Types.Nationality CPU_PlayerNation)
    {
        Types.CampaignIconType cit = Types.CampaignIconType.American_v_German_Campaign;

        switch (HumanPlayerNation)
        {
            case Types.Nationality.American:
                if (CPU_PlayerNation == Types.Nationality.German)
                    cit = Types.CampaignIconType.American_v_German_Campaign;
                break;

            case Types.Nationality.German:
                if (CPU_PlayerNation == Types.Nationality.Russian)
                    cit = Types.CampaignIconType.German_v_Russian_Campaign;

                if (CPU_PlayerNation == Types.Nationality.American)
                    cit = Types.CampaignIconType.German_v_American_Campaign;
                break;

            case Types.Nationality.Russian:
                if (CPU_PlayerNation == Types.Nationality.German)
                    cit = Types.CampaignIconType.Russian_v_German_Campaign;
                break;
        }

        return CampaignTypes[(int)cit];
    }
}
