/*
 * Request that moves one die from a source DiceCoordinate to a destination, and either coordinate
 * may be null. Instances are ordered by source first and destination second, with null coordinates
 * sorting before set ones. Each coordinate is serialized as a presence marker followed by its body
 * only when present. LoadData reads source and then destination using the same pattern.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Request
{
    public class SingleAssignDiceRequest : BaseRequest,  IComparable
    {
        private DiceCoordinate _source;
        private DiceCoordinate _destination;
        
        public SingleAssignDiceRequest()
        {
        }

        public DiceCoordinate Source
        {
            get => _source;
            set => _source = value;
        }

        public DiceCoordinate Destination
        {
            get => _destination;
            set => _destination = value;
        }

        /// <summary>
        /// Returns 1 for a null argument and throws ArgumentException for any other type. For
        /// example, if the sources are equal by DiceCoordinate.CompareTo and this destination is
        /// null while the other is set, the result is -1. Equal sources and equal destinations fall
        /// through to 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            
            if (obj is SingleAssignDiceRequest diceRequest)
            {
                int result = CompareCoordinates(_source, diceRequest.Source);
                if (result == 0)
                    result = CompareCoordinates(_destination, diceRequest.Destination);
                if (result != 0)
                {
                    return result;
                }
            }
            else
            {
                throw new ArgumentException("Object is not a SingleAssignDiceRequest");
            }
            
            return 0;
        }

        private static int CompareCoordinates(DiceCoordinate a, DiceCoordinate b)
        {
            // Two nulls count as equal and null sorts first, so DiceCoordinate.CompareTo is only
            // called with two non-null values.
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            return a.CompareTo(b);
        }

        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            DiceCoordinate.SavePresence(stream, bformatter, _source);
            if(_source != null)
                _source.SaveData(stream, bformatter);
            DiceCoordinate.SavePresence(stream, bformatter, _destination);
            if(_destination != null)
                _destination.SaveData(stream, bformatter);
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
             _source = DiceCoordinate.LoadPresence(stream, bformatter);
            if(_source != null)
                _source.LoadData(stream, bformatter);
            
            _destination = DiceCoordinate.LoadPresence(stream, bformatter);
            if(_destination != null)
                _destination.LoadData(stream, bformatter);
        }
    }
}
