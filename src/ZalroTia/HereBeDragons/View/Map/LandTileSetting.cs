/*
 * Rotates every land object of a tile variant about the z axis, first by the given start rotation
 * and then by a further 180 degrees when the tile sits in a bottom corner.
 */
using ZalroTia.HereBeDragons.View.Combat;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class LandTileSetting : MonoBehaviour
    {
        public Transform[] landObjects;

        public void Positionate(UIPositionRootType destinationAlignment, float startRotation)
        {
            // Angles within one degree either side of zero are skipped, so a nearly unrotated
            // island leaves its objects untouched.
            if (startRotation > 1 || startRotation < -1)
            {
                for (int i = 0; i < landObjects.Length; i++)
                {
                    // Rotate adds to the current rotation, so calling Positionate twice stacks the
                    // turns.
                    landObjects[i].Rotate(Vector3.forward, startRotation);
                }
            }

            // Both bottom corners get the same half turn, and top corners get none.
            if(destinationAlignment == UIPositionRootType.BottomLeft)
            {
                for (int i = 0; i < landObjects.Length; i++)
                {
                    landObjects[i].Rotate(Vector3.forward, 180);
                }
            }else if (destinationAlignment == UIPositionRootType.BottomRight)
            {
                for (int i = 0; i < landObjects.Length; i++)
                {
                    landObjects[i].Rotate(Vector3.forward, 180);
                }
            }
        }
    }
}
