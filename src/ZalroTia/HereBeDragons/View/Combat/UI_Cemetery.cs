/*
 * Parks the views of defeated combat entities under this object, deactivated, and remembers each
 * one by entity id; adding an id again replaces the earlier view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_Cemetery : MonoBehaviour
    {
        private Dictionary<string,UI_CombatEntity> _combatEntityIDToView = new Dictionary<string, UI_CombatEntity>();
        
        public void AddDeadCombatEntity(string combatEntityId,UI_CombatEntity uiCombatEntity)
        {
            _combatEntityIDToView[combatEntityId] = uiCombatEntity;
            uiCombatEntity.transform.SetParent(transform);
            uiCombatEntity.gameObject.SetActive(false);
        }
    }
}
