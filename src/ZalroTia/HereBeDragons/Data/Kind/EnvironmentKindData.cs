/*
 * Kind record for environments. It adds a list of effect objects to the base kind data and answers
 * whether any of those effects is an offering.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;

namespace ZalroTia.HereBeDragons.Data.Kind
{
    [Serializable]
    public class EnvironmentKindData : KindData
    {
        private List<BaseEnvironmentEffectData> _effects;

        public EnvironmentKindData(KindID newKindID, string newName, KindSubType newSubType, ZalroTia.HereBeDragons.Data.Player.PlayerProfileData newPlayerProfile, List<BaseEnvironmentEffectData> newEffects) : base(newKindID, newName, newSubType, newPlayerProfile)
        {
            // The list is kept by reference, and IsOffering requires it to be non-null.
            _effects = newEffects;
        }

        public List<BaseEnvironmentEffectData> Effects
        {
            get
            {
                return _effects;
            }
        }

        public bool IsOffering()
        {
            // Returns true when at least one effect is an offering or a subtype of it, because the
            // check uses is.
            return null != _effects.Find(x => x is OfferingEnvironmentEffectData);
        }

        public override string ToString()
        {
            return "EnvironmentKind";
        }
    }
}
