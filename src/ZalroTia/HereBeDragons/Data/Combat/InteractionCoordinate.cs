/*
 * Names the source and destination of a combat interaction, each as a kind ID plus a combat entity
 * ID. An unset side holds KindID.None and an empty string, and Clear returns all four values to
 * that state. SaveData and LoadData use one fixed order: source kind, source ID, destination kind,
 * destination ID.
 */
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Kind;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class InteractionCoordinate : IDataSerializable
    {
        private KindID _sourceKindId = KindID.None;
        private string _sourceCombatId = string.Empty;
        private KindID _destinationKindId = KindID.None;
        private string _destinationCombatId = string.Empty;

        public InteractionCoordinate()
        { }

        /// <summary>
        /// Fills only one side: the source by default, or the destination when isSource is false.
        /// The other side keeps its defaults.
        /// </summary>
        public InteractionCoordinate(KindID newKindId, string newCombatId, bool isSource = true)
        {
            if (isSource)
            {
                _sourceKindId = newKindId;
                _sourceCombatId = newCombatId;
            }
            else
            {
                _destinationKindId = newKindId;
                _destinationCombatId = newCombatId;
            }
        }

        public InteractionCoordinate(KindID sourceKindId, string sourceCombatId, 
                                     KindID destinationKindId, string destinationCombatId)
        {
            _sourceKindId = sourceKindId;
            _sourceCombatId = sourceCombatId;
            _destinationKindId = destinationKindId;
            _destinationCombatId = destinationCombatId;
        }

        /// <summary>
        /// Resets to the same values the field initializers give, so a cleared coordinate matches a
        /// new empty one field by field.
        /// </summary>
        public void Clear()
        {
            _sourceKindId = KindID.None;
            _sourceCombatId = string.Empty;
            _destinationKindId = KindID.None;
            _destinationCombatId = string.Empty;
        }

        public KindID SourceKindId
        {
            get { return _sourceKindId; }
            set { _sourceKindId = value; }
        }

        public string SourceCombatId
        {
            get { return _sourceCombatId; }
            set { _sourceCombatId = value; }
        }

        public KindID DestinationKindId
        {
            get { return _destinationKindId; }
            set { _destinationKindId = value; }
        }

        public string DestinationCombatId
        {
            get { return _destinationCombatId; }
            set { _destinationCombatId = value; }
        }

        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _sourceKindId);
            bformatter.Serialize(stream, _sourceCombatId);
            bformatter.Serialize(stream, _destinationKindId);
            bformatter.Serialize(stream, _destinationCombatId);
        }

        /// <summary>
        /// Must read in the exact order SaveData writes. Reordering either method misreads the
        /// values, and a type mismatch makes a cast throw.
        /// </summary>
        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            _sourceKindId = (KindID)bformatter.Deserialize(stream);
            _sourceCombatId = (string)bformatter.Deserialize(stream);
            _destinationKindId = (KindID)bformatter.Deserialize(stream);
            _destinationCombatId = (string)bformatter.Deserialize(stream);
        }
    }
}
