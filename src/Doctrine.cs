/*
 * A doctrine button is bound to a UI unit element, and Init sets which of three modes it runs in.
 * In vehicle mode it only holds child Doctrine entries, numbers them by weapon index and hides
 * them. In weapon mode it shows a weapon's name and repair state and reads or writes the doctrine
 * slot chosen by nWeaponNumber. In infantry mode it shows a load button when the counter can board
 * a friendly vehicle in its hex. SetCounter binds a counter and refreshes the display, and
 * SetDoctrineType writes to the counter and then calls SetCounter again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Doctrine : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Child entries used in vehicle mode. Init numbers them 0 to Length-1, so every slot must be
    /// assigned.
    /// </summary>
    public Doctrine[] aDoctrine = new Doctrine[5];
	public TMP_Text TMP_Name;
    public Image ButtonImage;
	public Image ButtonLoadImage;
	public Repair Repair;

	private UnitElement m_UnitElement;
	private Counter m_Counter;

		public UnityEvent rightClick;
    	public UnityEvent leftClick;

	public Sprite GreenSprite;
	public Sprite RedSprite;
	public Sprite YellowSprite;

	private bool m_bActive;
	private bool m_bIsVehicle;
	private bool m_bIsWeapon;
    /// <summary>
    /// Chosen by the parent vehicle entry's Init; it selects which Weapon_N_DoctrineType is read or
    /// written, and defaults to 0.
    /// </summary>
    private int nWeaponNumber;
    private bool bShowRepair;

	/// <summary>
	/// Acts only when the counter's hex holds a friendly vehicle that is not a gun. The counter is
	/// loaded into that vehicle. In play, a sound plays and the vehicle is activated again; in the
	/// editor, the units panel for the hex is refreshed.
	/// </summary>
	public void LoadButtonClick()
	{
		if (this.m_Counter.actualCounterHex.bHasFriendly_VehicleNotGun(this.m_Counter.Fraction))
		{
			Counter tank = this.m_Counter.actualCounterHex.TheVehicleInHex;
			tank.Load(this.m_Counter);

			if (this.m_Counter.world.bIsScenarioEdit == false)
			{
				this.m_Counter.world.GameUI.AudioPlayDismount();

                // An already active vehicle is deactivated first, so the activation below runs
                // again with the passenger loaded.
                if (tank.bIsActiv)this.m_Counter.world.activeCounter.DeActivate(tank);

                this.m_Counter.world.activeCounter.ActivateTheVehicle(tank);
 			}
			else
			{
				this.m_UnitElement.m_PanelUnits.SetHexScenarioEditUnits(this.m_Counter.actualCounterHex, false);
			}

		}
	}


    public void OnPointerClick(PointerEventData eventData)
	{
		
    }

	public bool bIsActive
	{
		get
		{
			return this.m_bActive;
		}
	}

	public int nGetActiveDoctrin()
	{
		return 0;
	}

    public bool bHasPassengers
	{
		get
		{
			return this.m_Counter.bHasLoadedPassengers;
		}
	}

  public int nLoadedPassengers
	{
		get
		{
			return this.m_Counter.nLoadedPassengers;
		}
	}


    /// <summary>
    /// Every entry ends hidden; SetCounter and Show fill it in and display it later.
    /// </summary>
    public void Init(UnitElement u, bool _bIsVehicle, bool _bIsWeapon)
    {
        this.m_bIsVehicle = _bIsVehicle;
		this.m_bIsWeapon = _bIsWeapon;
		this.m_UnitElement = u;

		if (this.m_bIsVehicle)
		{
			for (int i = 0; i < this.aDoctrine.Length; i++)
			{
				this.aDoctrine[i].nWeaponNumber = i;
			}
		}

		this.Hide();
        
    }

    public void Show()
    {
		this.m_bActive = true;
        this.gameObject.SetActive(true);
    }
   
	public void Hide()
	{
		this.m_bActive = false;
        this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Vehicle mode only hides the children. Weapon mode asks Repair whether to show repair, which
	/// turns the name white instead of black, then sets the weapon name. Infantry mode enables the
	/// load image only for a counter that is not broken, desperate or stunned and that bCanBeLoaded
	/// accepts.
	/// </summary>
	public void SetCounter(Counter c)
	{
		this.m_Counter = c;
		if (this.m_bIsVehicle)
		{
			foreach (Doctrine d in this.aDoctrine)

			{
				d.Hide();
            }
        }
        else
        {
            if (this.m_bIsWeapon)
            {
				this.bShowRepair = this.Repair.SetCounter(this.m_Counter, this.nWeaponNumber);
				if(this.bShowRepair)
				{
					this.TMP_Name.color = Color.white;
				}
				else
				{
					this.TMP_Name.color = Color.black;
				}

                this.TMP_Name.text = m_Counter.GetWeaponNameForDoctrine(this.nWeaponNumber);
                switch (this.nWeaponNumber)
                {
                    case 0:
						Types.DoctrineType dt0 = this.m_Counter.Weapon_0_DoctrineType;
                        break;
                    case 1:
						Types.DoctrineType dt1 = this.m_Counter.Weapon_1_DoctrineType;
                        break;
                    case 2:
						Types.DoctrineType dt2 = this.m_Counter.Weapon_2_DoctrineType;
                        break;
                    case 3:
						Types.DoctrineType dt3 = this.m_Counter.Weapon_3_DoctrineType;
                        break;
                    case 4:
						Types.DoctrineType dt4 = this.m_Counter.Weapon_4_DoctrineType;
                        break;
                } 

            }
            else
            {
				if(this.m_Counter.bIsBroken_OR_Desperate_OR_StunShock)
				{
					this.ButtonLoadImage.enabled = false;
				}
				else if (this.m_Counter.bCanBeLoaded() )
				{
					this.ButtonLoadImage.enabled = true;
				}
				else
				{
					this.ButtonLoadImage.enabled = false;
				}
            }
        }


	}

    private void Change_IFT_Doctrin()
    {
        
    }

    private void Change_Weapon_Doctrin()
    {
    }

	public void RightClick()
	{
	}

	public void LeftClick()
	{
	}

	/// <summary>
	/// Ignored in vehicle mode. In weapon mode, weapon numbers outside 0 to 4 write nothing.
	/// Infantry accepts a change only for a non-leader that is not broken, desperate or stunned.
	/// After a write, SetCounter refreshes the display.
	/// </summary>
	public void SetDoctrineType(Types.DoctrineType dt)
	{
		if (this.m_bIsVehicle == false)
        {
            if (this.m_bIsWeapon)
            {
                switch(this.nWeaponNumber)
                {
                    case 0:
						this.m_Counter.Weapon_0_DoctrineType = dt;
                        break;
                    case 1:
						this.m_Counter.Weapon_1_DoctrineType = dt;
                        break;
                     case 2:
						this.m_Counter.Weapon_2_DoctrineType = dt;
                        break;
                    case 3:
						this.m_Counter.Weapon_3_DoctrineType = dt;
                        break;
                    case 4:
						this.m_Counter.Weapon_4_DoctrineType = dt;
                        break;
                }
                this.SetCounter(this.m_Counter);
            }
			else if (this.m_Counter.bIsLeader == false &&
				this.m_Counter.bIsBroken_OR_Desperate_OR_StunShock == false )
			{
				this.m_Counter.Infantry_DoctrineType = dt;
				this.SetCounter(this.m_Counter);
			}
		}

	}

    /// <summary>
    /// Returns true whenever no doctrine applies: vehicle mode, a weapon number outside 0 to 4,
    /// leaders, and broken, desperate or stunned counters. Callers therefore treat these cases as
    /// already matching.
    /// </summary>
    public bool IsSameDoctrineType(Types.DoctrineType dt)
    {
        if (this.m_bIsVehicle == false)
        {
            if (this.m_bIsWeapon)
            {
                switch(this.nWeaponNumber)
                {
                    case 0:
                        return this.m_Counter.Weapon_0_DoctrineType == dt;
                    case 1:
                        return this.m_Counter.Weapon_1_DoctrineType == dt;
                     case 2:
                        return this.m_Counter.Weapon_2_DoctrineType == dt;
                    case 3:
                        return this.m_Counter.Weapon_3_DoctrineType == dt;
                    case 4:
                        return this.m_Counter.Weapon_4_DoctrineType == dt;
                }
            }
			else if (this.m_Counter.bIsLeader == false &&
				this.m_Counter.bIsBroken_OR_Desperate_OR_StunShock == false )
			{
                Types.DoctrineType _Infantry_DoctrineType  = this.m_Counter.Infantry_DoctrineType;
                return (_Infantry_DoctrineType == dt);
			}
		}

        return true;
    }

}
