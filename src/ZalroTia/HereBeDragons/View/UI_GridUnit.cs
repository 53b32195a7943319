using UnityEngine;

namespace ZalroTia.HereBeDragons.View
{
    /// <summary>
    /// One cell of a UI_GridBoard.
    /// </summary>
    public class UI_GridUnit : MonoBehaviour
    {
    }
}
