/*
 * Rolling-dice request that also records the owning entity, by KindID and entity id, and an
 * optional map from int keys to BaseActionEffect values. It adds no serialization of its own, so
 * SaveData and LoadData carry only what RollingDiceRequest writes.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class RollingDiceRandomImpactRequest : RollingDiceRequest
    {
        /// <summary>
        /// Null unless a map is passed to the constructor, so readers of DiceValueIconTypes must
        /// handle null.
        /// </summary>
        private Dictionary<int, BaseActionEffect> _diceValueIconTypes = null;
        private KindID _kindOwner;
        private string _ownerEntityId;

        public RollingDiceRandomImpactRequest()
        {
            
        }

        public RollingDiceRandomImpactRequest(KindID kindOwner, string ownerEntityId, Dictionary<int, 
            BaseActionEffect> newDiceValueIconTypes = null,  int newCountDiceToRoll=1): base(newCountDiceToRoll)
        {
            _diceValueIconTypes = newDiceValueIconTypes;
            _kindOwner = kindOwner;
            _ownerEntityId = ownerEntityId;
        }

        public KindID KindOwner => _kindOwner;

        public string OwnerEntityId => _ownerEntityId;

        public Dictionary<int, BaseActionEffect> DiceValueIconTypes => _diceValueIconTypes;
    }
}
