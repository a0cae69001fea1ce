/*
 * Empty MonoBehaviour; FlagSymbols clones prefabs carrying it, then parents and places them by
 * symbol type.
 */
using UnityEngine;

public class FlagSymbol : MonoBehaviour
{
}
