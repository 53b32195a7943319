/*
 * Describes one imported command-points ability row, with type and name as text and cost and
 * parameter as ints, and a wrapper that lists the rows. The numeric fields are zero until they are
 * set.
 */
#region
using System;
using System.Collections.Generic;

#endregion

namespace Google2u
{
    public class CommandPointsAbilityRaw : ZalroTia.Import.IRawData
    {
        public string ID
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public int Cost
        {
            get;
            set;
        }

        public int Parameter
        {
            get;
            set;
        }
    }

    public class CommandPointsAbilityRawDatabase
    {
        public List<CommandPointsAbilityRaw> CommandPointsAbilityRaw
        {
            get;
            set;
        }
    }
}
