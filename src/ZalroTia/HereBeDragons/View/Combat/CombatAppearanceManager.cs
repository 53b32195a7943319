/*
 * Coordinates entrance clips for combat entities, either for every entity on the board or for one.
 * Each run stores the callback, clears the clip list and collects each entity's
 * CombatAppearanceClip; entities without a clip are shown at once unless hidden. It then starts
 * all the clips and counts them down, firing the callback when the last clip reports back, or at
 * once when there are none. While clips are pending, a left click or Space finishes all of them.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.Data.Combat;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class CombatAppearanceManager : MonoBehaviour
    {
        #region - Variables -

        [Inject] private UI_CombatBoardView _uiCombatBoardView;
        [Inject] private HBDAudioManager _hbdAudioManager;
        /// <summary>
        /// Clips of the current run, cleared by PrepareData at the start of every Run.
        /// </summary>
        private List<CombatAppearanceClip> _combatAppearanceClips = new List<CombatAppearanceClip>();
        private global::System.Action _onComplete;
        /// <summary>
        /// Clips still pending; OnClipComplete counts it down, and Update only reacts to input
        /// while it is positive.
        /// </summary>
        private int _clipsCount;
        #endregion

        #region - Properties -
        #endregion
        
        #region - Methods -
        #region - MonoBehaviour -

        #endregion

        /// <summary>
        /// Walks every field column by column and row by row, adding each entity in a non-empty
        /// field before any clip starts.
        /// </summary>
        public void Run(CombatData combatData, global::System.Action newOnComplete)
        {
            PrepareData(newOnComplete);

            for (int column = 0; column < combatData.CombatBoardData.Columns; column++)
            {
                for (int row = 0; row < combatData.CombatBoardData.Rows; row++)
                {
                    var field = combatData.CombatBoardData.Field(column,row);
                    if (field.IsEmpty())
                    {
                        continue;
                    }
                    
                    for (int i = 0; i < field.CombatEntities.Count; i++)
                    {
                        var combatEntityData = field.CombatEntities[i];
                        AddCombatAppearanceClip(combatEntityData);
                    }
                }
            }
            RunCore();
        }

        public void Run(CombatEntityData combatEntityData, global::System.Action newOnComplete)
        {
            PrepareData(newOnComplete);
            AddCombatAppearanceClip(combatEntityData);
            RunCore();
        }

        /// <summary>
        /// Entities without a clip are shown straight away unless marked hidden; entities with one
        /// stay as they are until their clip reveals them.
        /// </summary>
        private void AddCombatAppearanceClip(CombatEntityData combatEntityData)
        {
            var combatEntity = _uiCombatBoardView.CombatEntityView(combatEntityData.ID);
            CombatAppearanceClip combatAppearanceClip = combatEntity.GetComponent<CombatAppearanceClip>();
            if (combatAppearanceClip != null)
            {
                if (_combatAppearanceClips == null)
                {
                    _combatAppearanceClips = new List<CombatAppearanceClip>();
                }

                combatAppearanceClip.Initialize(_hbdAudioManager);
                _combatAppearanceClips.Add(combatAppearanceClip);
                
            } else if(!combatEntity.IsHide)
            {
                combatEntity.Renderer.enabled = true;
            }
        }

        private void PrepareData(global::System.Action newOnComplete)
        {
            _onComplete = newOnComplete;
            _combatAppearanceClips.Clear();
        }

        /// <summary>
        /// The count is set before any clip starts, so completions count down from the full number;
        /// for example, three clips call back on the third completion.
        /// </summary>
        private void RunCore()
        {
            if (_combatAppearanceClips == null || _combatAppearanceClips.Count == 0)
            {
                if (_onComplete != null)
                {
                    _onComplete();
                }
                return;
            }

            _clipsCount = _combatAppearanceClips.Count;

            for (int i = 0; i < _combatAppearanceClips.Count; i++)
            {
                _combatAppearanceClips[i].Run(OnClipComplete);
            }
        }
        
        private void OnClipComplete()
        {
            _clipsCount--;

            if (_clipsCount == 0 && _onComplete != null)
            {
                _onComplete();
            }
        }

        /// <summary>
        /// Each Finish ends in OnClipComplete, so one press brings the count down to zero within
        /// this loop and fires the callback.
        /// </summary>
        private void Update()
        {
            if (_clipsCount > 0)
            {
                if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
                {
                    for (int i = 0; i < _combatAppearanceClips.Count; i++)
                    {
                        _combatAppearanceClips[i].Finish();
                    }
                }
            }
        }
        #endregion
    }
}
