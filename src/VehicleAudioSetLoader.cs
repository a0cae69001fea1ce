/*
 * Chooses a vehicle's sound set and holds the shared passenger load and unload clips.
 * getTankAudioSet maps the military type, then weight thresholds and nationality, to a
 * VehicleAudioSetType. It returns the first entry in aVehicleAudioSets with that type. A
 * combination that matches nothing falls back to Light_Tank with a log line. If the list holds no
 * set of the resulting type, the result is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleAudioSetLoader : MonoBehaviour
{
    public AudioClip LoadHalftrack;
    public AudioClip UnLoadHalftrack;

    public AudioClip LoadTruck;
    public AudioClip UnLoadTruck;

    public VehicleAudioSet getTankAudioSet(Types.Nationality nat, float weight, Types.UnitType UnitType, Types.MilitaryType militaryType,
                                                                Types.MovementType movementType, string sDisplayName)
    {
        // Nationality movementType UnitType
        Types.VehicleAudioSetType vehicleAudioSetType = Types.VehicleAudioSetType.undefinde;
        // Only the gun-style military types below read this flag.
        bool bIsGun = (UnitType == Types.UnitType.Gun);


        switch (militaryType)
        {
            case Types.MilitaryType.ht:
                vehicleAudioSetType = Types.VehicleAudioSetType.HalfTrack;
                break;
            case Types.MilitaryType.Tt:
            case Types.MilitaryType.LT:
            case Types.MilitaryType.SPA:
                // The bounds are inclusive: weight 15 gives Very_Light_Tank and 15.5 gives
                // Light_Tank.
                if (weight <= 15f)
                { vehicleAudioSetType = Types.VehicleAudioSetType.Very_Light_Tank; }
                else { vehicleAudioSetType = Types.VehicleAudioSetType.Light_Tank; }
                break;
            case Types.MilitaryType.MT:
            case Types.MilitaryType.T:
                // German and Russian units at 30 or less get their medium set and heavier ones get
                // Heavy_Tank; American units always get the American medium set; any other
                // nationality stays undefined and falls back to Light_Tank.
                switch (nat)
                {
                    case Types.Nationality.German:
                        if (weight <= 30f) { vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_German; }
                        else { vehicleAudioSetType = Types.VehicleAudioSetType.Heavy_Tank; }
                        break;
                    case Types.Nationality.American:
                        vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_American;
                        break;
                    case Types.Nationality.Russian:
                        if (weight <= 30f) { vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_Russian; }
                        else { vehicleAudioSetType = Types.VehicleAudioSetType.Heavy_Tank; }
                        break;
                }
                break;
            case Types.MilitaryType.AG:
            case Types.MilitaryType.TD:
                // Up to 10 gives Very_Light_Tank, above 10 and up to 18 gives the nation's medium
                // set, and above 18 gives Heavy_Tank for every nationality; a weight of 12 for a
                // German unit gives Medium_Tank_German.
                if (weight <= 10f) { vehicleAudioSetType = Types.VehicleAudioSetType.Very_Light_Tank; }
                else if (weight <= 18f)
                {
                    switch (nat)
                    {
                        case Types.Nationality.German:
                            vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_German;
                            break;
                        case Types.Nationality.American:
                            vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_American;
                            break;
                        case Types.Nationality.Russian:
                            vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_Russian;
                            break;
                    }
                }
                else { vehicleAudioSetType = Types.VehicleAudioSetType.Heavy_Tank; }
                break;
            case Types.MilitaryType.HT:
                // Only Russian heavy tanks get a separate set; a nationality not listed stays
                // undefined.
                switch (nat)
                {
                    case Types.Nationality.German:
                        vehicleAudioSetType = Types.VehicleAudioSetType.Heavy_Tank;
                        break;
                    case Types.Nationality.American:
                        vehicleAudioSetType = Types.VehicleAudioSetType.Heavy_Tank;
                        break;
                    case Types.Nationality.Russian:
                        vehicleAudioSetType = Types.VehicleAudioSetType.Heavy_Tank_Russian;
                        break;
                }
                break;
            case Types.MilitaryType.tr:
                // The bound is strict here: 2.9 gives Jeep and exactly 3 gives Truck.
                if (weight < 3f)
                { vehicleAudioSetType = Types.VehicleAudioSetType.Jeep; }
                else { vehicleAudioSetType = Types.VehicleAudioSetType.Truck; }
                break;
            case Types.MilitaryType.Car:
                vehicleAudioSetType = Types.VehicleAudioSetType.Jeep;
                break;
            case Types.MilitaryType.AC:
                // Armoured cars with truck-style movement follow the truck weight rule; all other
                // armoured cars get Armored_Car.
                if (movementType == Types.MovementType.TruckType)
                {
                    if (weight < 3f)
                    { vehicleAudioSetType = Types.VehicleAudioSetType.Jeep; }
                    else { vehicleAudioSetType = Types.VehicleAudioSetType.Truck; }
                }
                else { vehicleAudioSetType = Types.VehicleAudioSetType.Armored_Car; }
                break;
            case Types.MilitaryType.SC:
                vehicleAudioSetType = Types.VehicleAudioSetType.Armored_Car;
                break;
            case Types.MilitaryType.AA:
            case Types.MilitaryType.MTR:
            case Types.MilitaryType.AT:
            case Types.MilitaryType.ART:
                // Units whose UnitType is Gun get the Gun set; self-propelled versions use their
                // nation's medium tank set.
                if (bIsGun)
                { vehicleAudioSetType = Types.VehicleAudioSetType.Gun; }
                else
                {
                    switch (nat)
                    {
                        case Types.Nationality.German: vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_German; break;
                        case Types.Nationality.American: vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_American; break;
                        case Types.Nationality.Russian: vehicleAudioSetType = Types.VehicleAudioSetType.Medium_Tank_Russian; break;
                    }
                }
                break;

            default:
                break;
        }

        
        // sDisplayName is used only in this log line.
        if (vehicleAudioSetType == Types.VehicleAudioSetType.undefinde)
        {
            Debug.Log("Not Found " + sDisplayName + " " + militaryType.ToString());
            vehicleAudioSetType = Types.VehicleAudioSetType.Light_Tank;
        }

        foreach (VehicleAudioSet v in aVehicleAudioSets)
        {
            // When several entries share a type, the first one in list order is returned.
            if (v.vehicleAudioSetType == vehicleAudioSetType)
            {
                return v;
            }
        }

        return null;
    }//getTankAudioSet





    /// <summary>
    /// Searched in order by getTankAudioSet, so the order of entries decides which duplicate is
    /// returned.
    /// </summary>
    public List<VehicleAudioSet> aVehicleAudioSets = new List<VehicleAudioSet>();
}
