/*
 * Ability variant that adds a by-value amount, which is serialized after the base cost and type.
 * Loading reads that amount only when the version tag is not one of the four strings checked
 * below. For those older tags the amount keeps the value given to the constructor.
 */
using Evsalor.Serialize;
using Google2u;
using ZalroTia.Import;
using UnityEngine;
using Zenject;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace ZalroTia.HereBeDragons.Data.Kind.CP
{
    public class IncreaseDiceValueCommandPointsAbilityData : CommandPointsAbilityData
    {
        private int _byValue;

        public IncreaseDiceValueCommandPointsAbilityData(int newActivateCost, string newName, CommandPointsAbilityType newCommandPointsAbilityType, string newRawId, int newByValue) : base(newActivateCost, newName, newCommandPointsAbilityType, newRawId)
        {
            // Assigned through the property, and no bounds are checked, so any int from the row's
            // Parameter is accepted.
            ByValue = newByValue;
        }

        public int ByValue
        {
            get
            {
                return _byValue;
            }
            set
            {
                _byValue = value;
            }
        }

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            bformatter.Serialize(stream, _byValue);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter, string version)
        {
            base.LoadData(stream, bformatter, version);
            
            // These tags mark streams written without the amount, so the method returns before
            // reading and leaves the stream positioned after the base fields.
            if(version == "HBD_v_001" 
                || version == "HBD_v_001"
                || version == "0.4"
                || version == "0.41")
            {
                return;
            }

            _byValue = (int)bformatter.Deserialize(stream);
        }
    }
}
