/*
 * Converts the screen corners to world space through the main camera once, at construction, and
 * derives the map rectangle from them. The map shares the screen's top edge and sides, but its
 * bottom is raised by _bottomBorderHeight world units. With a view 10 units tall, the map is 7.5
 * units high. The values do not follow later camera or screen changes, so a new instance is needed
 * to refresh them.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class ScreenUtils
    {
        private Vector3 _topLeftPosition;
        private Vector3 _bottomRightPosition;
        private float _bottomBorderHeight = 2.5f;

        public ScreenUtils()
        {
            Vector3 topLeftScreenPosition = new Vector3(0, Screen.height, 0);
            Vector3 bottomRightScreenPosition = new Vector3(Screen.width, 0, 0); //utilisation des coordonnes de l'écran pour le positionnement en monde.

            _bottomRightPosition = Camera.main.ScreenToWorldPoint(bottomRightScreenPosition);
            _topLeftPosition = Camera.main.ScreenToWorldPoint(topLeftScreenPosition);
        }

        private Vector3 BottomRighWorldScreenPosition { get { return _bottomRightPosition; } }
        private Vector3 TopLeftScreenWorldPosition { get { return _topLeftPosition; } }

        private float ScreenWorldWidth { get { return Mathf.Abs(ScreenWorldSize.x); } }
        private float ScreenWorldHeight { get { return Mathf.Abs(ScreenWorldSize.y); } }
        private Vector3 ScreenWorldSize { get { return _topLeftPosition - _bottomRightPosition; } }

        public Vector3 BottomRightMapPosition { get { return new Vector3(_bottomRightPosition.x, _bottomRightPosition.y + _bottomBorderHeight); } }
        public Vector3 TopLeftMapPosition { get { return _topLeftPosition;  } }

        public float MapWidth { get { return Mathf.Abs(MapSize.x); } }
        public float MapHeight { get { return Mathf.Abs(MapSize.y); } }
        /// <summary>
        /// The size is top-left minus bottom-right, and MapWidth and MapHeight make it positive
        /// with Abs.
        /// </summary>
        private Vector3 MapSize { get { return TopLeftMapPosition - BottomRightMapPosition; } }
    }
}
