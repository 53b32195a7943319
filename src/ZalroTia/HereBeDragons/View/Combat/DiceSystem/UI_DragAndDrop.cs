// Base of the draggable UI elements: while dragged the element is lifted onto the canvas and follows the
// pointer, and when the drag ends it goes back to where it started.
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DragAndDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        #region Fields

        /// <summary>
        /// The dragged element is moved under this transform so it is drawn above everything else.
        /// </summary>
        public Transform CanvasTransform { get; set; }

        /// <summary>
        /// Reads only this object's own active flag, which the owner turns off to disable the element.
        /// </summary>
        public bool IsActive => gameObject.activeSelf;

        private bool _isDragged;
        private Transform _startParent;
        private Vector3 _startLocalPosition;
        private int _startSiblingIndex;

        #endregion

        #region Methods on Events (editor)

        public void Start()
        {
            Initialize();
        }

        #endregion

        #region Methods

        public virtual void Initialize()
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            _isDragged = true;
            _startParent = transform.parent;
            _startLocalPosition = transform.localPosition;
            _startSiblingIndex = transform.GetSiblingIndex();
            transform.SetParent(CanvasTransform, true);
            transform.SetAsLastSibling();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_isDragged)
            {
                return;
            }

            transform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            EndDrag();
        }

        /// <summary>
        /// Puts the element back where the drag began. A drop on a slot calls it before the drag
        /// itself ends, so the second call finds nothing to restore.
        /// </summary>
        protected virtual void EndDrag()
        {
            if (!_isDragged)
            {
                return;
            }

            _isDragged = false;
            transform.SetParent(_startParent, false);
            transform.SetSiblingIndex(_startSiblingIndex);
            transform.localPosition = _startLocalPosition;
        }

        #endregion
    }
}
