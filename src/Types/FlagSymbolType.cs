using UnityEngine;

namespace Types {
    /// <summary>
    /// Unit symbols shown on flags. The named symbols run 0 to 8, and undefined is 10.
    /// </summary>
    public enum FlagSymbolType
    {
		AntiArmor,
		Armor,
		Artillery,
		Engineers,
		Headquarter,
		Infantry,
		MechanizedInfantry,
		SupportWeapon,
		UnknownUnit,
        undefined = 10
    }
}
