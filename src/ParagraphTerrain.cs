/*
 * Fills a rules-help paragraph for one terrain type or one hexside type. Start builds a sized
 * symbol string for whichever of the two is set, writes the movement costs of five movement
 * classes into TMP_Movement and then hides that label. Exactly one of TerrainType and HexSideType
 * should be set in the inspector; otherwise only a warning is logged and the symbol stays empty.
 */
using myFunctions;
using System.Security.Policy;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//  TerrainType text with its Terrain Image

public class ParagraphTerrain : MonoBehaviour
{
    public TMP_Text TMP_Description;
    public TMP_Text TMP_Movement;
    public TMP_Text TMP_Name;
    public Image TerrainImage;
    public Sprite TerrainSprite;

    /// <summary>
    /// Cost chosen per movement class in the inspector; sFormatMps turns each value into its
    /// display text.
    /// </summary>
    public enum MovmentCostType { NA, one_1, two_2, three_3, four_4, one_point5, x2, xHalf };

    //  Serialized only for debug
    public Types.TerrainType TerrainType = Types.TerrainType.undefined;

    [Header("Movment cost")]
    public MovmentCostType Infantry = MovmentCostType.one_1;

    public MovmentCostType FullyTracked = MovmentCostType.one_1;
    public MovmentCostType HalfTracked = MovmentCostType.one_1;
    public MovmentCostType OffRoadWheel = MovmentCostType.one_1;
    public MovmentCostType Truck = MovmentCostType.one_1;

    //  Serialized only for debug
    public Types.HexSideType HexSideType;

    /// <summary>
    /// Rich text with the symbol at 120% size followed by a space; filled in Start.
    /// </summary>
    public string sTerrainSymbol = "";
    /// <summary>
    /// Set in Start for wall, hedge and bocage hexsides, where a cost of one is shown as an added
    /// "+1".
    /// </summary>
    private bool bIsWallHedgeBocakgeHexside = false;

    public void Gather(World world)
    {
        if ((world.Localization != null))
        {
            world.Localization.Gather(gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    /// <summary>
    /// The hexside flag is set before sFormatMovmentCost runs, because the formatted costs depend
    /// on it.
    /// </summary>
    private void Start()
    {
        if ((TerrainType != Types.TerrainType.undefined) && (HexSideType == Types.HexSideType.None))//  Terrain!
        {
            sTerrainSymbol = "<size=120%>" + Functions.sTerrainType_To_Symbol_for_PlayerHelp(TerrainType) + "</size> ";
        }
        else
        {
            if ((TerrainType == Types.TerrainType.undefined) && (HexSideType != Types.HexSideType.None))// Hexside!
            {
                if ((HexSideType == Types.HexSideType.Wall) || (HexSideType == Types.HexSideType.Hedge) || (HexSideType == Types.HexSideType.Bocage))
                {
                    bIsWallHedgeBocakgeHexside = true;
                }
                sTerrainSymbol = "<size=120%>" + Functions.sHexsideType_To_Symbol_ForParagraph(HexSideType) + "</size> ";
            }
            else
            {
                Debug.LogWarning(" Type unset");
            }
        }

        TMP_Movement.text = sFormatMovmentCost();
        // The costs are written, but the label starts hidden.
        TMP_Movement.enabled = false;
    }

    /// <summary>
    /// Joins, in fixed order, the label from sGetMovmentTypeForPlayerHelp and the formatted cost
    /// for infantry, fully tracked, half tracked, off-road wheel and truck.
    /// </summary>
    private string sFormatMovmentCost()
    {
        string sFull = "";

        sFull += Functions.sGetMovmentTypeForPlayerHelp(Types.MovementType.InfantryType) + sFormatMps(Infantry);
        sFull += Functions.sGetMovmentTypeForPlayerHelp(Types.MovementType.TankType) + sFormatMps(FullyTracked);
        sFull += Functions.sGetMovmentTypeForPlayerHelp(Types.MovementType.HalfTrackType) + sFormatMps(HalfTracked);
        sFull += Functions.sGetMovmentTypeForPlayerHelp(Types.MovementType.ArmoredCarType) + sFormatMps(OffRoadWheel);
        sFull += Functions.sGetMovmentTypeForPlayerHelp(Types.MovementType.TruckType) + sFormatMps(Truck);

        return sFull;
    }

    /// <summary>
    /// Every result starts with ":" and ends with three spaces. For example, two_2 gives ": 2   ",
    /// one_1 on a wall hexside gives ": +1   ", and xHalf is shown as " 0.5".
    /// </summary>
    private string sFormatMps(MovmentCostType mps)
    {
        string altMps = ":";

        switch (mps)
        {
            case MovmentCostType.NA:
                altMps += " NA";
                break;

            case MovmentCostType.one_1:
                if (bIsWallHedgeBocakgeHexside)
                {
                    altMps += " +1";
                }
                else
                {
                    altMps += " 1";
                }
                break;

            case MovmentCostType.two_2:
                altMps += " 2";
                break;

            case MovmentCostType.three_3:
                altMps += " 3";
                break;

            case MovmentCostType.four_4:
                altMps += " 4";
                break;

            case MovmentCostType.one_point5:
                altMps += " 1.5";
                break;

            case MovmentCostType.x2:
                altMps += " x2";
                break;

            case MovmentCostType.xHalf:
                altMps += " 0.5";
                break;
        }
        altMps += "   ";
        return altMps;
    }
}
