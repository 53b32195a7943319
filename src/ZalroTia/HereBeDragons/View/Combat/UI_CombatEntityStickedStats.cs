/*
 * Keeps a combat entity's health bar and its row of modifier panels up to date, and positions the
 * health effect container relative to a scene object. Panels are pooled: each refresh reuses them
 * by index, creates any that are missing and hides the extras without destroying them. Positioning
 * waits for the end of the frame through a coroutine. Once a first position has been applied, a
 * change in the number of visible panels re-runs it around the current health stat position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.EntityView;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.UI;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_CombatEntityStickedStats : MonoBehaviour
    {
        #region Fields

        [Inject] private UI_EntityModifierFactory _uiEntityModifierFactory;
        
        /// <summary>
        /// Pool of created panels; a panel's list position is the index of the modifier it last
        /// showed.
        /// </summary>
        private List<UI_BaseModifierPanel> _modifierPanels = new List<UI_BaseModifierPanel>();

        public Transform HealthEffectContainer;
        public Transform EffectsParent;
        public UI_HpStat UIHealth;
        /// <summary>
        /// Set by the first completed positioning; until it is set, changes in panel count do not
        /// reposition.
        /// </summary>
        bool _isInitialPosition;

        #endregion

        #region Methods

        public void Positionate(BoxCollider2D depthCollider)
        {
            StartCoroutine(Positionate(depthCollider.transform.position));
        }

        /// <summary>
        /// Compares the exact runtime type of each panel's modifier, so subclasses of modifierTypes
        /// do not match, and keeps only active panels. The passed list is cleared and refilled, or
        /// a new list is made when it is null.
        /// </summary>
        public List<UI_BaseModifierPanel> GetModifierPanel(Type modifierTypes, List<UI_BaseModifierPanel> returnList)
        {
            if (returnList == null)
            {
                returnList = new List<UI_BaseModifierPanel>();
            }

            returnList.Clear();
            for (int i = 0; i < _modifierPanels.Count; i++)
            {
                UI_BaseModifierPanel tempUIModifier = _modifierPanels[i];
                if (modifierTypes == tempUIModifier.Modifier.GetType() && tempUIModifier.IsActive)
                {
                    returnList.Add(tempUIModifier);
                }
            }

            return returnList;
        }

        private void Positionate()
        {
            if (!_isInitialPosition)
                return;

            // widthError is the x gap between the container and the health stat, so the target x
            // equals the health stat's x; for example, a container at 10 and health at 7 give a
            // gap of 3 and a target x of 7.
            float widthError = HealthEffectContainer.transform.position.x - UIHealth.transform.position.x;
            Vector3 petrifiedPosition = new Vector3(
                HealthEffectContainer.transform.position.x - widthError,
                HealthEffectContainer.transform.position.y);
            // Coroutines cannot be started on an inactive object, so in that case the position is
            // applied at once.
            if(gameObject.activeInHierarchy) StartCoroutine(Positionate(petrifiedPosition));
            else PositionateCore(petrifiedPosition);
        }

        private IEnumerator Positionate(Vector3 entityPosition)
        {
            // Waits until the end of the current frame, so the gap is measured after this frame's
            // updates.
            yield return new WaitForEndOfFrame();
            PositionateCore(entityPosition);
        }
        
        private void PositionateCore(Vector3 entityPosition)
        {
            // Moves the container to the target x plus the current gap and to the target y; a gap
            // of 3 and a target of (7, 2) give (10, 2, 0), since the two-argument Vector3
            // constructor sets z to 0.
            float widthError = HealthEffectContainer.transform.position.x - UIHealth.transform.position.x;

            HealthEffectContainer.transform.position = new Vector3(
                entityPosition.x + widthError,
                entityPosition.y);
            _isInitialPosition = true;
        }

        public void RefreshView(CombatEntityData combatEntityData)
        {
            UIHealth.UpdateHealth(combatEntityData.Health.CurrentHealth, combatEntityData.Health.MaximalHealth);
            
            // The panel refresh works on a copy of the entity's modifier list.
            List<BaseModifier> baseModifiersLeftAfterStatMods = new List<BaseModifier>(combatEntityData.BaseModifiers);
            RefreshModifierPanels(baseModifiersLeftAfterStatMods);
        }
        
        private void CreateModifierPanel(BaseModifier baseModifier)
        {
            GameObject UIEntityModifierPanelGO;

            UIEntityModifierPanelGO = _uiEntityModifierFactory.Create(EffectsParent);

            UI_BaseModifierPanel uiModifier= UIEntityModifierPanelGO.GetComponent<UI_BaseModifierPanel>();
            uiModifier.RefreshView(baseModifier);
            _modifierPanels.Add(uiModifier);
        }
        
        private void RefreshModifierPanels(List<BaseModifier> baseModifiers)
        {
            List<BaseModifier> nonStatModifiers = baseModifiers.FindAll(x =>
                !(
                    x is SalvoModifier || //salvo modifiers are alreayd rendered in stat area
                    x is NotTargetForEnemyModifier || //not really rendered for entity
                    x is StunnedModifier //meh, its status all the time, no need to show
                )
            );
            // The visible count is taken before this refresh changes anything, so repositioning
            // happens only when the number of shown panels will differ.
            int lastVisibleModifierPanels = _modifierPanels.FindAll(x => x.IsActive).Count;
            if (lastVisibleModifierPanels != nonStatModifiers.Count)
            {
                Positionate();
            }

            // Example: with 3 pooled panels and 1 modifier, panel 0 is shown and refreshed and
            // panels 1 and 2 are hidden; with no panels and 2 modifiers, two new panels are
            // created.
            for (int i = 0; i < nonStatModifiers.Count; i++)
            {
                BaseModifier baseModifier = nonStatModifiers[i];
                
                if (_modifierPanels.Count <= i)
                    CreateModifierPanel(baseModifier);
                else
                {
                    _modifierPanels[i].Show();
                    _modifierPanels[i].RefreshView(baseModifier);
                }
            }
            
            if(nonStatModifiers.Count >= _modifierPanels.Count)
                return;
            for (int i = nonStatModifiers.Count; i < _modifierPanels.Count; i++)
            {
                _modifierPanels[i].Hide();
            }
        }
        #endregion
    }
}
