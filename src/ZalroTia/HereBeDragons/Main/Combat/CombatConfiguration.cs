/*
 * Stores the chosen combat modes as an array and writes them to, or reads them from, a stream with
 * a BinaryFormatter.
 */
using ZalroTia.HereBeDragons.Main;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Main.Combat
{
    [Serializable]
    public class CombatConfiguration : Evsalor.Serialize.IDataSerializable
    {
        /// <summary>
        /// A new configuration holds one mode, Standard. CurrentCombatConfigurationMode always
        /// reads element 0, so after loading an array of length 0 that getter throws
        /// IndexOutOfRangeException.
        /// </summary>
        public CombatConfigurationMode[] Setup = new CombatConfigurationMode[1];

        public CombatConfiguration()
        {
            Setup[0] = CombatConfigurationMode.Standard;
        }

        public CombatConfigurationMode CurrentCombatConfigurationMode
        {
            get { return Setup[0];}
        }

        public bool IsSet(CombatConfigurationMode option)
        {
            // IsSet is true when any element of Setup equals the option.
            return Array.IndexOf(Setup, option) != -1;
        }

        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            // The stream format is the element count followed by each mode as an int. LoadData
            // reads in the same order, so the two methods must change together.
            bformatter.Serialize(stream, Setup.Length);
            for(int i = 0; i < Setup.Length; i++)
            {
                bformatter.Serialize(stream, ((int)Setup[i]));
            }
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            int length = ((int)bformatter.Deserialize(stream));
            Setup = new CombatConfigurationMode[length];
            for(int i = 0; i < length; i++)
            {
                Setup[i] = (CombatConfigurationMode)bformatter.Deserialize(stream);
            }
        }
    }
}
