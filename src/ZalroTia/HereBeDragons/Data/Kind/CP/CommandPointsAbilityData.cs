/*
 * Base record for a command-points ability. The constructor sets cost, name, ability type and raw
 * ID, and subclasses add their own fields. Saving writes only the cost and the ability type, in
 * that order, and the versioned load reads them back in the same order. Name and raw ID are never
 * written to the stream.
 */
using Evsalor.Serialize;
using Google2u;
using ZalroTia.Import;
using System;
using UnityEngine;
using Zenject;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace ZalroTia.HereBeDragons.Data.Kind.CP
{
    [Serializable]
    public class CommandPointsAbilityData : IDataSerializable
    {
        private string _rawID;
        private int _activateCost;
        private string _name;
        private CommandPointsAbilityType _commandPointsAbilityType;

        public CommandPointsAbilityData(int newActivateCost, string newName, CommandPointsAbilityType newCommandPointsAbilityType, string newRawId)
        {
            _activateCost = newActivateCost;
            _name = newName;
            _commandPointsAbilityType = newCommandPointsAbilityType;
            _rawID = newRawId;
        }

        public int ActivateCost
        {
            get
            {
                return _activateCost;
            }
            set
            {
                _activateCost = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public CommandPointsAbilityType AbilityType
        {
            get
            {
                return _commandPointsAbilityType;
            }
        }

        public string RawId
        {
            get
            {
                return _rawID;
            }
        }

        /// <summary>
        /// Subclasses call this first and then append their own fields, so the stream holds the
        /// base fields followed by the subclass fields.
        /// </summary>
        public virtual void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _activateCost);
            bformatter.Serialize(stream, _commandPointsAbilityType);
        }

        /// <summary>
        /// This overload reads nothing. State is restored only through the versioned overload
        /// below.
        /// </summary>
        public virtual void LoadData(Stream stream, BinaryFormatter bformatter)
        {
        }

        public virtual void LoadData(Stream stream, BinaryFormatter bformatter, string version)
        {
            // The reads must mirror the order in SaveData. Swapping them would assign each stored
            // value to the wrong field.
            _activateCost = (int)bformatter.Deserialize(stream);
            _commandPointsAbilityType = (CommandPointsAbilityType)bformatter.Deserialize(stream);
        }
    }
}
