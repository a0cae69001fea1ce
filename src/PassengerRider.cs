/*
 * Represents a passenger or rider model on a vehicle. GetNationality derives its role and
 * nationality from the GameObject name and, for aiming passengers, finds the muzzle transform.
 * Hide and Show toggle every renderer, collected on first use.
 */
using System.Collections.Generic;
using UnityEngine;

internal class PassengerRider : MonoBehaviour
{
    private List<Renderer> m_aRenderer = new List<Renderer>();
    private bool m_bLoaded;
    private Types.PassengerRiderType m_passengerRiderType;
    private Types.Nationality m_nationality;
    [HideInInspector]
    public Transform Rifle_Muzzle;

   
    public bool bLoaded {
        get { return m_bLoaded; }
        set {
            m_bLoaded = value;
        }
    }
    public Types.PassengerRiderType PassengerRiderType {
        get {
            return m_passengerRiderType;
        }
    }
    public Types.Nationality Nationality {
        get {
            return m_nationality;
        }
    }
    /// <summary>
    /// Name checks run in order, so "Aiming" wins over "Driver", and "_A" wins over "_G" and "_R".
    /// When no suffix matches, the nat argument is kept. The loaded flag is reset to false.
    /// </summary>
    public void GetNationality(Types.Nationality nat) {
        m_nationality= nat;
        string name = gameObject.name;
        m_bLoaded = false;
        if (name.Contains("Aiming"))
            m_passengerRiderType = Types.PassengerRiderType.AimingPassenger;
        else
        if (name.Contains("Driver"))
            m_passengerRiderType = Types.PassengerRiderType.Driver;
        else
            m_passengerRiderType = Types.PassengerRiderType.Passenger;
        
        if (name.Contains("_A"))
            m_nationality =Types.Nationality.American;           
        else
        if (name.Contains("_G"))
            m_nationality =Types.Nationality.German;
        else
        if (name.Contains("_R"))
            m_nationality =Types.Nationality.Russian;

        if(m_passengerRiderType==Types.PassengerRiderType.AimingPassenger) {
            // Includes inactive children, so the muzzle is found even when hidden; the first match
            // is kept.
            foreach (Transform transform in GetComponentsInChildren<Transform>(true)) {
                if (transform.gameObject.name.Contains("Rifle_Muzzle")) {
                    this.Rifle_Muzzle = transform;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Collects the object's own renderer and those of active children. It runs only while the list
    /// is empty, so renderers added later are not picked up.
    /// </summary>
    void GetRenderer() {        
        Renderer r = GetComponent<Renderer>();
        m_aRenderer.Add(r);
        foreach (Renderer r2 in GetComponentsInChildren<Renderer>()) {           
            m_aRenderer.Add(r2);
        }
    }
    public void Hide() {
        if (m_aRenderer.Count == 0) {
            GetRenderer();
        }
        foreach (var r in m_aRenderer) {
            r.enabled = false;
        }
    }
    public void Show() {
        if (m_aRenderer.Count == 0) {
            GetRenderer();
        }
        foreach (var r in m_aRenderer) {
            r.enabled = true;
        }
    }
}
