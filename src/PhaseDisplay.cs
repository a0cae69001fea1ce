/*
 * Shows the current game phase as an image and a translated label, together with the translated
 * names of both sides' nations. Init reads both nationalities and calls SetPlayers, which picks a
 * block of ten sprites for the nation pair. SetPhase then chooses a sprite in that block by phase
 * and by whether the CPU holds the turn, sets the phase text and sets the button hint type. Gather
 * registers the strings that sGetText later translates, so both must use the same keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using myFunctions;

public class PhaseDisplay : MonoBehaviour
{
    public List<Sprite> aPhaseSprites = new List<Sprite>();

    public TMP_Text PhaseText;              //  "Movement phase"
    public TMP_Text HumanPlayerNationText;  //  "Americans"
    public TMP_Text CPUPlayerNationText;    //  "Germans"
    private World world;

    private Types.Nationality HumanNationality;
    private Types.Nationality CPUNationality;
    private int nSpriteStart;
    /// <summary>
    /// Taken from this GameObject in Init; SetPhase depends on Init having run.
    /// </summary>
    private Image PhaseImage;
    public AButtonHint Phase_AButtonHint;

    public void Init(World _world)
    {
        PhaseImage = GetComponent<Image>();

        world = _world;

        // Nation names are translated by their enum name, which matches the "American", "German"
        // and "Russian" keys registered in Gather.
        HumanNationality = world.getHumanPlayer().m_Nationality;

        HumanPlayerNationText.text = sGetText(HumanNationality.ToString());
        CPUNationality = world.getCPUPlayer().m_Nationality;

        CPUPlayerNationText.text = sGetText(CPUNationality.ToString());

        SetPlayers();
    }

    /// <summary>
    /// Sets where this pair's block starts in aPhaseSprites: American v German 0, German v American
    /// 10, Russian v German 20, German v Russian 30. Any other pair keeps the previous offset,
    /// which starts at 0.
    /// </summary>
    public void SetPlayers()
    {
        switch (HumanNationality)
        {
            case Types.Nationality.American:
                if (CPUNationality == Types.Nationality.German)
                {
                    nSpriteStart = 0;
                }
                break;

            case Types.Nationality.German:
                switch (CPUNationality)
                {
                    case Types.Nationality.Russian:
                        nSpriteStart = 30;
                        break;

                    case Types.Nationality.American:
                        nSpriteStart = 10;
                        break;
                }
                break;

            case Types.Nationality.Russian:
                if (CPUNationality == Types.Nationality.German)
                {
                    nSpriteStart = 20;
                }
                break;
        }
    }

    /// <summary>
    /// Within a block, offsets 0 to 4 are used on the human's turn and 5 to 9 on the CPU's turn.
    /// End Turn shares the movement sprite and Rally shares the melee sprite. For example, German v
    /// Russian during the CPU's Advance Phase uses 30 + 8 = 38.
    /// </summary>
    public void SetPhase(Types.Phase _phase)
    {
        int nSprite = 0;
        world.CheckAsianFont(PhaseText);
        world.CheckAsianFont(HumanPlayerNationText);
        world.CheckAsianFont(CPUPlayerNationText);

        if (!world.activeTurnPlayer.bCPU)
        {
            switch (_phase)
            {
                case Types.Phase.Undefinde:
                    break;

                case Types.Phase.PrepMovementPhase:
                case Types.Phase.EndTurnPhase:
                    nSprite = nSpriteStart;
                    break;

                case Types.Phase.DefensiveFirePhase:
                    nSprite = nSpriteStart + 1;
                    break;

                case Types.Phase.RoutPhase:
                    nSprite = nSpriteStart + 2;
                    break;

                case Types.Phase.AdvancePhase:
                    nSprite = nSpriteStart + 3;
                    break;

                case Types.Phase.RallyPhase:
                case Types.Phase.CloseCombatPhase:
                    nSprite = nSpriteStart + 4;
                    break;

                default:
                    break;
            }
        }
        else  //  if (!world.activeTurnPlayer.bCPU)
        {
            switch (_phase)
            {
                case Types.Phase.EndTurnPhase:
                case Types.Phase.PrepMovementPhase:
                    nSprite = nSpriteStart + 5;
                    break;

                case Types.Phase.DefensiveFirePhase:
                    nSprite = nSpriteStart + 6;
                    break;

                case Types.Phase.RoutPhase:
                    nSprite = nSpriteStart + 7;
                    break;

                case Types.Phase.AdvancePhase:
                    nSprite = nSpriteStart + 8;
                    break;

                case Types.Phase.RallyPhase:
                case Types.Phase.CloseCombatPhase:
                    nSprite = nSpriteStart + 9;
                    break;

                case Types.Phase.Undefinde:
                    break;
            }
        }

        // The sprite is replaced only for phases whose enum values lie between PrepMovementPhase
        // and CloseCombatPhase; for other phases the image keeps its previous sprite.
        if (_phase >= Types.Phase.PrepMovementPhase && _phase <= Types.Phase.CloseCombatPhase)
        {
            PhaseImage.sprite = aPhaseSprites[nSprite];
        }

        // Reset first, so End Turn and Undefinde leave no hint set.
        Phase_AButtonHint.hintButtonType = Types.HintButtonType.Undefinde;

        switch (_phase)
        {
            case Types.Phase.Undefinde:
                PhaseText.text = "";
                break;

            case Types.Phase.EndTurnPhase:
                PhaseText.text = sGetText("End Turn");
                break;

            case Types.Phase.PrepMovementPhase:
                PhaseText.text = sGetText("Move & Fire Phase");
                Phase_AButtonHint.hintButtonType = Types.HintButtonType.Phase_PrepMovementPhase;
                break;

            case Types.Phase.DefensiveFirePhase:
                PhaseText.text = sGetText("Fire Phase");
                Phase_AButtonHint.hintButtonType = Types.HintButtonType.Phase_DefensiveFirePhase;
                break;

            case Types.Phase.RoutPhase:
                PhaseText.text = sGetText("Escape Phase");
                Phase_AButtonHint.hintButtonType = Types.HintButtonType.Phase_RoutPhase;
                break;

            case Types.Phase.AdvancePhase:
                PhaseText.text = sGetText("Advance Phase");
                Phase_AButtonHint.hintButtonType = Types.HintButtonType.Phase_AdvancePhase;
                break;

            case Types.Phase.CloseCombatPhase:
                PhaseText.text = sGetText("Melee Phase");
                Phase_AButtonHint.hintButtonType = Types.HintButtonType.Phase_CloseCombatPhase_And_RallyPhase;
                break;

            case Types.Phase.RallyPhase:
                PhaseText.text = sGetText("Recovery Phase");
                Phase_AButtonHint.hintButtonType = Types.HintButtonType.Phase_CloseCombatPhase_And_RallyPhase;
                // This check uses activePlayer, not the activeTurnPlayer used for the sprite. On
                // turn 1 a human active player sees the fixed label "Setup", which is not
                // translated.
                if (!world.activePlayer.bCPU)
                {
                    if (world.nAktuelTurn == 1)
                    {
                        PhaseText.text = "Setup";
                    }
                    else
                    {
                        PhaseText.text = sGetText("Recovery Phase");
                    }
                }
                else
                {
                    PhaseText.text = sGetText("Recovery Phase");
                }
                break;
        }
    }


    /// <summary>
    /// Registers each nation name and phase label under Label_Text; "Setup" is not among them.
    /// Without Localization nothing is registered.
    /// </summary>
    public void Gather(World world)
    {
        if ((world.Localization != null))
        {
            world.Localization.Gather(gameObject, "American", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "German", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "Russian", Types.Translation_Type.Label_Text);

            world.Localization.Gather(gameObject, "Move & Fire Phase", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "Fire Phase", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "Escape Phase", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "Advance Phase", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "Melee Phase", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "Recovery Phase", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "End Turn", Types.Translation_Type.Label_Text);
        }
    }

    /// <summary>
    /// Translates under Label_Text for this GameObject; it reads world, so it works only after
    /// Init.
    /// </summary>
    private string sGetText(string sText)
    {
        return world.Localization.Translate(gameObject, Types.Translation_Type.Label_Text, sText);
    }
}
