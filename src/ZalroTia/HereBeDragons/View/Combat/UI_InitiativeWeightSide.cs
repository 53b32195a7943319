/*
 * Displays one side's dice total and initiative state on the initiative scale. RefreshView either
 * applies the new value and color at once or animates them: a shake when initiative is lost, a
 * color tween when the state flips, and a coroutine that counts the number up or down.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_InitiativeWeightSide : MonoBehaviour
    {
        [Inject]
        private HBDResourceManager _hbdResourceManager;
        
        [SerializeField]
        private RectTransform _renderer;
        [SerializeField]
        private TextMeshProUGUI _initiativeValueText;
        [SerializeField]
        private UnityEngine.UI.Image _imageToColor;

        private IEnumerator _changeDiceValueCoroutine;

        public float Shake = 4f;
        public int Repeat = 15;

        /// <summary>
        /// State stored by the previous RefreshView. It is compared with the new values to decide
        /// which animations run.
        /// </summary>
        private bool _hasInitiative;
        private int _diceValue;

        public bool HasInitiative => _hasInitiative;

        public void RefreshView(int newDiceValue, bool hasInitiative, bool displayInitiativeChanges)
        {
            #region Declare variables
            
            // Matches the length of the shake: Repeat cycles of 0.1 s each, so 1.5 s at the
            // default Repeat of 15.
            float colorChangeAnimationTime = Repeat * 0.1f;

            #endregion

            if (displayInitiativeChanges)
            {
                if (_hasInitiative && !hasInitiative)
                {
                    SignalizeInitiativeChange();
                }

                if (_hasInitiative != hasInitiative)
                {
                    LeanTween.color(_imageToColor.GetComponent<RectTransform>(), 
                        _hbdResourceManager.GetColor(hasInitiative ? 
                            HBDColorID.InitiativeSideActive : HBDColorID.InitiativeSideInactive), 
                        colorChangeAnimationTime);
                }

                if (_diceValue != newDiceValue)
                {
                    // A count still in progress is stopped and the text is set to the stored
                    // value, which is the target that count was heading for. The new count then
                    // starts from a consistent label.
                    if (_changeDiceValueCoroutine != null)
                    {
                        StopCoroutine(_changeDiceValueCoroutine);
                        _initiativeValueText.text = _diceValue.ToString();
                    }

                    _changeDiceValueCoroutine = CountNewValue(newDiceValue, _diceValue);
                    StartCoroutine(_changeDiceValueCoroutine);
                    _diceValue = newDiceValue;
                }
            }
            else
            {
                _diceValue = newDiceValue;
                _initiativeValueText.text = newDiceValue.ToString();
                _imageToColor.color = _hbdResourceManager.GetColor(hasInitiative ? 
                    HBDColorID.InitiativeSideActive : 
                    HBDColorID.InitiativeSideInactive);
            }

            _hasInitiative = hasInitiative;
        }

        /// <summary>
        /// Shows every value from old to new inclusive, one every 0.15 s. Counting from 3 to 6
        /// takes 4 steps, showing 3, 4, 5 and 6, with the last at 0.6 s.
        /// </summary>
        private IEnumerator CountNewValue(int newDiceValue, int oldDiceValue)
        {
            float animationTime = 0.15f;
            int stepsCount = Mathf.Abs(oldDiceValue - newDiceValue) + 1;
            int sign = oldDiceValue < newDiceValue ? 1 : -1;

            for (int i = 0; i < stepsCount; i++)
            {
                yield return new WaitForSeconds(animationTime);
                _initiativeValueText.text = (oldDiceValue + i * sign).ToString();
            }
        }

        private void SignalizeInitiativeChange()
        {
            LeanTween.moveLocalX(_renderer.gameObject, _renderer.transform.localPosition.x + Shake, 0.1f).
                setEase(LeanTweenType.easeShake).
                setRepeat(Repeat);
        }

        public int GetDiceValue()
        {
            return _diceValue;
        }
    }
}
