/*
 * Holds a tutorial popup's text and screen position plus a pointer description. PointerData is a
 * mutable class whose scale starts at one on both axes, while its position and angle start at
 * zero.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class PointerData
    {
        public Vector2 Position;
        public float Angle;
        public Vector2 Scale = Vector2.one;
    }
    
    public class TutorialPopupData : BaseScenarioFlowContentDetails
    {
        private string _text;
        private Vector2 _position;
        private PointerData _pointerData;

        public TutorialPopupData(string newText, Vector2 newPosition, PointerData newPointerData)
        {
            _text = newText;
            _position = newPosition;
            _pointerData = newPointerData;
        }
        
        public string Text => _text;
        public Vector2 Position => _position;
        public PointerData PointerData => _pointerData;
    }
}
