/*
 * Drives one 3D die in the combat UI. Its value is read from the wall the Dice component reports,
 * mapped through DiceTextureManager, and a six-entry rotation table turns a value or a detected
 * wall into a fixed orientation. LeanTween moves it into slots or to positions, and Unity mouse
 * callbacks turn drag and release into OnDiceDrag and OnDiceDrop events. Touch is off after Awake
 * and ReInitialize and comes on only through EnableDragging(true); move tweens suspend it and
 * restore the earlier state when they finish.
 */
using System;
using System.Collections.Generic;
using DiceMaster;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    [RequireComponent(typeof(MeshCollider))]
    public class UI_DiceController : MonoBehaviour
    {
        /// <summary>
        /// Tween duration in seconds used by MoveDieToParentSlot and MoveDie; ForceAnimateDie takes
        /// its own duration.
        /// </summary>
        public float        AssignDiceTime = 0.5f;
        public LeanTweenType AssignDiceTweenType = LeanTweenType.easeInOutQuad;
        
        [SerializeField] private DiceSound _diceSound;
        
        /// <summary>
        /// Gates OnMouseDrag and OnTouchUp; while false, drags and releases are ignored.
        /// </summary>
        private bool                    _isTouchEnabled = true;
        /// <summary>
        /// Only one pending callback is kept, so a new move started before the previous one
        /// finishes replaces it.
        /// </summary>
        private Action<UI_DiceController> _onDiceAnimationEnd;
        private UI_DiceSlot             _owner = null;
        /// <summary>
        /// Screen-space position captured when a drag starts; its z keeps the die at the same
        /// distance from the camera while it follows the mouse.
        /// </summary>
        private Vector3 screenPoint;
        /// <summary>
        /// Makes InitializeDrag, and so OnDiceDrag, run once per drag; cleared on touch up and in
        /// ReInitialize.
        /// </summary>
        private bool _isDragInitalized = false;
        private Rigidbody _rigidbody;

        private Dice _dice;
        private DiceTextureManager _diceTextureManager;

        /// <summary>
        /// Touch state saved before a move tween and restored when the tween completes.
        /// </summary>
        private bool _previousDraggingState;
        
        public delegate void DiceDragEvent(UI_DiceController go);
        public event DiceDragEvent OnDiceDrag;
        public event DiceDragEvent OnDiceDrop;
        /// <summary>
        /// Translates the wall the Dice component reports into the value DiceTextureManager holds
        /// for that wall, so the result follows the die's current orientation.
        /// </summary>
        public int DiceValue
        {
            get
            {
                var touchingWallIndex = _dice.GetWallIndex();
                
                var value = _diceTextureManager.GetDiceValue(touchingWallIndex);
                
                return value;
            }
        }

        /// <summary>
        /// Detaching makes localScale equal world scale, so the die ends at 0.8 in world space;
        /// reassigning the parent keeps that world scale and recomputes the local one.
        /// </summary>
        public void FixScale()
        {
            var parent = transform.parent;
            transform.parent = null;
            transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            transform.parent = parent;
        }

        public UI_DiceSlot Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Returns -1 while the die sits in no slot.
        /// </summary>
        public int DiceSlotIndex()
        {
            if (Owner == null)
            {
                return -1;
            }
            
            return Owner.DiceSlotIndex();
        }

        public DiceSlotType DiceSlotType()
        {
            if (Owner == null)
            {
                return ZalroTia.HereBeDragons.View.Combat.DiceSystem.DiceSlotType.None;
            }

            return Owner.DiceSlotType();
        }

        public void ResetDiceIcons()
        {
            _diceTextureManager.ResetDiceIcons();
        }

        /// <summary>
        /// Touch starts disabled, so a new die cannot be dragged until EnableDragging(true).
        /// </summary>
        public void Awake()
        {
            _dice = GetComponent<Dice>();

            _rigidbody = GetComponent<Rigidbody>();
            DisableTouch();
            
            _diceTextureManager = GetComponent<DiceTextureManager>();
            _diceTextureManager.Initialize();
        }

        //Comment: We want to ReInitialize a dice. We want to revert it to state like it has been taken
        //from a dice pool.
        public void ReInitialize(HBDResourceManager hbdResourceManager)
        {
            // Clears the owner and drag state, turns touch off and makes the rigidbody
            // non-kinematic again so physics can move the die.
            _diceSound.Initialize(hbdResourceManager);
            DisableTouch();
            _owner = null;
            _isDragInitalized = false;
            EnablePhysics(true);
        }

        public void FixStraightPosition()
        {
            //We want to keep only x,y,z angles so we can fit into set of valid coordinates
            var x = GetCoordinateFixedValue(transform.eulerAngles.x);
            var y = GetCoordinateFixedValue(transform.eulerAngles.y);
            var z = GetCoordinateFixedValue(transform.eulerAngles.z);
            transform.rotation = Quaternion.Euler(new Vector3(x,y,z));

            // Each Euler angle is first snapped to the nearest multiple of 90; the wall is read
            // after that snap and its table rotation then replaces the snapped one. Walls are
            // 1-based here.
            var wallIndex = _dice.GetWallIndex() - 1;
            transform.rotation = Quaternion.Euler(s_rotationSetForCorrectRotation[wallIndex]);
        }


        /// <summary>
        /// Entry i is the rotation for value or wall i + 1, shared by SetValue and
        /// FixStraightPosition; values outside 1 to 6 fall outside the table.
        /// </summary>
        static Vector3[] s_rotationSetForCorrectRotation = new Vector3[]
        {
            new Vector3(0, 90, 0), 
            new Vector3(0, 90, 270), 
            new Vector3(0, 180, 270),
            new Vector3(0, 0, 90), 
            new Vector3(90, 0, 0), 
            new Vector3(0, 270, 0)
        };

        
        public void SetIcons(Dictionary<int, BaseActionEffect> diceValueIconTypes)
        {
            _diceTextureManager.SetDiceIcons(diceValueIconTypes);
        }

        public void SetVisualNumbers(
            Dictionary<int, int> diceWallNewNumbers)
        {
            _diceTextureManager.SetDiceNumbers(diceWallNewNumbers);
        }
        
        public void SetDiceToAssignedState()
        {
            EnableDragging(false);
            SetDiceOldColor();
        }

        public void SetDiceOldColor()
        {
            _diceTextureManager.SetDiceOldColor();
        }
        
        public void SetDiceDefaultColor()
        {
            _diceTextureManager.SetDiceDefaultColor();
        }

        /// <summary>
        /// Value 3 maps to index 2, the rotation (0, 180, 270). Animated changes rotate over one
        /// second with LeanTween.
        /// </summary>
        public void SetValue(int value, bool isAnimated = false)
        {
            //Comment: Read rotation data value and set it.
            int wallIndex = value - 1;
            
            if (isAnimated)
            {
                LeanTween.rotate(this.gameObject, s_rotationSetForCorrectRotation[wallIndex], 1.0f);
            }
            else
            {
                transform.rotation = Quaternion.Euler(s_rotationSetForCorrectRotation[wallIndex]);
            }
        }
        
        public void EnablePhysics(bool isEnabled)
        {
            // Disabling physics makes the rigidbody kinematic, so forces and gravity stop moving
            // it.
            _rigidbody.isKinematic = !isEnabled;
        }
        
        public void EnableDragging(bool isDragable)
        {
            if (isDragable)
            {
                EnableTouch();
            }
            else
            {
                DisableTouch();
            }
        }

        /// <summary>
        /// Raycasts the UI at the current mouse position, not the die's, and returns the first hit
        /// carrying a UI_DiceSlot in raycast result order, or null.
        /// </summary>
        public UI_DiceSlot DetectSlot(GraphicRaycaster graphicRaycaster)
        {
            PointerEventData pointer = new PointerEventData(null);
            pointer.position = Input.mousePosition;
            List< RaycastResult > results = new List< RaycastResult >();
            graphicRaycaster.Raycast(pointer, results);
            for (int j = 0; j < results.Count; j++)
            {
                var slot = results[j].gameObject.GetComponent<UI_DiceSlot>();
                if (slot != null)
                {
                    return slot;
                }
            }

            return null;
        }

        // Animation manipulation
        public void MoveDieToParentSlot(Transform destinationParent, Action<UI_DiceController> endAnimationCallback = null)
        {
            _onDiceAnimationEnd = endAnimationCallback;
            _previousDraggingState = _isTouchEnabled;
            EnableDragging(false);
            transform.SetParent(destinationParent);
            LeanTween
                .moveLocal(this.gameObject, Vector3.zero, AssignDiceTime)
                .setEase(this.AssignDiceTweenType)
                .setOnComplete(this.OnAnimateAssigning);
        }

        /// <summary>
        /// Same flow as MoveDieToParentSlot, but the destination is in world space and the parent
        /// is unchanged.
        /// </summary>
        public void MoveDie(Vector3 destination, Action<UI_DiceController> endAnimationCallback = null)
        {
            _onDiceAnimationEnd = endAnimationCallback;
            _previousDraggingState = _isTouchEnabled;
            EnableDragging(false);
            LeanTween
                .move(this.gameObject, destination, AssignDiceTime)
                .setEase(this.AssignDiceTweenType)
                .setOnComplete(this.OnAnimateMovement);
        }

        private void OnAnimateMovement()
        {
            EnableDragging(_previousDraggingState);
            
            if (_onDiceAnimationEnd != null)
            {
                _onDiceAnimationEnd(this);
            }
        }

        private void OnAnimateAssigning()
        {
            // Snaps to exactly zero once the tween ends, then restores touch and runs the callback
            // like a plain move.
            transform.localPosition = Vector3.zero;
            OnAnimateMovement();
        }

        /// <summary>
        /// Unlike the other moves, this leaves the touch state alone and calls endAnimationCallback
        /// with callbackParam without a null check.
        /// </summary>
        public void ForceAnimateDie(Transform parent, float animationTime, Action<object> endAnimationCallback, object callbackParam)
        {
            transform.SetParent(parent);
            Vector3 destinationVector = Vector3.zero;
            var twissAnimDescriptor = LeanTween.moveLocal(this.gameObject, destinationVector, animationTime);
            twissAnimDescriptor.setEase(this.AssignDiceTweenType);
            twissAnimDescriptor.setLoopOnce();
            twissAnimDescriptor.setOnComplete(()=> { transform.localPosition = Vector3.zero; endAnimationCallback(callbackParam); } );
        }

        /// <summary>
        /// The first five entries are distances to 0, 90, 180, 270 and 360; the matching candidate
        /// sits five places later. For 268 the distances are 268, 178, 88, 2, 92, so index 3 wins
        /// and 270 is returned. With a tie the strict comparison keeps the earlier candidate, so 45
        /// gives 0.
        /// </summary>
        private float GetCoordinateFixedValue(float coordinateValue)
        {
            //Comment: Method returns an properly coordinate
            var coordinateSet = new[]
            {
                Mathf.Abs(coordinateValue),
                Mathf.Abs(coordinateValue - 90), 
                Mathf.Abs(coordinateValue - 180),
                Mathf.Abs(coordinateValue - 270),
                Mathf.Abs(coordinateValue - 360),
                0.0f,
                90.0f,
                180.0f,
                270.0f,
                360.0f
            };

            float min = 300;
            int foundingIndex = -1;

            for (int i = 0; i < 5; i++)
            {
                if (coordinateSet[i] < min)
                {
                    min = coordinateSet[i];
                    foundingIndex = i;
                }
            }

            return coordinateSet[foundingIndex + 5];
        }

        /// <summary>
        /// Called by Unity while the button stays held after clicking the collider. The first call
        /// starts the drag, and each call places the die under the mouse at the captured depth.
        /// </summary>
        void OnMouseDrag()
        {
            if (_isTouchEnabled == false)
            {
                return;
            }
            
            InitializeDrag();
            
            Vector3 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            Vector3 screenPosition = Camera.main.ScreenToWorldPoint(position);
            transform.position = screenPosition;  

        }

        void OnMouseUp()
        {
            OnTouchUp();
        }

        private void InitializeDrag()
        {
            if (_isDragInitalized)
            {
                return;
            }

            _isDragInitalized = true;
            
            Highlight(true);
            
            OnDiceDrag?.Invoke(this);
            
            screenPoint = Camera.main.WorldToScreenPoint(transform.position);  
        }

        private void Highlight(bool highlight)
        {
        }

        private void DisableTouch()
        {
            _isTouchEnabled = false;
        }

        private void EnableTouch()
        {
            _isTouchEnabled = true;
        }

        /// <summary>
        /// Ignored while touch is disabled. Otherwise it raises OnDiceDrop and clears the drag
        /// flag, so the next drag raises OnDiceDrag again.
        /// </summary>
        public void OnTouchUp()
        {
            
            if (_isTouchEnabled == false )
            {
                return;
            }
            
            Highlight(false);
            
            OnDiceDrop?.Invoke(this);
            _isDragInitalized = false;
        }
    }
}
