/*
 * Builds the rich-text label shown over an attack target and, for salvo attacks, a separate
 * equation line, then passes the label to the inherited Open. A positive effect value takes
 * precedence and hides the equation window. Otherwise the sign of the salvo damage picks one of
 * three labels and decides whether the inactive background is shown.
 */
using TMPro;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Salvo
{
    public class UI_AttackInformation: UI_TargetInformation
    {
        [SerializeField]
        private TextMeshProUGUI _equationText;
        [SerializeField]
        private GameObject _equationWindow;
        [SerializeField]
        private GameObject _uninactiveBackground;

        /// <summary>
        /// The equation text is written only in the salvo branch, so when an effect value is shown
        /// it keeps its old text, hidden with its window.
        /// </summary>
        public void Open(int effectDamageValue, int salvoDamageValue, int defence, bool isUndoButtonVisible)
        {
            string info = string.Empty;

            if (effectDamageValue > 0)
            {
                _equationWindow.SetActive(false);
                info = ComposeDamageInfo(effectDamageValue);
            }
            else
            {
                _equationWindow.SetActive(true);
                // A negative salvo value means the attack did not get past defence. The label
                // reports the defence left, not damage dealt.
                if(salvoDamageValue < 0)
                {
                    // Example: defence 5 and salvo -2 give 3, shown as "-3".
                    int defenceDamage = defence + salvoDamageValue;
                    info = ComposeDefenceLostInfo(defenceDamage);
                    _uninactiveBackground.SetActive(true);
                }
                else if(salvoDamageValue == 0)
                {
                    info = ComposeNoDamageInfo();
                    _uninactiveBackground.SetActive(true);
                }
                else
                {
                    info = ComposeDamageInfo(salvoDamageValue);
                    _uninactiveBackground.SetActive(false);
                }

                // Adds defence back to the salvo value so that the equation reads attack minus
                // defence. For example, salvo 3 with defence 2 shows 5 and 2.
                int attack = salvoDamageValue + defence;

                _equationText.text = ComposeEquationInfo(defence, attack);
            }

            base.Open (info, isUndoButtonVisible);
        }

        private string ComposeEquationInfo(int defence, int attack)
        {
            return $"{attack}<sprite=0> - {defence}<sprite=2>";
        }

        private string ComposeNoDamageInfo()
        {
            return $"<style=DefenceLost>{0}<sprite=10></style>";
        }

        private string ComposeDefenceLostInfo(int defenceLost)
        {
            return $"<style=DefenceLost>-{defenceLost}<sprite=8></style>";
        }

        private string ComposeDamageInfo(int damage)
        {
            // Negates the value so that positive damage is printed with a leading minus. For
            // example, 4 is shown as "-4".
            damage *= -1;
            return $"<style=AttackInfo>{damage}<sprite=1></style>";
        }
    }
}
