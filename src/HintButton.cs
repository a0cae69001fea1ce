/*
 * Shows the edit-scenario panel's hint for this button's mode in the panel's shared hint text
 * while the pointer is over the button, and clears it on exit. Init must run first, since it
 * supplies the panel and the text and blanks the text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

#region HintButton

public class HintButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

	public Types.EditScenarioUnitSpecialMode editScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Special;

	private TMP_Text TMP_Hint;

	private PanelMainEditScenario m_PanelMainEditScenario;


	public void Init(PanelMainEditScenario _PanelMainEditScenario)
	{
		m_PanelMainEditScenario = _PanelMainEditScenario;
		TMP_Hint = m_PanelMainEditScenario.TMP_Hint;
		TMP_Hint.text = "";
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if ((m_PanelMainEditScenario != null) && (m_PanelMainEditScenario.Localization != null))
		{
			// check for Asian font
			m_PanelMainEditScenario.Localization.CheckAsianFont(TMP_Hint);
		}
		TMP_Hint.text = m_PanelMainEditScenario.GetHintText(editScenarioUnitSpecialMode);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		TMP_Hint.text = "";
	}


}
#endregion
