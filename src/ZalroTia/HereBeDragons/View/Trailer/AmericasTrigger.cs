/*
 * Trailer trigger: when a 2D collider carrying a ColumbusShip enters, that ship plays its arrival.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class AmericasTrigger : MonoBehaviour
    {
        private ColumbusShip _columbusShip = null;
        
        public void Awake()
        {

        }
        
        /// <summary>
        /// Colliders without a ColumbusShip are ignored; the latest lookup stays in _columbusShip.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D other)
        {
            _columbusShip = other.GetComponent<ColumbusShip>();
            if (_columbusShip != null)
            {
                _columbusShip.PlayArrive();
            }
        }
    }
}
