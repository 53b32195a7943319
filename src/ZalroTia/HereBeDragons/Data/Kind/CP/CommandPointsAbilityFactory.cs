/*
 * Builds command-points ability objects from imported raw rows. Initialize runs ImportData, and
 * the base class calls CreateConcreteData for each row, which picks a subclass from the row's Type
 * text. GetCommandPointsAbility then scans the built entries and returns the first one whose
 * ability type matches.
 */
using Google2u;
using ZalroTia.Import;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Kind.CP
{
    public class CommandPointsAbilityFactory : RawDataFactory<CommandPointsAbilityRaw, CommandPointsAbilityData>, IInitializable
    {
        public CommandPointsAbilityFactory() : base(false)
        {
        }

        public void Initialize()
        {
            ImportData();
        }

        protected override CommandPointsAbilityData CreateConcreteData(string id, CommandPointsAbilityRaw rawData)
        {
            // Enum.Parse throws if the Type text names no enum member, and this overload is
            // case-sensitive.
            CommandPointsAbilityType commandPointsAbilityType = (CommandPointsAbilityType)Enum.Parse(typeof(CommandPointsAbilityType), rawData.Type);

            // Reroll and ExecuteAction ignore the row's Parameter. The increase, decrease and heal
            // types pass it on as their amount.
            if(commandPointsAbilityType == CommandPointsAbilityType.Reroll)
            {
                return new RerollCommandPointsAbilityData(rawData.Cost, rawData.Name, commandPointsAbilityType, rawData.ID);
            }
            else if(commandPointsAbilityType == CommandPointsAbilityType.IncreaseDiceValue)
            {
                return new IncreaseDiceValueCommandPointsAbilityData(rawData.Cost, rawData.Name, commandPointsAbilityType, rawData.ID, rawData.Parameter);
            }
            else if(commandPointsAbilityType == CommandPointsAbilityType.DecreaseDiceValue)
            {
                return new DecreaseDiceValueCommandPointsAbilityData(rawData.Cost, rawData.Name, commandPointsAbilityType, rawData.ID, rawData.Parameter);
            }
            else if(commandPointsAbilityType == CommandPointsAbilityType.Heal)
            {
                return new HealCommandPointAbilityData(rawData.Cost, rawData.Name, commandPointsAbilityType, rawData.ID, rawData.Parameter);
            }
            else if(commandPointsAbilityType == CommandPointsAbilityType.ExecuteAction)
            {
                return new ExecuteActionCommandPointsAbilityData(rawData.Cost, rawData.Name, commandPointsAbilityType, rawData.ID);
            }

            // Returned for a parsed type that has no branch above.
            return null;
        }

        public CommandPointsAbilityData GetCommandPointsAbility(CommandPointsAbilityType commandPointsAbilityType)
        {
            // Scans linearly in the order that AllConcreteIdList returns. If several entries share
            // a type, the first one wins, and null comes back when none match.
            List<string> idList = AllConcreteIdList();

            foreach(string id in idList)
            {
                CommandPointsAbilityData data = GetConcreteData(id);
                if(data.AbilityType == commandPointsAbilityType)
                {
                    return data;
                }
            }

            return null;
        }
    }
}
