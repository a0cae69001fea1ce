/*
 * Represents one scenario tile in the scenario-selection panel. It keeps the tile's lock, victory
 * and selection state, mirrors that state on its images, and feeds hover text to the owning
 * PanelPlayGame. Init takes the shared sprites from the panel, sets the nation flag and starts the
 * tile locked; the scenarioUnlockType setter then routes to Lock, Unlock or SetToWasVictory. A
 * left click on an unlocked, unselected tile selects it and reports it to the panel. Hovering
 * shows the unlock hint or the title plus difficulty stars, and leaving asks the panel to restore
 * the selected tile's hint. Tiles flagged bNotIncluded stay locked and show no hint.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class ButtonPlayScenario : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool bIsLocked
    {
        get
        {
            return m_bIsLocked;
        }
    }
    public bool bIsVictory
    {
        get
        {
            return m_bIsVictory;
        }
    }
    /// <summary>
    /// Marks a tile that cannot be played: unlock calls leave it locked, its nation and lock images
    /// are hidden, and hovering shows no hint.
    /// </summary>
    public bool bNotIncluded;
    /// <summary>
    /// Tutorial tiles never show the lock image and get no difficulty stars.
    /// </summary>
    public bool bIsTutorial;
    /// <summary>
    /// Campaign tiles return an empty star string.
    /// </summary>
    public bool bIsCampaign;

    public Types.ScenarioBranch ScenarioBranch;
    
    [Header("Big Picture")]
    public Sprite Big_Picture_Sprite;

    [Header("Scenario")]
    public string theScenario;
    public string HintText;

    [Header("Images and Sprites")]
    public Sprite Map_sprite;
    public Sprite MapGrey_sprite;
    Sprite TheLock_sprite;
    Sprite TheVictory_sprite;
    public Image ButtonImage;
    public Image MapImage;
    public Image LockImage;
    public Image TheActiveImage;
    public Image NationImage;
    World world;
    PanelPlayGame m_panelPlayGame;
    Sprite Normal_Sprite;
    Sprite Highlight_Sprite;
    Sprite Selected_Sprite;

    /// <summary>
    /// Starts locked; clicks and the hover highlight are ignored while this is true.
    /// </summary>
    bool m_bIsLocked = true;
    bool m_bIsSelected;
    bool m_bIsVictory;

    [HideInInspector] public Types.Nationality nationality;
    [HideInInspector] public Types.Nationality vs_nationality;

    Types.ScenarioUnlockType m_scenarioUnlockType;
    /// <summary>
    /// Setting the property runs the matching method, and that method stores the value. For a
    /// bNotIncluded tile, Unlock and SetToWasVictory change nothing, so the stored value stays as
    /// it was.
    /// </summary>
    public Types.ScenarioUnlockType scenarioUnlockType
    {
        get
        {
            return m_scenarioUnlockType;
        }
        set
        {
            switch (value)
            {
                case Types.ScenarioUnlockType.Locked: Lock(); break;
                case Types.ScenarioUnlockType.Unlocked: Unlock(); break;
                case Types.ScenarioUnlockType.UnlockedAndWon: SetToWasVictory(); break;
            }
        }
    }
    int m_nID;
    public int nID
    {
        get
        {
            return m_nID;
        }
    }

    /// <summary>
    /// Must run before the tile is hovered or clicked, since those use the panel and world set
    /// here. The panel's shared Normal, Highlight, Selected, lock and victory sprites are copied to
    /// the tile. A nationality without a case leaves NationImage unchanged.
    /// </summary>
    public void Init(World _world, PanelPlayGame _panelPlayGame, Types.Nationality _nationality, Types.Nationality _vs_nationality, int _nID)
    {
        m_nID = _nID;
        m_panelPlayGame = _panelPlayGame;
        // Tutorial tiles hide the lock image here, and Lock below does not re-enable it for them.
        if (bIsTutorial)
        {
            LockImage.enabled = false;
        }
        
        nationality = _nationality;
        vs_nationality = _vs_nationality;
        Normal_Sprite = m_panelPlayGame.Normal_Sprite;
	    Highlight_Sprite = m_panelPlayGame.Highlight_Sprite;
	    Selected_Sprite = m_panelPlayGame.Selected_Sprite;
        TheLock_sprite = m_panelPlayGame.TheLock_Sprite;
        TheVictory_sprite = m_panelPlayGame.TheVictory_sprite;
        switch (_nationality)
        {
            case Types.Nationality.American: NationImage.sprite = m_panelPlayGame.American_Sprite; break;
            case Types.Nationality.German: NationImage.sprite = m_panelPlayGame.German_Sprite; break;
            case Types.Nationality.Russian: NationImage.sprite = m_panelPlayGame.Russian_Sprite; break;

            // A tile with no side shows no nation flag.
            case Types.Nationality.Undefined: NationImage.enabled = false; break;
        }
        world = _world;

         // Every tile leaves Init locked, whatever state it had before.
         Lock();
    }
    /// <summary>
    /// Greys the map and resets the frame to normal even if the tile is selected; m_bIsSelected
    /// itself is not changed.
    /// </summary>
    public void Lock()
    {
        m_bIsLocked = true;
        m_bIsVictory = false;

        MapImage.sprite = MapGrey_sprite;
        if (!bNotIncluded)
        {
            if (!bIsTutorial)
                LockImage.enabled = true;
            LockImage.sprite = TheLock_sprite;
        }
        else
        {
            NationImage.enabled = false;
            LockImage.enabled = false;
        }       
        TheActiveImage.sprite = Normal_Sprite;
        
        m_scenarioUnlockType = Types.ScenarioUnlockType.Locked;
    }
    /// <summary>
    /// Shows the coloured map and hides the lock; a selected tile keeps its selected frame.
    /// </summary>
    public void Unlock()
    {
        if (!bNotIncluded)
        {
            m_bIsLocked = false;
            m_bIsVictory = false;

            MapImage.sprite = Map_sprite;
            LockImage.enabled = false;

            if (m_bIsSelected)
                TheActiveImage.sprite = Selected_Sprite;
            else
                TheActiveImage.sprite = Normal_Sprite;

            m_scenarioUnlockType = Types.ScenarioUnlockType.Unlocked;
        }
    }
    /// <summary>
    /// Unlocks the tile and reuses LockImage to show the victory badge in place of the padlock.
    /// </summary>
    public void SetToWasVictory()
    {
        if (!bNotIncluded)
        {
            m_bIsLocked = false;
            m_bIsVictory = true;

            MapImage.sprite = Map_sprite;
            LockImage.enabled = true;
            LockImage.sprite = TheVictory_sprite;

            if (m_bIsSelected)
                TheActiveImage.sprite = Selected_Sprite;
            else
                TheActiveImage.sprite = Normal_Sprite;

            m_scenarioUnlockType = Types.ScenarioUnlockType.UnlockedAndWon;
        }
    }
    /// <summary>
    /// Unlocks like Unlock but also hides the nation flag. It stores Unlocked, since the enum has
    /// no separate tutorial state.
    /// </summary>
    public void SetToIsTutorial()
    {
        if (!bNotIncluded)
        {
            m_bIsLocked = false;
            m_bIsVictory = false;

            MapImage.sprite = Map_sprite;
            NationImage.enabled = false;
            LockImage.enabled = false;

            if (m_bIsSelected)
                TheActiveImage.sprite = Selected_Sprite;
            else
                TheActiveImage.sprite = Normal_Sprite;

            m_scenarioUnlockType = Types.ScenarioUnlockType.Unlocked;
        }
    }
    /// <summary>
    /// Marks this tile selected and passes it to the panel; UnSelect does not notify the panel.
    /// </summary>
    public void Select()
    {
        m_bIsSelected = true;
        TheActiveImage.sprite = Selected_Sprite;
        m_panelPlayGame.Select(this);
    }
    public void UnSelect()
    {
        m_bIsSelected = false;
        TheActiveImage.sprite = Normal_Sprite;
    }

    /// <summary>
    /// Only the left button on an unlocked, unselected tile selects it; clicking an already
    /// selected tile does nothing.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (!m_bIsSelected && !m_bIsLocked)
            {
                Select();
            }
        }
    }
    /// <summary>
    /// Builds the difficulty string as TextMeshPro sprite tags, each &lt;sprite=N&gt; using the int
    /// value of a FireSymbolType. Campaign tiles return an empty string, and tutorial tiles return
    /// only the two leading spaces. Three scenario titles get fixed ratings ahead of the branch.
    /// Otherwise branch 1 gives one StarZero, branch 2 two yellow, branch 3 three red and branch 4
    /// four black stars; for example, Branche_3 yields two spaces followed by three red-star tags.
    /// </summary>
    public string sGetStars()
    {
        if (bIsCampaign)
            return "";

        string sTmp = "";
        if (!bIsTutorial)
        {
            // The title match is exact and case-sensitive; a renamed scenario falls back to its
            // branch rating.
            if (theScenario == "A Town too Far")
            {
                sTmp = "<sprite=" + (int)Types.FireSymbolType.Difficulty_Yellow_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Difficulty_Yellow_Star + ">";
            }
            else
            if (theScenario == "WN 62" || theScenario == "WN 70" || theScenario == "That's All Volks")
            {
                sTmp = "<sprite=" + (int)Types.FireSymbolType.Black_Difficulty_Black_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Black_Difficulty_Black_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Black_Difficulty_Black_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Black_Difficulty_Black_Star + ">";
            }
            else
            {
                switch (ScenarioBranch)
                {
                    case Types.ScenarioBranch.undefined:
                        break;
                    case Types.ScenarioBranch.Branche_1:
                        sTmp = "<sprite=" + (int)Types.FireSymbolType.StarZero + ">";
                        break;
                    case Types.ScenarioBranch.Branche_2:
                        sTmp = "<sprite=" + (int)Types.FireSymbolType.Difficulty_Yellow_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Difficulty_Yellow_Star + ">";
                        break;
                    case Types.ScenarioBranch.Branche_3:
                        sTmp = "<sprite=" + (int)Types.FireSymbolType.Difficulty_Red_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Difficulty_Red_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Difficulty_Red_Star + ">";
                        break;
                    case Types.ScenarioBranch.Branche_4:
                        sTmp = "<sprite=" + (int)Types.FireSymbolType.Black_Difficulty_Black_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Black_Difficulty_Black_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Black_Difficulty_Black_Star + ">" + "<sprite=" + (int)Types.FireSymbolType.Black_Difficulty_Black_Star + ">";
                        break;
                }
            }
        }
        return  "  " + sTmp;
    }
    /// <summary>
    /// For a locked tile, returns the translated unlock requirement for its branch and side
    /// pairing, followed by the quoted title: two, four or eight wins for branches 2, 3 and 4.
    /// Branch 1, an undefined branch, or a side pairing without a case gives an empty string. An
    /// unlocked tile returns just the title in single quotes, e.g. 'WN 62'.
    /// </summary>
    public string sHintText()
     {
        string sTmp = "";
        if (bIsLocked)
        {
            switch (ScenarioBranch)
            {
                case Types.ScenarioBranch.undefined:
                    break;
                case Types.ScenarioBranch.Branche_1:
                    break;
                case Types.ScenarioBranch.Branche_2:
                    // The text depends on the tile's own side and, for German tiles, also on the
                    // opponent.
                    switch (nationality)
                    {
                        case Types.Nationality.American:
                                // The English sentence, sprite tags included, is passed as the
                                // lookup text to world.Localization, and the title is appended
                                // outside the translation.
                                sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win two Scenarios (American <sprite=40> vs <sprite=39> German) to unlock") + " '" + theScenario +"'";
                            break;
                        case Types.Nationality.German:
                            switch (vs_nationality)
                            {
                                case Types.Nationality.Russian:
                                    sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win two Scenarios (German <sprite=39> vs <sprite=38> Russian) to unlock") + " '" + theScenario +"'";
                                    break;
                                case Types.Nationality.American:
                                    sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win two Scenarios (German <sprite=39> vs <sprite=40> American) to unlock") + " '" + theScenario +"'";
                                    break;
                            }
                            break;
                        case Types.Nationality.Russian:
                            sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win two Scenarios (Russians <sprite=38> vs <sprite=39> Germans) to unlock") + " '" + theScenario +"'";
                            break;
                    }

                    break;
                case Types.ScenarioBranch.Branche_3:
                    switch (nationality)
                    {
                        case Types.Nationality.American:
                            sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win four Scenarios (American <sprite=40> vs <sprite=39> German) to unlock") + " '" + theScenario +"'";
                            break;
                        case Types.Nationality.German:
                            switch (vs_nationality)
                            {
                                case Types.Nationality.Russian:
                                    sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win four Scenarios (German <sprite=39> vs <sprite=38> Russian) to unlock") + " '" + theScenario +"'";
                                    break;
                                case Types.Nationality.American:
                                    sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win four Scenarios (German <sprite=39> vs <sprite=40> American) to unlock") + " '" + theScenario +"'";
                                    break;
                            }
                            break;
                        case Types.Nationality.Russian:
                            sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win four Scenarios (Russians <sprite=38> vs <sprite=39> Germans) to unlock") + " '" + theScenario +"'";
                            break;
                    }
                    break;
                case Types.ScenarioBranch.Branche_4:
                    switch (nationality)
                    {
                        case Types.Nationality.American:
                            sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win eight Scenarios (American <sprite=40> vs <sprite=39> German) to unlock") + " '" + theScenario +"'";
                            break;
                        case Types.Nationality.German:
                            switch (vs_nationality)
                            {
                                case Types.Nationality.Russian:
                                    sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win eight Scenarios (German <sprite=39> vs <sprite=38> Russian) to unlock") + " '" + theScenario +"'";
                                    break;
                                case Types.Nationality.American:
                                    sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win eight Scenarios (German <sprite=39> vs <sprite=40> American) to unlock") + " '" + theScenario +"'";
                                    break;
                            }
                            break;
                        case Types.Nationality.Russian:
                            sTmp = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Win eight Scenarios (Russians <sprite=38> vs <sprite=39> Germans) to unlock") + " '" + theScenario +"'";
                            break;
                    }
                    break;
            }
        }
        else
        {
            sTmp = "" + "'" + theScenario + "'";
        }
        return sTmp;
     }

    /// <summary>
    /// Highlights only unlocked, unselected tiles, but shows the hint for any included tile, locked
    /// or not. Trimming makes the tutorial's bare spaces count as no stars, so the difficulty line
    /// is added only when sGetStars has real content.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!m_bIsSelected && !m_bIsLocked)
        {
            TheActiveImage.sprite = Highlight_Sprite;
        }
        if (!bNotIncluded)
        {
            if (sGetStars().Trim() == "")
                m_panelPlayGame.HooverButton(sHintText());
            else
                m_panelPlayGame.HooverButton(sHintText() +  System.Environment.NewLine + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Difficulty") + sGetStars());
        }
    }
    /// <summary>
    /// Restores the normal frame unless the tile is selected or locked, then asks the panel to show
    /// the selected tile's hint again.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!m_bIsSelected && !m_bIsLocked)
        {
            TheActiveImage.sprite = Normal_Sprite;
        }
        if(!bNotIncluded)
            m_panelPlayGame.SetHintToSelected();
    }

}
