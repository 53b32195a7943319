/*
 * Puts command-point collectibles on the map and turns left clicks on them into gained points.
 * Collectibles are created through the props spawner, either at given positions after clearing
 * "MapLand" objects there, or as a count of random placements, one per frame. Every spawned
 * collectible is tracked in a list. Update raycasts each left click against _mask, and a hit
 * collectible raises OnCommandPointGained with its position and is removed and destroyed. When the
 * list empties, the all-collected listener fires once and is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.Utils;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class CommandPointsSpawnManager : MonoBehaviour
    {
        [Inject]
        private CombatFsm _combatFsm;

        public Action<Vector3> OnCommandPointGained;
        public Transform ParentTarget;

        [SerializeField] 
        private CommandPointsPropsSpawner _propsSpawner;

        [SerializeField] 
        private LayerMask _mask;

        private Action _onAllCommandPointsCollectiblesGained;

        private List<CommandPointsCollectible> _commandPointsCollectibles = new List<CommandPointsCollectible>();

        /// <summary>
        /// Holds a single listener and replaces any earlier one; it fires at most once, when the
        /// last tracked collectible is clicked.
        /// </summary>
        public void AddListenerToAllCommandPointsCollectibles(Action listener)
        {
            _onAllCommandPointsCollectiblesGained = listener;
        }

        /// <summary>
        /// A given position uses DummySpawn there; otherwise ForceSpawn picks the spot. A null
        /// result is not tracked.
        /// </summary>
        private void SpawnCommandPoint(Vector2? position = null)
        {
            GameObject objectFound;

            if (position != null)
            {
                objectFound = _propsSpawner.DummySpawn(position.Value);
            }
            else
            {
                objectFound = _propsSpawner.ForceSpawn();
            }


            if (objectFound != null)
            {
                if (ParentTarget != null)
                {
                    objectFound.transform.SetParent(ParentTarget);
                }

                CommandPointsCollectible commandPointsCollectible = objectFound.GetComponent<CommandPointsCollectible>();
                _commandPointsCollectibles.Add(commandPointsCollectible);
            }
        }

        public void SpawnCommandPointsOnPosition(List<Vector2> propPositions)
        {
            for (int i = 0; i < propPositions.Count; i++)
            {
                // Checks a circle of radius 5 around each position, using a mask built from the
                // "MapLand" layer index.
                Collider2D[] hitColliders =
                        Physics2D.OverlapCircleAll(propPositions[i], 5f, 1 << LayerMask.NameToLayer("MapLand")) ;
                for (int j = 0; j < hitColliders.Length; j++)
                {
                    if (hitColliders[j] != null && hitColliders[j].gameObject != null)
                    {
                        // Every overlapping "MapLand" object is destroyed before the command point
                        // is placed there.
                        ObjectUtils.SafeDestroy(hitColliders[j].gameObject);
                    }
                }

                SpawnCommandPoint(propPositions[i]);
            }
        }

        public void SpawnCommandPoint(int propsCount)
        {
            StartCoroutine(CreatePropos(propsCount));
        }

        private IEnumerator CreatePropos(int propsCount)
        {
            for (int i = 0; i < propsCount; i++)
            {
                // The wait comes before each spawn, so a count of 3 spreads the spawns over three
                // frames.
                yield return new WaitForEndOfFrame();
                SpawnCommandPoint();
            }
        }

        private void OnCommandPoinCollectibleClick(CommandPointsCollectible collectible)
        {
            OnCommandPointGained?.Invoke(collectible.transform.position);
            _commandPointsCollectibles.Remove(collectible);
            ObjectUtils.SafeDestroy(collectible.gameObject);

            // Completion is checked only when a collectible is clicked, not when spawning ends.
            if (_commandPointsCollectibles.Count == 0)
            {
                _onAllCommandPointsCollectiblesGained?.Invoke();
                _onAllCommandPointsCollectiblesGained = null;
            }
        }

        private void Update()
        {
            // Nothing is tracked, so clicks are not tested at all.
            if (_commandPointsCollectibles.Count == 0)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                Vector2 mousePosition = (Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // A zero direction turns the raycast into a point test at the cursor's world
                // position, limited to the layers in _mask. The collectible component must sit on
                // the collider's own object.
                RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector2.zero, Mathf.Infinity, _mask);
                if (hit)
                {
                    var propObject = hit.collider.gameObject.GetComponent<CommandPointsCollectible>();

                    if (propObject != null)
                    {
                        OnCommandPoinCollectibleClick(propObject);
                    }
                }
            }
        }
    }
}
