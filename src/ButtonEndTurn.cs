/*
 * Drives the end-turn and next-phase button of the game HUD. SetPhase is called with each new
 * phase: it picks the button face, enables or disables the button, shows a preview icon of the
 * phase that follows, and starts one of three looping sprite animations (AI, reload, rout phase)
 * on the shared AIAnimationImage. A one-shot next-phase animation and a short pressed flash run
 * beside them. Update advances all of these with their own countdown timers. Init must run before
 * SetPhase, since SetPhase and SetAIAnimation read the World reference it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using myFunctions;

public class ButtonEndTurn : MonoBehaviour
{
    [Header("Button")]
    public Sprite NextPhase;
    public Sprite NextPhasePressed;
    public Sprite NextPhaseDisabled;
    public Sprite RoutPhase;
    public Sprite EndTurnPhase;
    public Sprite SilentServicePhase;
    public Button NextPhaseButton;
    /// <summary>
    /// True while the one-shot next-phase animation plays; bInteractabel reports false for that
    /// whole time.
    /// </summary>
    bool m_bNextPhaseAnimation;
    float fNextPhaseAnimationAnimationTime;
    /// <summary>
    /// Seconds each next-phase frame stays up; with N sprites the animation runs about N × 0.1 s,
    /// e.g. 0.5 s for 5 sprites.
    /// </summary>
    float fNextPhaseAnimationAnimationSpeed = 0.1f;
    int NextPhaseAnimationIndex;
    bool m_bButtonPressed;
    float fButtonPressedTime;
    /// <summary>
    /// ButtonPressedImage stays visible for this many seconds after ButtonPressed.
    /// </summary>
    float fButtonPressedSpeed = 0.4f;
    public Image ButtonImage;

    [Header("NextPhase")]
    public Image NextPhaseImage;
    public Sprite NextEndTurnPhase;
    public Sprite NextRoutPhase;
    public Sprite GermanMovementPhase;
    public Sprite GermanFirePhase;
    public Sprite GermanAdvancePhase;
    public Sprite AmericanMovementPhase;
    public Sprite AmericanFirePhase;
    public Sprite AmericanAdvancePhase;
    public Sprite RussianMovementPhase;
    public Sprite RussianFirePhase;
    public Sprite RussianAdvancePhase;

    [Header("AI Animation")]
    public Image AIAnimationImage;

    /// <summary>
    /// Frames for the AI animation, picked at random each tick rather than played in order.
    /// </summary>
    public List<Sprite> aAnimationSprites = new List<Sprite>();
    [Header("Reload Animation")]
    public List<Sprite> aReloadAnimationSprites = new List<Sprite>();
    [Header("Rout Phase Animation")]
    public List<Sprite> aRoutPhaseAnimationSprites = new List<Sprite>();

    [Header("Next Phase Animation")]
    public Image NextPhaseAnimationImage;
    public List<Sprite> aNextPhaseAnimationSprites = new List<Sprite>();

    [Header("Button Pressed")]
    public Image ButtonPressedImage;

    World world;

    Types.Nationality HumanNationality;			        // the nat the human plays
    Types.Nationality CPUNationality;			        // the nat the CPU plays

    /// <summary>
    /// The Set*Animation methods keep at most one of these three on: switching one on clears the
    /// other two. All three drive AIAnimationImage and share fAnimationTime.
    /// </summary>
    bool m_bAI_Animation;
    bool m_bReload_Animation;
    bool m_bRoutPhase_Animation;

    /// <summary>
    /// Seconds per frame for the AI, reload and rout animations, about 14 frames per second.
    /// </summary>
    float fAnimationSpeed = 0.07f;
    float fAnimationTime;

    /// <summary>
    /// Last phase accepted by SetPhase; used to drop a repeated RoutPhase.
    /// </summary>
    Types.Phase m_Phase;

    int nReloadAnimation;
    int nRoutPhaseAnimation;

    /// <summary>
    /// The button counts as usable only when the Unity button is interactable and no next-phase
    /// animation is running.
    /// </summary>
    public bool bInteractabel 
    {
        get 
        {
            return NextPhaseButton.interactable && !m_bNextPhaseAnimation;
        } 
    }
    /// <summary>
    /// Starts the pressed flash. Update hides the overlay once fButtonPressedTime, counted down
    /// from 0.4 s, drops below zero. Calling it again restarts the full 0.4 s.
    /// </summary>
    public void ButtonPressed()
    {
        fButtonPressedTime = fButtonPressedSpeed;
        m_bButtonPressed = true;
        ButtonPressedImage.enabled = true;
    }
    public void Init(World _world)
    {
        ButtonPressedImage.enabled = false;
        world = _world;
    }
    /// <summary>
    /// Shows the first frame at once and arms the timer. Update then steps through the remaining
    /// frames and hides the image after the last index.
    /// </summary>
    void StartNextPhaseAnimation()
    {
        m_bNextPhaseAnimation = true;
        NextPhaseAnimationIndex = 0;
        NextPhaseAnimationImage.enabled = true;
        NextPhaseAnimationImage.sprite = aNextPhaseAnimationSprites[NextPhaseAnimationIndex];

        fNextPhaseAnimationAnimationTime = fNextPhaseAnimationAnimationSpeed;
    }

    /// <summary>
    /// bEnabled is applied first. Rally, Rout, CloseCombat and EndTurn then force the button off
    /// regardless of it. bCPU selects the AI face and AI animation in the movement, defensive fire
    /// and advance phases. The preview image shows the phase that follows: for example,
    /// PrepMovement previews DefensiveFire with the non-active player's nationality.
    /// </summary>
    public void SetPhase(Types.Phase _Phase, bool bEnabled, bool bCPU)
    {
        NextPhaseButton.interactable = bEnabled;

        // A second RoutPhase in a row only disables the button and returns. Sprites, animations
        // and m_Phase are left untouched.
        if ((_Phase == Types.Phase.RoutPhase) && (m_Phase == Types.Phase.RoutPhase))
        {
            if (world.bDebugPhases)
                Debug.Log("Button double Rout Phase");
            NextPhaseButton.interactable = false;
            return;
        }
        m_Phase = _Phase;
        // On turn 1, a rally phase for a human player is shown as Undefinde: end-turn face and AI
        // animation off. m_Phase then holds Undefinde, not RallyPhase.
        if (m_Phase == Types.Phase.RallyPhase && !world.activePlayer.bCPU && world.nAktuelTurn == 1)
            m_Phase = Types.Phase.Undefinde;

        switch (m_Phase)
        {
            // Any phase not listed gets only the bEnabled state set above.
            default:
                break;
            case Types.Phase.Undefinde:
                ButtonImage.sprite = EndTurnPhase;
                // SetAIAnimation(false) hides the shared image and plays the your-phase sound; it
                // does not clear a running reload or rout flag.
                SetAIAnimation(false);
                break;
            case Types.Phase.RallyPhase:
                ButtonImage.sprite = EndTurnPhase;
                NextPhaseButton.interactable = false;
                // No preview is set here, so NextPhaseImage keeps whatever the previous phase
                // showed.
                StartNextPhaseAnimation();
                SetReloadAnimation(true);
                break;
            case Types.Phase.PrepMovementPhase:
                if (bCPU)
                {
                    ButtonImage.sprite = SilentServicePhase;
                    SetAIAnimation(true);
                }
                else
                {
                    ButtonImage.sprite = NextPhase;
                    SetAIAnimation(false);
                }

                StartNextPhaseAnimation();
                setNextPhaseSprite(Types.Phase.DefensiveFirePhase, world.non_activePlayer.m_Nationality);
                break;
            case Types.Phase.DefensiveFirePhase:
                if (bCPU)
                {
                    ButtonImage.sprite = SilentServicePhase;
                    SetAIAnimation(true);
                }
                else
                {
                    ButtonImage.sprite = NextPhase;
                    SetAIAnimation(false);
                }

                StartNextPhaseAnimation();
                setNextPhaseSprite(Types.Phase.RoutPhase, Types.Nationality.Undefined);
                break;
            case Types.Phase.RoutPhase:
                ButtonImage.sprite = RoutPhase;
                StartNextPhaseAnimation();
                setNextPhaseSprite(Types.Phase.AdvancePhase, world.activeTurnPlayer.m_Nationality);
                // The rout animation takes over the shared image and switches the AI and reload
                // animations off.
                SetRoutPhaseAnimation(true);
                NextPhaseButton.interactable = false;

                break;
            case Types.Phase.AdvancePhase:
                if (bCPU)
                {
                    ButtonImage.sprite = SilentServicePhase;
                    SetAIAnimation(true);
                }
                else
                {
                    ButtonImage.sprite = NextPhase;
                    SetAIAnimation(false);
                }

                StartNextPhaseAnimation();
                setNextPhaseSprite(Types.Phase.EndTurnPhase, Types.Nationality.Undefined);
                break;
            case Types.Phase.CloseCombatPhase:
                // The reload loop and the next-phase animation run at the same time on different
                // images.
                SetReloadAnimation(true);
                ButtonImage.sprite = EndTurnPhase;
                StartNextPhaseAnimation();
                setNextPhaseSprite(Types.Phase.PrepMovementPhase, world.non_activePlayer.m_Nationality);
                NextPhaseButton.interactable = false;
                break;
            // No animation is started or stopped here, so anything already running on the shared
            // image keeps running.
            case Types.Phase.EndTurnPhase:
                ButtonImage.sprite = EndTurnPhase;
                NextPhaseButton.interactable = false;
                break;
        }
    }
    /// <summary>
    /// Shows a preview of the given phase on NextPhaseImage. The image is enabled for every phase
    /// except Undefinde, which hides it. For the movement, fire and advance phases the sprite
    /// depends on nat. A nationality without a case, such as Undefined, leaves the previous sprite
    /// in place.
    /// </summary>
    void setNextPhaseSprite(Types.Phase _Phase, Types.Nationality nat)
    {
        if (_Phase != Types.Phase.Undefinde)
            NextPhaseImage.enabled = true;
        switch (_Phase)
        {
            default:
                break;
            case Types.Phase.Undefinde:
                NextPhaseImage.enabled = false;
                break;
            case Types.Phase.RallyPhase:
                NextPhaseImage.sprite = NextEndTurnPhase;
                break;
            case Types.Phase.PrepMovementPhase:
                switch (nat)
                {
                    case Types.Nationality.German:
                        NextPhaseImage.sprite = GermanMovementPhase;
                        break;
                    case Types.Nationality.American:
                        NextPhaseImage.sprite = AmericanMovementPhase;
                        break;
                    case Types.Nationality.Russian:
                        NextPhaseImage.sprite = RussianMovementPhase;
                        break;
                }
                break;
            case Types.Phase.DefensiveFirePhase:
                switch (nat)
                {
                    case Types.Nationality.German:
                        NextPhaseImage.sprite = GermanFirePhase;
                        break;
                    case Types.Nationality.American:
                        NextPhaseImage.sprite = AmericanFirePhase;
                        break;
                    case Types.Nationality.Russian:
                        NextPhaseImage.sprite = RussianFirePhase;
                        break;
                }
                break;

            case Types.Phase.RoutPhase:
                NextPhaseImage.sprite = NextRoutPhase;
                break;
            case Types.Phase.AdvancePhase:
                switch (nat)
                {
                    case Types.Nationality.German:
                        NextPhaseImage.sprite = GermanAdvancePhase;
                        break;
                    case Types.Nationality.American:
                        NextPhaseImage.sprite = AmericanAdvancePhase;
                        break;
                    case Types.Nationality.Russian:
                        NextPhaseImage.sprite = RussianAdvancePhase;
                        break;
                }
                break;
            case Types.Phase.CloseCombatPhase:
                NextPhaseImage.sprite = NextEndTurnPhase;
                break;
            case Types.Phase.EndTurnPhase:
                NextPhaseImage.sprite = NextEndTurnPhase;
                break;
        }
    }
    /// <summary>
    /// Picks one frame of aAnimationSprites at random through Functions.getRandomRange, bounded by
    /// the last index, so frames appear in no fixed order.
    /// </summary>
    void AiAnmination()
    {
        int Ai_r = Functions.getRandomRange(aAnimationSprites.Count-1);
        AIAnimationImage.sprite = aAnimationSprites[Ai_r];
    }
    /// <summary>
    /// Plays the reload frames in order as a loop over indices 0..19, so aReloadAnimationSprites
    /// needs at least 20 entries. After frame 19 is shown the counter reads 20, and the next tick
    /// wraps it to 0.
    /// </summary>
    void ReloadAnmination()
    {
        if (nReloadAnimation >= 20)
        {
            nReloadAnimation = 0;
        }
        AIAnimationImage.sprite = aReloadAnimationSprites[nReloadAnimation];
        nReloadAnimation++;
    }
    /// <summary>
    /// Uses the same looping scheme for the rout frames, with 13 steps (indices 0..12); the list
    /// needs at least 13 sprites.
    /// </summary>
    void RoutPhaseAnmination()
    {
        if (nRoutPhaseAnimation >= 13)
        {
            nRoutPhaseAnimation = 0;
        }
        AIAnimationImage.sprite = aRoutPhaseAnimationSprites[nRoutPhaseAnimation];
        nRoutPhaseAnimation++;
    }
    /// <summary>
    /// Turning on resets the frame timer, so the first frame appears after 0.07 s. Turning off
    /// hides the image and plays the player-phase sound, which needs the world set by Init.
    /// </summary>
    void SetAIAnimation(bool bOn)
    {
        m_bAI_Animation = bOn;

        if(m_bAI_Animation)
        {
            AIAnimationImage.enabled = true;
            m_bRoutPhase_Animation = false;
            m_bReload_Animation = false;
            fAnimationTime = fAnimationSpeed;
        }
        else
        {
            AIAnimationImage.enabled = false;
            world.GameUI.AudioYourPlayerPhase();
        }
    }
    /// <summary>
    /// Turning on restarts the reload loop from frame 0 and stops the AI and rout loops; turning
    /// off only hides the shared image.
    /// </summary>
    void SetReloadAnimation(bool bOn)
    {
        m_bReload_Animation = bOn;

        if (m_bReload_Animation)
        {
            nReloadAnimation = 0;
            m_bAI_Animation = false;
            m_bRoutPhase_Animation = false;
            AIAnimationImage.enabled = true;
            fAnimationTime = fAnimationSpeed;
        }
        else
        {
            AIAnimationImage.enabled = false;
        }
    }
    void SetRoutPhaseAnimation(bool bOn)
    {
        m_bRoutPhase_Animation = bOn;

        if (m_bRoutPhase_Animation)
        {
            nRoutPhaseAnimation = 0;
            m_bAI_Animation = false;
            m_bReload_Animation = false;
            AIAnimationImage.enabled = true;
            fAnimationTime = fAnimationSpeed;
        }
        else
        {
            AIAnimationImage.enabled = false;
        }
    }
    /// <summary>
    /// Each animation subtracts the frame time from its timer. Once the timer is below zero, it
    /// resets to the full interval and advances one frame. Leftover time is dropped, so each
    /// animation steps at most once per Update.
    /// </summary>
    void Update()
    {

        // AI and reload are exclusive here. The rout check below is separate but shares
        // fAnimationTime; the setters turn the other flags off whenever one is switched on.
        if (m_bAI_Animation)
        {
            fAnimationTime -= Time.deltaTime;
            if (fAnimationTime < 0.0f)
            {
                fAnimationTime = fAnimationSpeed;
                AiAnmination();
            }
        }
        else if (m_bReload_Animation)
        {
            fAnimationTime -= Time.deltaTime;
            if (fAnimationTime < 0.0f)
            {
                fAnimationTime = fAnimationSpeed;
                ReloadAnmination();
            }
        }
        if (m_bRoutPhase_Animation)
        {
            fAnimationTime -= Time.deltaTime;
            if (fAnimationTime < 0.0f)
            {
                fAnimationTime = fAnimationSpeed;
                RoutPhaseAnmination();
            }
        }
        // Plays a single pass. After each index is assigned the counter advances, and once it
        // passes the last index the flag clears, the image hides and bInteractabel can return
        // true. For example, with 5 sprites the ticks assign 0..4 and it stops after about 0.5 s.
        if (m_bNextPhaseAnimation)
        {
            fNextPhaseAnimationAnimationTime -= Time.deltaTime;
            if (fNextPhaseAnimationAnimationTime < 0.0f)
            {
                fNextPhaseAnimationAnimationTime = fNextPhaseAnimationAnimationSpeed;
                NextPhaseAnimationImage.sprite = aNextPhaseAnimationSprites[NextPhaseAnimationIndex];
                NextPhaseAnimationIndex++;
                if (NextPhaseAnimationIndex > aNextPhaseAnimationSprites.Count - 1)
                {
                    NextPhaseAnimationIndex = 0;
                    m_bNextPhaseAnimation = false;
                    NextPhaseAnimationImage.enabled = false;
                }
            }
        }
        // Hides the pressed overlay once the 0.4 s countdown started by ButtonPressed runs out.
        if (m_bButtonPressed)
        {
            fButtonPressedTime -= Time.deltaTime;
            if (fButtonPressedTime < 0.0f)
            {
                m_bButtonPressed = false;
                ButtonPressedImage.enabled = false;
            }
        }
    }

}
