/*
 * Fills the top-center scenario header with the scenario name, date and turn, and both players'
 * values. Init(World) is used in play: it caches the date so SetTurn can add the current turn
 * number. Init(ScenarioLoader) shows the header with the date alone and no turn. SetTurn reads
 * world, so it needs Init(World) to have run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FatigueDisplay : MonoBehaviour
{
  public GameObject CenterTop;  
  public TMP_Text TMP_ScenarioName_Text;
  public TMP_Text TMP_ScenarioDate_Turn_Text;
  public TMP_Text TMP_Human_Player_Values_Text;
  public TMP_Text TMP_CPU_Player_Values_Text;

  public Image Background_Nations;
  public Image Human_Player_Fatigue;
  public Image CPU_Player_Fatigue;

  private Types.Nationality HumanNationality;
  private Types.Nationality CPUNationality;

    ScenarioLoader ScenarioLoader;
    World world;

    /// <summary>
    /// Date text cached by SetDate, so each turn update reuses it instead of asking the loader
    /// again.
    /// </summary>
    private string sDate = "";

    public void Init(World _world)
    {
      this.world = _world;
      this.ScenarioLoader = _world.ScenarioLoader;
      this.HumanNationality = this.world.getHumanPlayer().m_Nationality;
      this.CPUNationality = this.world.getCPUPlayer().m_Nationality;

      this.SetName();
      this.SetDate();
      this.SetTurn();

      // The loader writes both players' values straight into the two text fields passed by ref.
      this.ScenarioLoader.SetPlayerValuesForInGame(ref this.TMP_Human_Player_Values_Text, 
      ref this.TMP_CPU_Player_Values_Text);

    }

    public void SetOff()
    {
      this.CenterTop.SetActive(false);
    }


    public void Init(ScenarioLoader _ScenarioLoader)
    {
      this.CenterTop.SetActive(true);
      
      this.ScenarioLoader = _ScenarioLoader;
      this.HumanNationality = this.ScenarioLoader.HumanPlayerNation;
      this.CPUNationality = this.ScenarioLoader.CPU_PlayerNation;

      this.SetName();
      this.TMP_ScenarioDate_Turn_Text.text = this.ScenarioLoader.sGetDate();

      this.ScenarioLoader.SetPlayerValuesForInGame(ref this.TMP_Human_Player_Values_Text, 
      ref this.TMP_CPU_Player_Values_Text);
    }

    private void SetName()
    {
      this.TMP_ScenarioName_Text.text = this.ScenarioLoader.sScenarioName;
 
    }

    private void SetDate()
    {
      this.sDate = this.ScenarioLoader.sGetDate();
    }

    /// <summary>
    /// Builds the header as the cached date, then " Turn ", then the turn number; turn 3, for
    /// example, ends in "Turn 3".
    /// </summary>
    public void SetTurn()
    {
      this.TMP_ScenarioDate_Turn_Text.text = this.sDate + " Turn " + this.world.nAktuelTurn.ToString();
    }

}
