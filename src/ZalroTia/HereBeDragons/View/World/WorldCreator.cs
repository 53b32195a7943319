// The sea world of a scene: a rectangle centred on this object. Initialize reports the world as
// generated, and wave makers then fill it.
using System;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.World
{
    public class WorldCreator : MonoBehaviour
    {
        [SerializeField]
        private float _width = 40f;
        [SerializeField]
        private float _height = 24f;

        public event Action OnWoldGenerated;

        public Vector3 TopLeftPosition => transform.position + new Vector3(-_width / 2, _height / 2, 0);
        public Vector3 TopRightPosition => transform.position + new Vector3(_width / 2, _height / 2, 0);
        public Vector3 BottomRightPosition => transform.position + new Vector3(_width / 2, -_height / 2, 0);

        public void Initialize()
        {
            if (OnWoldGenerated != null)
            {
                OnWoldGenerated();
            }
        }
    }
}
