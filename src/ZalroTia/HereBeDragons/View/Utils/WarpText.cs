using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Utils
{
    /// <summary>
    /// Bends the text of its object along a curve. There is no text mesh here, so it only marks
    /// the text as warped.
    /// </summary>
    public class WarpText : MonoBehaviour
    {
    }
}
