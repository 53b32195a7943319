/*
 * Heal variant of target picking. One shared informer shows how much health the hovered target can
 * actually gain, and it uses the same hold-to-confirm, decline and stop handling as the attack
 * detector.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Combat;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Salvo
{
    public class UI_HealTargetDetector: UI_BasicTargetDetector
    {
        public UI_TargetInformation TargetInformation;

        protected override void HideTargetInformation()
        {
            TargetInformation.Close();
        }

        protected override void ChooseTarget()
        {
            TargetInformation.ShowAcceptProgression(ApproveTarget, DeclineTarget, WriteLog);
            base.ChooseTarget();
        }

        protected override void DeclineTarget()
        {
            base.DeclineTarget();
            DeselectTarget();
            HideTargetInformation();
        }

        /// <summary>
        /// Caps the heal at the missing health. For example, maximum 20, current 15 and effect 8
        /// show "+5".
        /// </summary>
        protected override void SetTargetInformation(CombatEntityData targetCombatEntityData, UI_CombatEntity targetCombatEntityView)
        {
            base.SetTargetInformation(targetCombatEntityData, targetCombatEntityView);

            int avaiableHealRange = targetCombatEntityData.Health.MaximalHealth - targetCombatEntityData.Health.CurrentHealth;
            string healInfo = ComposeHealInfo(Mathf.Min(avaiableHealRange,_effectValue));

            SetTargetInformerPosition(targetCombatEntityView, TargetInformation.transform as RectTransform);
 
            // The heal informer never shows the undo button.
            TargetInformation.Open(healInfo, false);
        }

        private string ComposeHealInfo(int healValue)
        {
            return $"<style=HPInfo>+{healValue}<sprite=0></style>";
        }

        public override void StopTracking()
        {
            base.StopTracking();
            TargetInformation.Close();
        }
    }
}
