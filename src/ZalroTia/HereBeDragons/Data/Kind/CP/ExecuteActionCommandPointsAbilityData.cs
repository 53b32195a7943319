/*
 * Ability variant with no fields of its own. It relies on the base class for construction, saving
 * and loading, and the factory builds it without the row's Parameter.
 */
using Evsalor.Serialize;
using Google2u;
using ZalroTia.Import;
using UnityEngine;
using Zenject;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Data.Kind.CP
{
    public class ExecuteActionCommandPointsAbilityData : CommandPointsAbilityData
    {
        public ExecuteActionCommandPointsAbilityData(int newActivateCost, string newName, CommandPointsAbilityType newCommandPointsAbilityType, string newRawId) : base(newActivateCost, newName, newCommandPointsAbilityType, newRawId)
        {
        }
    }
}
