// A point or size of a combat map, kept as three floats so map layouts can be saved.
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Combat.Board
{
    [global::System.Serializable]
    public class MapCoordinates
    {
        public float X;
        public float Y;
        public float Z;

        public MapCoordinates()
        {
        }

        public MapCoordinates(Vector3 vector)
        {
            X = vector.x;
            Y = vector.y;
            Z = vector.z;
        }
    }
}
