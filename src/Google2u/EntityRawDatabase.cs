/*
 * Defines the raw shape of one imported entity row and a wrapper that holds all rows. Health,
 * attack and defence arrive as ints. Actions, extended attacks and extended defences arrive as
 * string lists for other code to resolve. The upgrade caps sit beside the base values, and nothing
 * here ties the two together.
 */
#region
using System;
using System.Collections.Generic;

#endregion

namespace Google2u
{
    public class EntityRaw : ZalroTia.Import.IRawData
    {
        public string ID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string SubType
        {
            get;
            set;
        }

        public List<string> Actions
        {
            get;
            set;
        }

        /// <summary>
        /// Current and maximal health are separate fields, and nothing here keeps the current value
        /// at or below the maximal one.
        /// </summary>
        public int CurrentHealth
        {
            get;
            set;
        }

        public int MaximalHealth
        {
            get;
            set;
        }

        public int BaseAttack
        {
            get;
            set;
        }

        public int BaseDefence
        {
            get;
            set;
        }

        public string SalvoAttackType
        {
            get;
            set;
        }

        public int MaximalExtends
        {
            get;
            set;
        }

        public List<string> ExtendedAttacks
        {
            get;
            set;
        }

        public List<string> ExtendedDefences
        {
            get;
            set;
        }

        public int MaximalHealthToUpgrade
        {
            get;
            set;
        }

        public int MaximalBaseAttackToUpgrade
        {
            get;
            set;
        }

        public int MaximalBaseDefenceToUpgrade
        {
            get;
            set;
        }
    }

    public class EntityRawDatabase
    {
        public List<EntityRaw> EntityRaw
        {
            get;
            set;
        }
    }
}
