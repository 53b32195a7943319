/*
 * Abstract root for dice coordinate details whose save, load and comparison do nothing: nothing is
 * written or read, and CompareTo reports every object as equal until a subclass overrides it.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public abstract class BaseDiceCoordinateDetails : IDataSerializable, IComparable
    {
        protected BaseDiceCoordinateDetails()
        {
        }

        public virtual void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            
        }

        public virtual void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            
        }

        public virtual int CompareTo(object obj)
        {
            return 0;
        }
    }

}
