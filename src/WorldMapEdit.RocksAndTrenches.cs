/*
 * Places, rebuilds and removes the scattered objects that make a hex read as cactus, hamada, rock,
 * brush, shell-hole or debris ground, and swaps whole trench tiles in and out. Each prop terrain
 * follows one chain: Set vets or clears the hex, stamps its terrain type, then calls a SetOne
 * placer a random number of times; the placer picks a random prefab, samples a spot in a disk
 * around the hex centre, rejects spots that overlap props, roads or paths through physics sphere
 * tests, and instantiates under TreesFolder. Placed objects are tracked in both the hex's aTrees
 * and MapLoader.aTrees, and the Remove methods empty both. Replace methods rerun Set only on a
 * populated hex of the matching type. Trenches hold one tile per hex, and setting one also
 * rebuilds adjacent trench tiles.
 */
using myFunctions;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class WorldMapEdit : MonoBehaviour
{
    #region Tree
        /// <summary>
        /// Returns one placed cactus for hex h, or null when no free spot turns up. The depression
        /// flag is tested before the hill flag, so a hex flagged as both uses the bottom branch.
        /// Only the hill branch casts a ray to reach the slope surface and tilt the cactus to match
        /// it. The other two branches keep the sampled spot at the hex centre's height.
        /// </summary>
        private Tree SetOneCactus(Hex h, bool bIsOnHill, bool bIsInDepression)
        {
            Tree pPrefabTreeToInstantiate = null;
            float yOnHillOffset = 0.0f;
            // A negative offset shrinks the clearance sphere against rocks: a prefab with Radius
            // 0.5 is tested with a 0.4 sphere, so cacti may sit slightly closer to rocks than
            // their own radius.
            float radiusOffset = -0.1f;
            if (bIsOnHill || bIsInDepression)
            {
                //We will mesure to place the tree
                if (!bIsInDepression) //mesure from top 
                {
                    Vector3 v3Pos;
                    int retry = 0;
                    float distMax = 5.9f; //max distance in a circle to select a random spot
                    RaycastHit hit;
                    // Each pass draws a new prefab as well as a new spot, so the radius in the
                    // exit test always belongs to the prefab that is finally kept. The loop
                    // repeats while the clearance sphere touches the rock layer, or while a 0.15
                    // sphere touches a road or path.
                    do
                    {
                        pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomCactus();

                        // The guard runs before sampling. Passes with retry 0 through 1000 each
                        // test a spot, which makes 1001 candidates. The next pass returns null
                        // with nothing instantiated, and the caller drops the null.
                        if (retry > 1000)
                        {
                            return null;
                        }

                        // insideUnitCircle returns a point in the unit disk, and its y component
                        // becomes the world z offset. Scaled by 5.9, every candidate lies within
                        // 5.9 units of the hex centre on the XZ plane.
                        Vector3 v = Random.insideUnitCircle * distMax;
                        v3Pos = h.getCenter();
                        v3Pos.x += v.x;
                        v3Pos.z += v.y;
                        v3Pos.y += yOnHillOffset;

                        // The ray starts at the sampled spot and looks down up to 15 units on the
                        // hill layer. On a hit the spot snaps to the slope surface. On a miss the
                        // flat sample is kept and hit carries no collider.
                        if (Physics.Raycast(v3Pos, Vector3.down, out hit, 15, HillLayerMask))
                        {
                            v3Pos = hit.point;
                        }
                        retry++;
                    } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));


                    if (pPrefabTreeToInstantiate != null)
                    {
                        // The clone is registered in MapLoader.aTrees before it is positioned. The
                        // caller adds it to the hex's own list.
                        Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                        this.MapLoader.aTrees.Add(pTreeInstance);
                        // Placement uses the accepted v3Pos. Tilt uses the last raycast hit, or
                        // stays upright if the final sample's ray missed.
                        pTreeInstance.transform.position = v3Pos;

                        // FromToRotation turns the model's up axis onto the surface normal. A miss
                        // gives the identity rotation, so the model stays upright.
                        pTreeInstance.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.collider != null ? hit.normal : Vector3.up);
                        // A tilted model is spun about its own tilted Y axis, so its random
                        // heading keeps the slope alignment. In that case fEulerRotation is left
                        // unset. Otherwise the yaw chosen by setRandomRotationY is stored in
                        // fEulerRotation.
                        if (pTreeInstance.transform.rotation.x != 0)
                        {
                            pTreeInstance.transform.Rotate(0f, UnityEngine.Random.Range(0f, 360f), 0f, Space.Self); // random rotation 
                        }
                        else
                        {
                            pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                        }

                        // Assigning transform.parent keeps the world position in Unity, so
                        // parenting after placement does not move the model.
                        pTreeInstance.transform.parent = TreesFolder.transform;

                        return pTreeInstance;
                    }
                    return null;
                }
                else //from the bottom
                {
                    // No ray is cast in the bottom branch, so the cactus stands at the sampled
                    // spot at the centre's height.
                    Vector3 v3Pos = new Vector3(0, 0, 0);
                    int retry = 0;
                    float distMax = 5.9f; //max distance in a circle to select a random spot
                    do
                    {
                        pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomCactus();
                        if (retry > 1000)
                        {
                            return null;
                        }

                        Vector3 v = Random.insideUnitCircle * distMax;
                        v3Pos = h.getCenter();
                        v3Pos.x += v.x;
                        v3Pos.z += v.y;
                        v3Pos.y -= yOnHillOffset;
                        retry++;
                    } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));


                    if (pPrefabTreeToInstantiate != null)
                    {
                        Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                        pTreeInstance.transform.position = v3Pos;
                        pTreeInstance.transform.parent = TreesFolder.transform;
                        pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);

                        this.MapLoader.aTrees.Add(pTreeInstance);
                        return pTreeInstance;
                    }
                    return null;
                }
            }
            else
            {
                // Flat ground uses the same sampling and overlap tests as the other branches, with
                // no ray and no tilt.
                Vector3 v3Pos = new Vector3(0, 0, 0);
                int retry = 0;
                float distMax = 5.9f; //max distance in a circle to select a random spot
                do
                {
                    pPrefabTreeToInstantiate = this.MapLoader.TreeManager.getRandomCactus();

                    if (retry > 1000)
                    {
                        return null;
                    }

                    Vector3 v = Random.insideUnitCircle * distMax;
                    v3Pos = h.getCenter();
                    v3Pos.x += v.x;
                    v3Pos.z += v.y;
                    v3Pos.y += yOnHillOffset;
                    retry++;
                } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));

                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);

                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                    return pTreeInstance;
                }
                return null;
            }
        }

        /// <summary>
        /// Has no effect unless the hex is Hamada. When it is, the hex becomes Clear and every
        /// object on it is dropped from MapLoader.aTrees, has its collider switched off, and is
        /// destroyed.
        /// </summary>
        public void RemoveHamada(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Hamada)
            {
                // Objects are gathered into a separate list so h.aTrees can be emptied before any
                // Destroy call. Unity's Destroy takes effect at the end of the frame, so the
                // objects stay in the scene until then.
                List<Tree> treesToDestroy = new List<Tree>();
                h.terrainType = Types.TerrainType.Clear;
                foreach (Tree t in h.aTrees)
                {
                    this.MapLoader.aTrees.Remove(t);
                    t.ColliderOff();
                    treesToDestroy.Add(t);
                }
                h.aTrees.Clear();
                foreach (Tree t in treesToDestroy)
                {
                    Destroy(t.gameObject);
                }
            }
        }
        /// <summary>
        /// Gives a populated hamada hex a fresh random layout. An empty hamada hex, or a hex of any
        /// other type, is left alone.
        /// </summary>
        private void ReplaceHamada(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Hamada)
            {
                if (h.aTrees.Count > 0)
                {
                    SetHamada(h);
                }
            }
        }
        /// <summary>
        /// Turns the hex into hamada ground. There is no RejectForTerrain check, and the method
        /// always returns true.
        /// </summary>
        private bool SetHamada(Hex h)
        {
            bool bIsOnHill = h.bIsHill;
            bool bIsInDepression = h.bIsDepression;

            // Without slopes, both flags are forced off, so every rock goes through the flat
            // branch of SetOneHamada.
            if (!h.bHasSlopes)
            {
                bIsOnHill = false;
                bIsInDepression = false;
            }
            // The type is assigned after SetClear, so the hex ends up marked Hamada.
            SetClear(h);
            h.terrainType = Types.TerrainType.Hamada;
            // Random.Range with ints excludes the maximum, so the count is 40 to 59 attempts.
            // Attempts that return null are skipped, so the hex can hold fewer rocks.
            int rockCount = Random.Range(40, 60);
            for (int i = 0; i < rockCount; i++)
            {
                Tree rockTree = SetOneHamada(h, bIsOnHill, bIsInDepression);
                if (rockTree != null)
                {
                    h.aTrees.Add(rockTree);
                    rockTree.getCollider();
                }
            }
            return true;
        }
        /// <summary>
        /// Works like SetOneCactus, with the same branch order, 5.9-unit disk, -0.1 clearance
        /// offset and 1001-spot limit. The difference is that it draws its prefabs from
        /// getRandomHamada.
        /// </summary>
        private Tree SetOneHamada(Hex h, bool bIsOnHill, bool bIsInDepression)
        {
            Tree pPrefabTreeToInstantiate = null;
            float yOnHillOffset = 0.0f;
            float radiusOffset = -0.1f;
            if (bIsOnHill || bIsInDepression)
            {
                //We will mesure to place the tree
                if (!bIsInDepression) //mesure from top 
                {
                    Vector3 v3Pos;
                    int retry = 0;
                    float distMax = 5.9f; //max distance in a circle to select a random spot
                    RaycastHit hit;
                    do
                    {
                        pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomHamada();

                        if (retry > 1000)
                        {
                            return null;
                        }

                        Vector3 v = Random.insideUnitCircle * distMax;
                        v3Pos = h.getCenter();
                        v3Pos.x += v.x;
                        v3Pos.z += v.y;
                        v3Pos.y += yOnHillOffset;

                        // Same downward 15-unit probe on the hill layer as in the cactus hill
                        // branch. The last probe's result also decides the tilt applied after the
                        // loop.
                        if (Physics.Raycast(v3Pos, Vector3.down, out hit, 15, HillLayerMask))
                        {
                            v3Pos = hit.point;
                        }
                        retry++;
                    } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));


                    if (pPrefabTreeToInstantiate != null)
                    {
                        Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                        this.MapLoader.aTrees.Add(pTreeInstance);
                        // Position and tilt follow the same rules as in the cactus hill branch.
                        pTreeInstance.transform.position = v3Pos;

                        pTreeInstance.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.collider != null ? hit.normal : Vector3.up);
                        if (pTreeInstance.transform.rotation.x != 0)
                        {
                            pTreeInstance.transform.Rotate(0f, UnityEngine.Random.Range(0f, 360f), 0f, Space.Self); // random rotation 
                        }
                        else
                        {
                            pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                        }

                        pTreeInstance.transform.parent = TreesFolder.transform;

                        return pTreeInstance;
                    }
                    return null;
                }
                else //from the bottom
                {
                    // Bottom branch: no probe, so the rock keeps the centre's height and an
                    // upright random yaw.
                    Vector3 v3Pos = new Vector3(0, 0, 0);
                    int retry = 0;
                    float distMax = 5.9f; //max distance in a circle to select a random spot
                    do
                    {
                        pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomHamada();
                        if (retry > 1000)
                        {
                            return null;
                        }

                        Vector3 v = Random.insideUnitCircle * distMax;
                        v3Pos = h.getCenter();
                        v3Pos.x += v.x;
                        v3Pos.z += v.y;
                        v3Pos.y -= yOnHillOffset;
                        retry++;
                    } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));


                    if (pPrefabTreeToInstantiate != null)
                    {
                        Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                        pTreeInstance.transform.position = v3Pos;
                        pTreeInstance.transform.parent = TreesFolder.transform;
                        pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);

                        this.MapLoader.aTrees.Add(pTreeInstance);
                        return pTreeInstance;
                    }
                    return null;
                }
            }
            else
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                int retry = 0;
                float distMax = 5.9f; //max distance in a circle to select a random spot
                do
                {
                    pPrefabTreeToInstantiate = this.MapLoader.TreeManager.getRandomHamada();

                    if (retry > 1000)
                    {
                        return null;
                    }

                    Vector3 v = Random.insideUnitCircle * distMax;
                    v3Pos = h.getCenter();
                    v3Pos.x += v.x;
                    v3Pos.z += v.y;
                    v3Pos.y += yOnHillOffset;
                    retry++;
                } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));

                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);

                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                    return pTreeInstance;
                }
                return null;
            }
        }

        /// <summary>
        /// Same teardown as RemoveHamada, but it only acts when the hex is Rock. It leaves the hex
        /// Clear with no tracked objects.
        /// </summary>
        public void RemoveRock(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Rock)
            {
                List<Tree> treesToDestroy = new List<Tree>();
                h.terrainType = Types.TerrainType.Clear;
                foreach (Tree t in h.aTrees)
                {
                    this.MapLoader.aTrees.Remove(t);
                    t.ColliderOff();
                    treesToDestroy.Add(t);
                }
                h.aTrees.Clear();
                foreach (Tree t in treesToDestroy)
                {
                    Destroy(t.gameObject);
                }
            }
        }
        /// <summary>
        /// Rebuilds a populated rock hex with a new random layout through SetRock. An empty or
        /// non-rock hex is left unchanged.
        /// </summary>
        private void ReplaceRock(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Rock)
            {
                if (h.aTrees.Count > 0)
                {
                    SetRock(h);
                }
            }
        }
        /// <summary>
        /// Returns false and leaves the hex untouched when RejectForTerrain vetoes rock. Otherwise
        /// it clears the hex and places 11 to 15 rock attempts, because the int Range excludes 16.
        /// </summary>
        private bool SetRock(Hex h)
        {

            if (RejectForTerrain(h, Types.TerrainType.Rock))
            {
                return false;
            }
            bool bIsOnHill = h.bIsHill;
            bool bIsInDepression = h.bIsDepression;

            // On a hex with bIsZero set, both flags are dropped, so placement uses the flat branch
            // and its wider disk.
            if (h.bIsZero)
            {
                bIsOnHill = false;
                bIsInDepression = false;
            }
            SetClear(h);
            h.terrainType = Types.TerrainType.Rock;
            int rockCount = Random.Range(11, 16);
            for (int i = 0; i < rockCount; i++)
            {
                Tree rockTree = SetOneRock(h, bIsOnHill, bIsInDepression);
                if (rockTree != null)
                {
                    h.aTrees.Add(rockTree);
                }
            }
            return true;
        }
        /// <summary>
        /// The flat case is tested first here, then depression, then hill. A hex flagged as both
        /// hill and depression therefore uses the depression branch. The +0.1 offset widens the
        /// clearance: a prefab with Radius 0.5 needs 0.6 units free of the rock layer. If the
        /// prefab is null after the loop, control falls through to the final return null.
        /// </summary>
        private Tree SetOneRock(Hex h, bool bIsOnHill, bool bIsInDepression)
        {
            Tree pPrefabTreeToInstantiate = null;
            float yOnHillOffset = 0.0f;
            float radiusOffset = 0.1f;
            if (!bIsOnHill && !bIsInDepression)
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                int retry = 0;
                // The flat disk is slightly wider than the 5.9 used on hills. A candidate can land
                // up to 6.1 units from the centre.
                float distMax = 6.1f; //max distance in a circle to select a random spot

                do
                {
                    pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomRock();

                    if (retry > 1000)
                    {
                        return null;
                    }

                    Vector3 v = Random.insideUnitCircle * distMax;
                    v3Pos = h.getCenter();
                    v3Pos.x += v.x;
                    v3Pos.z += v.y;
                    v3Pos.y += yOnHillOffset;
                    retry++;
                } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));


                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                    MapLoader.aTrees.Add(pTreeInstance);

                    return pTreeInstance;
                }
            }
            else if (bIsInDepression)
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                int retry = 0;
                // The depression disk is narrowed to 4.1 units, so rocks gather nearer the low
                // centre of the hex.
                float distMax = 4.1f; //max distance in a circle to select a random spot

                do
                {
                    pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomRock();

                    if (retry > 1000)
                    {
                        return null;
                    }

                    Vector3 v = Random.insideUnitCircle * distMax;
                    v3Pos = h.getCenter();
                    v3Pos.x += v.x;
                    v3Pos.z += v.y;
                    v3Pos.y -= yOnHillOffset;
                    retry++;
                } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));

                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                    MapLoader.aTrees.Add(pTreeInstance);

                    return pTreeInstance;
                }
            }
            else
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                int retry = 0;
                float distMax = 5.9f; //max distance in a circle to select a random spot

                // The hill loop has one extra rule: a candidate must also touch the ground layer
                // within 0.15 units, or it is rejected. There is no ray here, so the spot stays at
                // the centre's height. Only spots where that height meets ground survive.
                do
                {
                    pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomRock();

                    if (retry > 1000)
                    {
                        return null;
                    }

                    Vector3 v = Random.insideUnitCircle * distMax;
                    v3Pos = h.getCenter();
                    v3Pos.x += v.x;
                    v3Pos.z += v.y;
                    v3Pos.y += yOnHillOffset;
                    retry++;
                } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, RockLayerMask) || !Physics.CheckSphere(v3Pos, 0.15f, GroundayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));


                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);

                    MapLoader.aTrees.Add(pTreeInstance);
                    return pTreeInstance;

                }
            }
            return null;
        }

        /// <summary>
        /// Brush counterpart of RemoveRock. It acts only when the hex is Brush and leaves it Clear.
        /// </summary>
        public void RemoveBrush(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Brush)
            {
                List<Tree> treesToDestroy = new List<Tree>();
                h.terrainType = Types.TerrainType.Clear;
                foreach (Tree t in h.aTrees)
                {
                    this.MapLoader.aTrees.Remove(t);
                    t.ColliderOff();
                    treesToDestroy.Add(t);
                }
                h.aTrees.Clear();
                foreach (Tree t in treesToDestroy)
                {
                    Destroy(t.gameObject);
                }
            }
        }
        /// <summary>
        /// Reruns SetBrush only for a brush hex that still holds objects, which replaces the old
        /// layout with a new random one.
        /// </summary>
        private void ReplaceBrush(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Brush)
            {
                if (h.aTrees.Count > 0)
                {
                    SetBrush(h);
                }
            }
        }
        /// <summary>
        /// Returns false untouched on a RejectForTerrain veto. Unlike SetRock, it passes the hill
        /// and depression flags through unchanged, with no bIsZero override.
        /// </summary>
        private bool SetBrush(Hex h)
        {

            if (RejectForTerrain(h, Types.TerrainType.Brush))
            {
                return false;
            }
            bool bIsOnHill = h.bIsHill;
            bool bIsInDepression = h.bIsDepression;


            SetClear(h);
            h.terrainType = Types.TerrainType.Brush;
            // Places 27 to 32 attempts, because the int Range excludes 33. Null results are
            // skipped.
            int rockCount = Random.Range(27, 33);
            for (int i = 0; i < rockCount; i++)
            {
                Tree brushTree = SetOneBrush(h, bIsOnHill, bIsInDepression);
                if (brushTree != null)
                {
                    h.aTrees.Add(brushTree);
                }
            }
            return true;
        }
        /// <summary>
        /// Same branch layout, disk radii and ground rule as SetOneRock. The clearance sphere is
        /// tested against BrushLayerMask, so each bush keeps its distance from other brush rather
        /// than from the rock layer.
        /// </summary>
        private Tree SetOneBrush(Hex h, bool bIsOnHill, bool bIsInDepression)
        {
            Tree pPrefabTreeToInstantiate = null;
            float yOnHillOffset = 0.0f;
            float radiusOffset = 0.1f;
            if (!bIsOnHill && !bIsInDepression)
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                int retry = 0;
                float distMax = 6.1f; //max distance in a circle to select a random spot

                do
                {
                    pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomBrush();

                    if (retry > 1000)
                    {
                        return null;
                    }

                    Vector3 v = Random.insideUnitCircle * distMax;
                    v3Pos = h.getCenter();
                    v3Pos.x += v.x;
                    v3Pos.z += v.y;
                    v3Pos.y += yOnHillOffset;
                    retry++;
                } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, BrushLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));


                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                    MapLoader.aTrees.Add(pTreeInstance);
                    return pTreeInstance;

                }
            }
            else if (bIsInDepression)
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                int retry = 0;
                float distMax = 4.1f; //max distance in a circle to select a random spot

                do
                {
                    pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomBrush();

                    if (retry > 1000)
                    {
                        return null;
                    }

                    Vector3 v = Random.insideUnitCircle * distMax;
                    v3Pos = h.getCenter();
                    v3Pos.x += v.x;
                    v3Pos.z += v.y;
                    v3Pos.y -= yOnHillOffset;
                    retry++;
                } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, BrushLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));

                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                    MapLoader.aTrees.Add(pTreeInstance);

                    return pTreeInstance;
                }
            }
            else
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                int retry = 0;
                float distMax = 5.9f; //max distance in a circle to select a random spot

                do
                {
                    pPrefabTreeToInstantiate = MapLoader.TreeManager.getRandomBrush();

                    if (retry > 1000)
                    {
                        return null;
                    }

                    Vector3 v = Random.insideUnitCircle * distMax;
                    v3Pos = h.getCenter();
                    v3Pos.x += v.x;
                    v3Pos.z += v.y;
                    v3Pos.y += yOnHillOffset;
                    retry++;
                } while (Physics.CheckSphere(v3Pos, pPrefabTreeToInstantiate.Radius + radiusOffset, BrushLayerMask) || !Physics.CheckSphere(v3Pos, 0.15f, GroundayerMask) || Physics.CheckSphere(v3Pos, 0.15f, RoadLayerMask) || Physics.CheckSphere(v3Pos, 0.15f, PathLayerMask));


                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);

                    MapLoader.aTrees.Add(pTreeInstance);
                    return pTreeInstance;

                }
            }
            return null;
        }

        #endregion
    #region ShellHole


        /// <summary>
        /// Applies to ShellHole and Beach hexes alone. Their type is never reset to Clear: a Beach
        /// hex stays Beach and a ShellHole hex stays ShellHole. Only the tracked objects are
        /// unregistered, have their colliders switched off, and are destroyed.
        /// </summary>
        public void RemoveShellHole(Hex h)
        {
            if (h.terrainType == Types.TerrainType.ShellHole || h.terrainType == Types.TerrainType.Beach)
            {
                List<Tree> treesToDestroy = new List<Tree>();
                if (h.terrainType != Types.TerrainType.Beach)
                {
                    h.terrainType = Types.TerrainType.ShellHole;
                }
                foreach (Tree t in h.aTrees)
                {
                    this.MapLoader.aTrees.Remove(t);
                    t.ColliderOff();
                    treesToDestroy.Add(t);
                }
                h.aTrees.Clear();
                foreach (Tree t in treesToDestroy)
                {
                    Destroy(t.gameObject);
                }
            }
        }
        /// <summary>
        /// Rebuilds the shell holes on a populated ShellHole or Beach hex through SetShellHole.
        /// </summary>
        private void ReplaceShellHole(Hex h)
        {
            if (h.terrainType == Types.TerrainType.ShellHole || h.terrainType == Types.TerrainType.Beach)
            {
                if (h.aTrees.Count > 0)
                {
                    SetShellHole(h);
                }

            }
        }
        /// <summary>
        /// Returns false untouched on a RejectForTerrain veto. Otherwise it strips the hex of
        /// objects by calling each listed Remove method, and each of those does nothing unless the
        /// hex already has its type. A Beach hex keeps its type, so shell holes can sit on a beach.
        /// Places 4 to 6 holes, because the int Range excludes 7.
        /// </summary>
        private bool SetShellHole(Hex h)
        {

            if (RejectForTerrain(h, Types.TerrainType.ShellHole))
            {
                return false;
            }
            bool bIsOnHill = h.bIsHill;
            bool bIsInDepression = h.bIsDepression;

            RemoveGrain(h);
            RemoveMarsh(h);
            RemoveShore(h);
            RemoveGraveYard(h);
            RemoveWoods(h);
            RemoveBirchs(h);
            RemoveOrchard(h);
            RemoveHamada(h);
            RemoveCactus(h);
            RemoveRock(h);
            RemoveBrush(h);
            RemoveDebris(h);
            RemovePlowedField(h);
            RemoveBridge(h);
            // RemoveShellHole is in this list too, so earlier holes, whether on a ShellHole or a
            // Beach hex, are destroyed before new ones are placed.
            RemoveShellHole(h);
            RemoveSangar(h);
            if (h.terrainType != Types.TerrainType.Beach)
            {
                h.terrainType = Types.TerrainType.ShellHole;
            }
            int rockCount = Random.Range(4, 7);
            for (int i = 0; i < rockCount; i++)
            {
                Tree ShellHoleTree = SetOneShellHole(h, bIsOnHill, bIsInDepression);
                if (ShellHoleTree != null)
                {
                    h.aTrees.Add(ShellHoleTree);
                }
            }

            return true;
        }
        /// <summary>
        /// Places one shell hole with no retry loop and no overlap tests, so holes may overlap each
        /// other and roads. The flat and depression branches instantiate without a null check. Only
        /// the hill branch returns null for a missing prefab.
        /// </summary>
        private Tree SetOneShellHole(Hex h, bool bIsOnHill, bool bIsInDepression)
        {
            Tree pPrefabTreeToInstantiate = null;
            float yOnHillOffset = 0.0f;
            float yBeachOffset = 0.0f;
            if (h.terrainType == Types.TerrainType.Beach)
            {
                // On a beach every hole is raised by 0.14. A centre at y 0 gives holes at y 0.14.
                yBeachOffset = 0.14f;
            }
            if (!bIsOnHill && !bIsInDepression)
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                // The same radii as rocks are used: 6.1 on flat ground, 4.1 in a depression and
                // 5.9 on a hill.
                float distMax = 6.1f; //max distance in a circle to select a random spot

                pPrefabTreeToInstantiate = this.MapLoader.TreeManager.getRandomShellHole();

                Vector3 v = Random.insideUnitCircle * distMax;
                v3Pos = h.getCenter();
                v3Pos.x += v.x;
                v3Pos.z += v.y;
                v3Pos.y += yBeachOffset;

                Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                pTreeInstance.transform.position = v3Pos;
                pTreeInstance.transform.parent = TreesFolder.transform;
                pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);             
                MapLoader.aTrees.Add(pTreeInstance);

                return pTreeInstance;


            }
            else if (bIsInDepression)
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                float distMax = 4.1f; //max distance in a circle to select a random spot

                pPrefabTreeToInstantiate = this.MapLoader.TreeManager.getRandomShellHole();

                Vector3 v = Random.insideUnitCircle * distMax;
                v3Pos = h.getCenter();
                v3Pos.x += v.x;
                v3Pos.z += v.y;
                v3Pos.y -= yOnHillOffset;
                v3Pos.y += yBeachOffset;

                Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                pTreeInstance.transform.position = v3Pos;
                pTreeInstance.transform.parent = TreesFolder.transform;
                pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);
                MapLoader.aTrees.Add(pTreeInstance);

                return pTreeInstance;
            }
            else
            {
                Vector3 v3Pos = new Vector3(0, 0, 0);
                float distMax = 5.9f; //max distance in a circle to select a random spot


                pPrefabTreeToInstantiate = this.MapLoader.TreeManager.getRandomShellHole();

                Vector3 v = Random.insideUnitCircle * distMax;
                v3Pos = h.getCenter();
                v3Pos.x += v.x;
                v3Pos.z += v.y;
                v3Pos.y += yOnHillOffset;
                v3Pos.y += yBeachOffset;

                if (pPrefabTreeToInstantiate != null)
                {
                    Tree pTreeInstance = Instantiate(pPrefabTreeToInstantiate);
                    pTreeInstance.transform.position = v3Pos;
                    pTreeInstance.transform.parent = TreesFolder.transform;
                    pTreeInstance.fEulerRotation = Functions.setRandomRotationY(pTreeInstance.transform);

                    MapLoader.aTrees.Add(pTreeInstance);
                    return pTreeInstance;

                }


            }
            return null;
        }

        #endregion
        #region Trench

        /// <summary>
        /// Acts only on a Trench hex whose tile reference is set. A Trench hex with no tile is left
        /// as it is. The tile is removed from the hex and from MapLoader.aTrenchTiles and
        /// destroyed, and the hex becomes Clear.
        /// </summary>
        public void RemoveTrench(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Trench && h.Trench_Tile != null)
            {
                Trench_Tile t = h.Trench_Tile;
                // The tile reference is captured first because RemoveTrench_Tile may clear
                // h.Trench_Tile, so the Remove on the next line uses t.
                h.RemoveTrench_Tile();
                this.MapLoader.aTrenchTiles.Remove(t);
                Destroy(t.gameObject);
                h.terrainType = Types.TerrainType.Clear;
                // Any hill tile on the hex is shown again once the trench tile is removed.
                if (h.Hill_Tile != null)
                {
                    h.Hill_Tile.Show();
                }
            }
        }
        /// <summary>
        /// Rebuilds trench tiles on the hexes around h but not on h itself.
        /// </summary>
        private void ReplaceAdjacentTrench(Hex h)
        {
            foreach (Hex hex in h.getAdjacentHex())
            {
                ReplaceTrench(hex);
            }
        }

        /// <summary>
        /// Same as ReplaceAdjacentTrench, except that h itself is rebuilt first.
        /// </summary>
        private void ReplaceAdjacentTrenchForEleevation(Hex h)
        {
            ReplaceTrench(h);
            foreach (Hex hex in h.getAdjacentHex())
            {
                ReplaceTrench(hex);
            }
        }
        /// <summary>
        /// Has no effect unless the hex is a trench. It tears down the current tile and
        /// instantiates the prefab that HillManager returns for this hex. The tile is placed at the
        /// flat centre's x and z with y 0, parented to HexTileFolder, and bound through Init. If no
        /// prefab comes back, the hex stays Clear.
        /// </summary>
        private void ReplaceTrench(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Trench)
            {
                RemoveTrench(h);
                Vector3 thisPosition = new Vector3(h.centerFlat.x, 0f, h.centerFlat.z);
                Trench_Tile model = this.MapLoader.HillManager.GetTrench_Prefab(h);

                if (model != null)
                {
                    Trench_Tile trenchTile = Instantiate(model);
                    trenchTile.transform.position = thisPosition;
                    trenchTile.transform.parent = HexTileFolder.transform;
                    trenchTile.Init(this.MapLoader, h);
                    // RemoveTrench left the hex Clear, so the Trench type has to be set again once
                    // the new tile exists.
                    h.terrainType = Types.TerrainType.Trench;
                }
                else
                {
                    h.terrainType = Types.TerrainType.Clear;
                }
            }
        }
        /// <summary>
        /// Returns false untouched on a RejectForTerrain veto. Otherwise it clears the hex's props,
        /// walls, hedges and railroad before building the tile. If HillManager has no prefab for
        /// the hex, the type is not set to Trench, yet the method still returns true.
        /// </summary>
        private bool SetTrench(Hex h)
        {
            if (RejectForTerrain(h, Types.TerrainType.Trench))
            {
                return false;
            }

            _ = h.bIsHill;
            _ = h.bIsDepression;
            SetClear(h);
            RemoveAllWallsHedges(h);
            RemoveRailroad(h);

            // The tile sits at y 0 under the hex's flat centre, the same placement ReplaceTrench
            // uses.
            Vector3 thisPosition = new Vector3(h.centerFlat.x, 0f, h.centerFlat.z);
            Trench_Tile model = this.MapLoader.HillManager.GetTrench_Prefab(h);

            if (model != null)
            {
                Trench_Tile trenchTile = Instantiate(model);
                trenchTile.transform.position = thisPosition;
                trenchTile.transform.parent = HexTileFolder.transform;
                trenchTile.Init(this.MapLoader, h);
                h.terrainType = Types.TerrainType.Trench;
            }

            // Neighbouring trench tiles are rebuilt after h has become a trench. ReplaceTrench
            // does nothing for neighbours of any other type.
            foreach (Hex hex in h.getAdjacentHex())
            {
                ReplaceTrench(hex);
            }
            return true;
        }
        
        #endregion
        #region Debris


        /// <summary>
        /// Debris counterpart of the other teardown methods. It acts only when the hex is Debris
        /// and leaves it Clear, with its objects unregistered and destroyed.
        /// </summary>
        public void RemoveDebris(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Debris)
            {
                List<Tree> treesToDestroy = new List<Tree>();
                h.terrainType = Types.TerrainType.Clear;
                foreach (Tree t in h.aTrees)
                {
                    this.MapLoader.aTrees.Remove(t);
                    t.ColliderOff();
                    treesToDestroy.Add(t);
                }
                h.aTrees.Clear();
                foreach (Tree t in treesToDestroy)
                {
                    Destroy(t.gameObject);
                }
            }
        }
        /// <summary>
        /// Gives a populated debris hex a new layout through SetDebris. An empty or non-debris hex
        /// is left unchanged.
        /// </summary>
        private void ReplaceDebris(Hex h)
        {
            if (h.terrainType == Types.TerrainType.Debris)
            {
                if (h.aTrees.Count > 0)
                {
                    SetDebris(h);
                }

            }
        }
        /// <summary>
        /// Returns false untouched on a RejectForTerrain veto. Otherwise it clears the hex, marks
        /// it Debris, and places 27 to 32 pieces through SetOneDebris, because the int Range
        /// excludes 33. Nulls are skipped.
        /// </summary>
        private bool SetDebris(Hex h)
        {
            if (RejectForTerrain(h, Types.TerrainType.Debris))
            {
                return false;
            }

            bool bIsOnHill = h.bIsHill;
            bool bIsInDepression = h.bIsDepression;


            SetClear(h);

            h.terrainType = Types.TerrainType.Debris;
            int rockCount = Random.Range(27, 33);
            for (int i = 0; i < rockCount; i++)
            {
                Tree debris = SetOneDebris(h, bIsOnHill, bIsInDepression);
                if (debris != null)
                {
                    h.aTrees.Add(debris);
                }
            }

            return true;
        }

        #endregion

}
