/*
 * Places decorative prop prefabs inside bands near the top and bottom of the map. Each attempt
 * picks a random start point in a band and walks right until a circle around the prop touches
 * nothing on the MapLand layer. It then instantiates the prefab as a child of this spawner, with a
 * sorting order set by the band. ForceSpawn goes through both bands and then a mode that clears
 * earlier props in the way. The prefabs used need a BoxCollider2D and a MeshRenderer on their
 * root.
 */
using ZalroTia.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class PropsSpawner : MonoBehaviour
    {
        public GameObject[] PropsPrefabs;

        public void CreateProp(bool isTop)
        {
            // The int upper bound is exclusive, so with 3 prefabs indices 0, 1 and 2 are
            // chosen.
            int propertyIndex = Random.Range(0, PropsPrefabs.Length);
            // The collider size, not the renderer bounds, decides how much room the prop needs. If
            // no free spot is found, nothing is spawned.
            BoxCollider2D propBoxCollider = PropsPrefabs[propertyIndex].GetComponent<BoxCollider2D>();

            TrySpawn(PropsPrefabs[propertyIndex], propBoxCollider.size, isTop);
        }

        /// <summary>
        /// Tries top then bottom without removing anything, then top then bottom again while
        /// allowing earlier props to be cleared. Returns null only if all four attempts reach the
        /// right edge.
        /// </summary>
        public virtual GameObject ForceSpawn()
        {
            int propertyIndex = Random.Range(0, PropsPrefabs.Length);
            BoxCollider2D propBoxCollider = PropsPrefabs[propertyIndex].GetComponent<BoxCollider2D>();
            // This is the prefab root itself, because the collider was taken from it.
            GameObject prop = propBoxCollider.gameObject;
            Vector2 propSize = propBoxCollider.size;
            GameObject spawnedObject = TrySpawn(prop, propSize, true);
            if (spawnedObject != null)
            {
                return spawnedObject;
            }
            spawnedObject = TrySpawn(prop, propSize, false);

            if (spawnedObject != null)
            {
                return spawnedObject;
            }

            spawnedObject = TrySpawn(prop, propSize, true, true);
            if (spawnedObject != null)
            {
                return spawnedObject;
            }
            spawnedObject = TrySpawn(prop, propSize, false, true);

            if (spawnedObject != null)
            {
                return spawnedObject;
            }

            return null;
        }

        protected virtual Vector3 GetSpawnPosition(bool isTop)
        {
            // A fresh ScreenUtils reads the camera on every call.
            ScreenUtils screenUtils = new ScreenUtils();
            float xPosition = Random.Range(screenUtils.TopLeftMapPosition.x, screenUtils.BottomRightMapPosition.x);
            // The band lies between one fifteenth and one eighth of the map height inside the
            // chosen edge: with a map 12 units high and its top at y = 6, y falls between 5.2 and
            // 4.5.
            float yPosition = isTop ? Random.Range( ( screenUtils.TopLeftMapPosition.y - (screenUtils.MapHeight / 15) ), (screenUtils.TopLeftMapPosition.y - (screenUtils.MapHeight/8))) 
                : Random.Range( (screenUtils.BottomRightMapPosition.y + (screenUtils.MapHeight / 15)), (screenUtils.BottomRightMapPosition.y + (screenUtils.MapHeight / 8)) );
            return new Vector3(xPosition, yPosition);
        }

        private GameObject TrySpawn(GameObject propPrefab, Vector2 spawnedObjectSize, bool isTop, bool forceSpawn = false)
        {
            ScreenUtils screenUtils = new ScreenUtils();
            Vector3 currentPosition = GetSpawnPosition(isTop);
            // The start x is random, so the walk only covers the part of the band to its right,
            // with no wrap back to the left edge.
            while (currentPosition.x < screenUtils.BottomRightMapPosition.x)
            {
                // The radius is half the collider diagonal, which covers the whole box: a 2 by 1.5
                // prop gives a radius of 1.25. Only colliders on the MapLand layer are found.
                Collider2D[] results = Physics2D.OverlapCircleAll(currentPosition, spawnedObjectSize.magnitude / 2, 1 << LayerMask.NameToLayer("MapLand"));

                if (results.Length > 0)
                {
                    if (forceSpawn)
                    {
                        List<Collider2D> spawnedColliders = new List<Collider2D>();
                        bool isMapLand = false;
                        // Overlaps are split into earlier props, which carry a MapProp component,
                        // and anything else, which counts as land.
                        for (int i = 0; i < results.Length; i++)
                        {
                            if(results[i].transform.GetComponent<MapProp>() != null)
                            {
                                spawnedColliders.Add(results[i]);
                            }
                            else
                            {
                                isMapLand = true;
                            }
                        }

                        // Props are cleared only when no land is hit; the loop then falls through
                        // and spawns at the same point.
                        if (!isMapLand && spawnedColliders.Count > 0)
                        {
                            for (int i = 0; i < spawnedColliders.Count; i++)
                            {
                                spawnedColliders[i].SafeDestroy();
                            }
                        }
                        else
                        {
                            currentPosition = new Vector3(currentPosition.x + spawnedObjectSize.x / 3, currentPosition.y);
                            continue;
                        }
                    }
                    else
                    {
                        // Each step moves right by a third of the prop width, for example about
                        // 0.67 units for a 2-unit-wide prop; y stays fixed.
                        currentPosition = new Vector3(currentPosition.x + spawnedObjectSize.x / 3, currentPosition.y);
                        continue;
                    }
                }

                return SpawnProp(propPrefab, currentPosition, isTop);
            }

            return null;
        }

        /// <summary>
        /// Spawns the first prefab at the given point with no overlap check and the top sorting
        /// order; returns null when no prefabs are set.
        /// </summary>
        public GameObject DummySpawn(Vector2 propPosition)
        {
            if(PropsPrefabs.Length <= 0)
            {
                return null;
            }

            return SpawnProp(PropsPrefabs[0], propPosition, true);
        }

        private GameObject SpawnProp(GameObject propPrefab, Vector2 currentPosition, bool isTop)
        {
            GameObject prop = Instantiate(propPrefab, currentPosition, Quaternion.identity, transform);
            MeshRenderer renderer = prop.GetComponent<MeshRenderer>();
            renderer.sortingLayerName = "WorldEntities";
            // Bottom-band props get order 200 within WorldEntities, so they draw over top-band
            // props at 0.
            renderer.sortingOrder = isTop ? 0 : 200;

            return prop;
        }
    }
}
