/*
 * Holds paired Inspector lists of prefabs for each kind of terrain object, one with the normal
 * look and one with the fog look, and creates instances from them. SetTree turns one stored record
 * of strings into a placed object. It parses the ID, position, rotation, type and hexside, picks
 * the lists by type, and uses the map loader's edit flag to choose between the normal and fog list
 * before calling Init or InitBocage on the new instance. The getRandom methods pick a random
 * entry, all but the shell-hole picker from the fog lists, and write the chosen index into its
 * nID.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeManager : MonoBehaviour
{
	public Material FogTreeMaterial;
	public Material FogRockMaterial;
	public Material FogBrushMaterial;
	public Material FogBuildingMaterial;

	[Header("Hamada ")]
	public List<Tree> aHamada_Prefabs = new List<Tree>();
	[Header("Hamada Fog")]
	public List<Tree> aHamada_FogPrefabs = new List<Tree>();
	[Header("Cactus ")]
	public List<Tree> aCactus_Prefabs = new List<Tree>();
	[Header("Cactus Fog")]
	public List<Tree> aCactus_FogPrefabs = new List<Tree>();
	[Header("Bocage Trees")]
	public List<Tree> aBocageTree_Prefabs = new List<Tree>();
	[Header("Bocage Fog Trees")]
	public List<Tree> aBocageTree_FogPrefabs = new List<Tree>();
	[Header("Woods Trees")]
	public List<Tree> aWoodsTree_Prefabs = new List<Tree>();
	[Header("Woods Fog Trees")]
	public List<Tree> aWoodsTree_FogPrefabs = new List<Tree>();
	[Header("Birchs Trees")]
	public List<Tree> aBirchsTree_Prefabs = new List<Tree>();
	[Header("Birchs Fog Trees")]
	public List<Tree> aBirchsTree_FogPrefabs = new List<Tree>();
	[Header("Orchard Trees")]
	public List<Tree> aOrchardTree_Prefabs = new List<Tree>();
	[Header("Orchard Fog Trees")]
	public List<Tree> aOrchardTree_FogPrefabs = new List<Tree>();
	[Header("Rocks ")]
	public List<Tree> aRock_Prefabs = new List<Tree>();
	[Header("Rocks Fog")]
	public List<Tree> aRock_FogPrefabs = new List<Tree>();
	[Header("Brush ")]
	public List<Tree> aBrush_Prefabs = new List<Tree>();
	[Header("Brush Fog")]
	public List<Tree> aBrush_FogPrefabs = new List<Tree>();
	[Header("ShellHole ")]
	public List<Tree> aShellHole_Prefabs = new List<Tree>();
	[Header("ShellHole Fog")]
	public List<Tree> aShellHole_FogPrefabs = new List<Tree>();
	[Header("Debris ")]
	public List<Tree> aDebris_Prefabs = new List<Tree>();
	[Header("Debris Fog")]
	public List<Tree> aDebris_FogPrefabs = new List<Tree>();
	[Header("Reed")]
	public List<Tree> aReed_Prefabs = new List<Tree>();
	[Header("Reed Fog")]
	public List<Tree> aReed_FogPrefabs = new List<Tree>();
	[Header("Mud")]
	public List<Tree> aMud_Prefabs = new List<Tree>();
	[Header("Mud Fog ")]
	public List<Tree> aMud_FogPrefabs = new List<Tree>();
	[Header("Graveyard")]
	public List<Tree> aGrave_Prefabs = new List<Tree>();
	[Header("Graveyard Fog")]
	public List<Tree> aGrave_FogPrefabs = new List<Tree>();

	// ######## Fog ########

	public Tree getRandomBocageTree()
	{
		// With int bounds, Random.Range excludes the upper bound, so four prefabs give nNumber 0
		// to 3. An empty list gives 0, and the indexer then throws.
		int nNumber = Random.Range(0, aBocageTree_FogPrefabs.Count - 0);

		Tree tree = aBocageTree_FogPrefabs[nNumber];
		// Tree is a Unity object, so this writes nID onto the stored prefab itself, and the value
		// stays there until the next pick from this list.
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomWoodsTree()
	{
		int nNumber = Random.Range(0, aWoodsTree_FogPrefabs.Count - 0);

		Tree tree = aWoodsTree_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomBirchsTree()
	{
		int nNumber = Random.Range(0, aBirchsTree_FogPrefabs.Count - 0);

		Tree tree = aBirchsTree_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomOrchardTree()
	{
		int nNumber = Random.Range(0, aOrchardTree_FogPrefabs.Count - 0);

		Tree tree = aOrchardTree_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomRock()
	{
		int nNumber = Random.Range(0, aRock_FogPrefabs.Count - 0);

		Tree tree =  aRock_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomCactus()
	{
		int nNumber = Random.Range(0, aCactus_FogPrefabs.Count - 0);

		Tree tree = aCactus_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomHamada()
	{
		int nNumber = Random.Range(0, aHamada_FogPrefabs.Count - 0);

		Tree tree = aHamada_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomBrush()
	{
		int nNumber = Random.Range(0, aBrush_FogPrefabs.Count - 0);

		Tree tree = aBrush_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomShellHole()
	{
		// This picker reads the normal shell-hole list rather than its fog list.
		int nNumber = Random.Range(0, aShellHole_Prefabs.Count - 0);

		Tree tree = aShellHole_Prefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomDebris()
	{
		int nNumber = Random.Range(0, aDebris_FogPrefabs.Count - 0);

		Tree tree = aDebris_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomMarsh()
	{
		// The marsh picker draws from the reed fog list.
		int nNumber = Random.Range(0, aReed_FogPrefabs.Count - 0);

		Tree tree = aReed_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomMud()
	{
		int nNumber = Random.Range(0, aMud_FogPrefabs.Count - 0);

		Tree tree = aMud_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	public Tree getRandomGrave()
	{
		int nNumber = Random.Range(0, aGrave_FogPrefabs.Count - 0);

		Tree tree = aGrave_FogPrefabs[nNumber];
		tree.nID = nNumber;
		return tree;
	}

	// ######## Set Tree for 1st time ########

	public void SetTree(Hex h, string sID, string sX, string sY, string sZ, string sEulerRotation, string sTreeType, string sSelectedHexside, MapLoader mapLoader, Vector3 m_Shift)
	{
		// Parses one stored object record and places it. m_Shift offsets the stored position: a
		// stored (10, 0, 5) with a shift of (100, 0, 0) lands at (110, 0, 5).
		float euler = 0;
		int nID = myFunctions.Functions.StringToInt(sID);
		Vector3 pos = myFunctions.Functions.StringToVector3(sX, sY, sZ);
		pos += m_Shift;

		// The type and hexside are stored as integers and cast straight to the enums. A type that
		// matches no case leaves the switch without placing anything.
		Types.TreeType treeType = (Types.TreeType)myFunctions.Functions.StringToInt(sTreeType);
		euler = myFunctions.Functions.StringToFloat(sEulerRotation);
		Types.SelectedHexside sh = (Types.SelectedHexside)myFunctions.Functions.StringToInt(sSelectedHexside);
		Tree tree = null;

		switch (treeType)
		{
			case Types.TreeType.WoodsTree:
				// Only the upper bound is tested, and only against the normal list. With three
				// woods prefabs, nID 3 gives 3 > 2, so it logs 3, and the inner break leaves the
				// whole switch without placing anything.
				if (nID > aWoodsTree_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				// Outside the map or scenario editor the normal prefab is used. Inside the editor
				// the fog prefab with the same index is used instead.
				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aWoodsTree_Prefabs[nID];
				else
					tree = aWoodsTree_FogPrefabs[nID];
				// Instantiate clones the chosen prefab, and Init runs on the clone with the index,
				// hex, rotation and shifted position.
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				break;
			case Types.TreeType.BocageTree:
				if (nID > aBocageTree_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aBocageTree_Prefabs[nID];
				else
					tree = aBocageTree_FogPrefabs[nID];
				// Bocage pieces go through InitBocage, which also receives a false flag and the
				// hexside parsed above.
				Instantiate(tree).InitBocage(nID, mapLoader, h, euler, pos, false, sh);
				break;
			case Types.TreeType.BirchsTree:
				if (nID > aBirchsTree_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aBirchsTree_Prefabs[nID];
				else
					tree = aBirchsTree_FogPrefabs[nID];
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				break;
			case Types.TreeType.OrchardTree:
				if (nID > aOrchardTree_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aOrchardTree_Prefabs[nID];
				else
					tree = aOrchardTree_FogPrefabs[nID];
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				break;
			case Types.TreeType.Rock:
				if (nID > aRock_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aRock_Prefabs[nID];
				else
					tree = aRock_FogPrefabs[nID];
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				break;
			case Types.TreeType.Hamada:
				if (nID > aHamada_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}

				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aHamada_Prefabs[nID];
				else
					tree = aHamada_FogPrefabs[nID];
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				break;
			case Types.TreeType.Cactus:
				if (nID > aCactus_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}

				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aCactus_Prefabs[nID];
				else
					tree = aCactus_FogPrefabs[nID];
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				break;
			case Types.TreeType.Brush:
				if (nID > aBrush_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}

				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aBrush_Prefabs[nID];
				else
					tree = aBrush_FogPrefabs[nID];
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				break;
			case Types.TreeType.ShellHole:
				if (nID > aShellHole_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				// Shell holes always place the normal prefab. Outside the editor, a fog prefab
				// with the same index is also placed at the same position, giving two objects.
				// Inside the editor only the normal one appears.
				tree = aShellHole_Prefabs[nID];
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				if (!mapLoader.bIsMapOrScenarioEdit)
					Instantiate(aShellHole_FogPrefabs[nID]).Init(nID, mapLoader, h, euler, pos);

				break;
			case Types.TreeType.Debris:
				// Debris, marsh and mud log and skip IDs beyond the normal list like the other kinds.
				if (nID > aDebris_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				// Debris, reed and mud each place exactly one instance in either mode; the edit
				// flag only decides which list it comes from.
				if (!mapLoader.bIsMapOrScenarioEdit)
				{
					tree = aDebris_Prefabs[nID];
					Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				}
				else
				{
					Instantiate(aDebris_FogPrefabs[nID]).Init(nID, mapLoader, h, euler, pos);
				}

				break;
			case Types.TreeType.Marsh:
				if (nID > aReed_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				if (!mapLoader.bIsMapOrScenarioEdit)
				{
					tree = aReed_Prefabs[nID];
					Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				}
				else
				{
					Instantiate(aReed_FogPrefabs[nID]).Init(nID, mapLoader, h, euler, pos);
				}

				break;
			case Types.TreeType.Mud:
				if (nID > aMud_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}
				if (!mapLoader.bIsMapOrScenarioEdit)
				{
					tree = aMud_Prefabs[nID];
					Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				}
				else
				{
					tree = aMud_FogPrefabs[nID];
					Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				}
				break;
			case Types.TreeType.Grave:
				if (nID > aGrave_Prefabs.Count - 1)
				{
					Debug.Log(nID);
					break;
				}

				if (!mapLoader.bIsMapOrScenarioEdit)
					tree = aGrave_Prefabs[nID];
				else
					tree = aGrave_FogPrefabs[nID];
				Instantiate(tree).Init(nID, mapLoader, h, euler, pos);
				break;
		}
	}
}
