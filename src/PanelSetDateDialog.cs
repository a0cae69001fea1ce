/*
 * Lets the user set a scenario's start date with year, month and day sliders and returns it to
 * PanelNewScenarioDialog. Init copies the dialog's current date, moves the sliders to it and
 * validates. Each slider handler then stores its value and calls ValidateDate, which clamps the
 * day to the month and refreshes the labels. bOnInit silences the slider handlers while code moves
 * the sliders.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using myFunctions;

public class PanelSetDateDialog : MonoBehaviour
{
    public TMP_Text Text_Scenario_Name;
    public TMP_Text Text_Scenario_Date;
    
    public TMP_Text Text_Year;
    public TMP_Text Text_Month;
    public TMP_Text Text_Day;

    public Button ButtonOK;

    public Slider SliderDays;
    public Slider SliderMonths;
    public Slider SliderYears;

    public Sprite GermanSymbol;
    public Sprite AmericanSymbol;
    public Sprite RussianSymbol;

    int nYear;
    int nMonth;
    int nDay;

    bool bOnInit;

    PanelNewScenarioDialog m_PanelNewScenarioDialog;

    public void Gather( Localization Localization )
    {
        Localization.Gather( gameObject );
    }

    public void Init( PanelNewScenarioDialog _PanelNewScenarioDialog )
    {
        bOnInit = true;

        m_PanelNewScenarioDialog = _PanelNewScenarioDialog;
        m_PanelNewScenarioDialog.m_PanelMainEditScenario.Localization.TranslateStandard( gameObject );
        Text_Scenario_Name.text = m_PanelNewScenarioDialog.TMP_ScenarioNameInput.text;

        nYear = m_PanelNewScenarioDialog.m_nYear;
        nMonth = m_PanelNewScenarioDialog.m_nMonth;
        nDay = m_PanelNewScenarioDialog.m_nDay;

        // Slider value writes raise their change events, so the handlers must see bOnInit set here
        // or they would overwrite the copied date.
        bOnInit = true;

        SliderYears.value = nYear;
        SliderMonths.value = nMonth;
        SliderDays.value = nDay;

        bOnInit = false;

        ValidateDate();
    }

    public void SliderYearChanged()
    {
        if ( bOnInit == true )
            return;

        nYear = (int)SliderYears.value;
        ValidateDate();
    }

    public void SliderMonthChanged()
    {
        if ( bOnInit == true )
            return;

        nMonth = (int)SliderMonths.value;
        ValidateDate();
    }

    public void SliderDayChanged()
    {
        if ( bOnInit == true )
            return;

        nDay = (int)SliderDays.value;
        ValidateDate();
    }

    void ValidateDate()
    {
        nDay = ValidateDay( nYear, nMonth, nDay );

        Text_Scenario_Date.text = Functions.sGetDateString( nYear, nMonth, nDay );
        Text_Month.text = Functions.sGetShortMonth( nMonth );
        Text_Day.text = nDay.ToString();
        Text_Year.text = nYear.ToString();

        // The clamped day is pushed back to its slider with bOnInit set, so SliderDayChanged does
        // not run ValidateDate again.
        bOnInit = true;
        SliderDays.value = nDay;
        bOnInit = false;
    }

    int ValidateDay( int _nYear, int _nMonth, int _nDay )
    {
        int nDay = _nDay;

        // Only months 2, 4, 6, 9 and 11 limit the day; any other month keeps it unchanged.
        // Example: month 4 with day 31 gives 30.
        switch ( _nMonth )
        {
            case 2: nDay = ValidateFebruary( _nYear, _nDay ); break;

            case 4: if ( _nDay > 30 ) nDay = 30; break;
            case 6: if ( _nDay > 30 ) nDay = 30; break;

            case 9: if ( _nDay > 30 ) nDay = 30; break;
            case 11: if ( _nDay > 30 ) nDay = 30; break;

            case 1:
            case 12: break;
        }

        return nDay;
    }

    int ValidateFebruary( int _nYear, int _nDay )
    {
        int nDay = _nDay;

        // Only 1932, 1936, 1940, 1944, 1948 and 1952 allow 29 days; every other year caps February
        // at 28. So day 30 of February becomes 28 in 1941 and 29 in 1940.
        switch ( _nYear )
        {
            case 1932:
            case 1936:
            case 1940:
            case 1944:
            case 1948:
            case 1952:
                if ( _nDay > 29 )
                    nDay = 29;
                break;

            default:
                if ( _nDay > 28 )
                    nDay = 28;
                break;
        }

        return nDay;
    }

    public void ButtonOKClick()
    {
        gameObject.SetActive( false );
        // The panel is hidden before the date goes back, and the day passed has already been
        // clamped by ValidateDate.
        m_PanelNewScenarioDialog.SetDate( nYear, nMonth, nDay );
    }

    public void ButtonCancelClick()
    {
        gameObject.SetActive( false );
    }
}
