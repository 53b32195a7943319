/*
 * A KindData subtype that adds no state or behaviour beyond naming itself MonsterKind in ToString;
 * KindDataFactory builds it for the monster ID.
 */
using Data.Player;
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Player;
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Data.Kind
{
    [global::System.Serializable]
    public class MonsterKindData : KindData
    {
        public MonsterKindData(KindID newKindID, string newName, KindSubType newSubType, PlayerProfileData newPlayerProfile) : base(newKindID, newName, newSubType, newPlayerProfile)
        {
        }

        public override string ToString()
        {
            return "MonsterKind";
        }
    }
}
