/*
 * Shows a hint dialog with a title and body text until the continue button or Escape closes it.
 * The World overload also translates the panel, checks fonts and marks a dialog as open, which
 * closing clears.
 */
using UnityEngine;
using TMPro;

public class PanelHint : MonoBehaviour
    {
    public TMP_Text TitelText;
    public TMP_Text InfoText;

    World world;

    public void Init( World _world, string _sTitel, string _sInfo )
        {
        world = _world;

        world.Localization.TranslateStandard( gameObject );
        world.Localization.CheckAsianFont( TitelText );
        world.Localization.CheckAsianFont( InfoText );

        gameObject.SetActive( true );
        world.SetDialogOn();
        TitelText.text = _sTitel;
        InfoText.text = _sInfo;
        }

    /// <summary>
    /// Sets no world, so closing a panel opened only this way skips SetDialogOff.
    /// </summary>
    public void Init( string _sTitel, string _sInfo )
        {
        gameObject.SetActive( true );
        TitelText.text = _sTitel;
        InfoText.text = _sInfo;
        }

    public void ButtonContinueClick()
        {
        if( world != null )
            world.SetDialogOff();

        gameObject.SetActive( false );
        }

    private void Update()
        {
        if( gameObject.activeSelf )
            if( Input.GetKeyUp( KeyCode.Escape ) )
                ButtonContinueClick();
        }
    }
