/*
 * Displays a combat entity's attack and defence values in two stat widgets and switches each
 * widget's layout depending on whether salvo modifiers apply. It also forwards the same entity
 * data to a sticked-stats child that handles health and modifier panels. Awake must run before
 * RefreshView or PositionateContainers, because both reach that child only through the reference
 * cached in Awake. Show and Hide go through an appear/disappear animation view rather than
 * toggling the GameObject.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.View.Animation;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CombatEntityStats : MonoBehaviour
    {
        #region System
        #region Fields

        [SerializeField] private UI_SingleEntityStat _attackStat;
        [SerializeField] private UI_SingleEntityStat _defenceStat;
        public UI_AppearDisappearShowHideAnimationView Renderer;
        public Transform StatsListPanel;
        private UI_CombatEntityStickedStats _uiCombatEntityStickedStats;

        #endregion
        #endregion

        #region Properties
        
        public Vector3 AttackContainerPosition =>  _attackStat.Container.position;

        public Vector3 DefenceContainerPosition => _defenceStat.Container.position;

        public UI_CombatEntityStickedStats UICombatEntityStickedStats => _uiCombatEntityStickedStats;

        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            // GetComponentInChildren also checks this object itself and, with no argument, skips
            // inactive children, so the child must be active when Awake runs.
            _uiCombatEntityStickedStats = GetComponentInChildren<UI_CombatEntityStickedStats>();
        }

        #endregion

        #region Methods
        public virtual void RefreshView(CombatEntityData combatEntityData)
        {
            _attackStat.SetValue(combatEntityData.Attack());
            _defenceStat.SetValue(combatEntityData.Defence());

            // The modifier layout turns on only for a non-zero salvo total; for example, modifiers
            // of +2 and -2 sum to 0 and leave it off.
            SetAttackModifiersMode(combatEntityData.GetAllAttackSalvoModifiersValue() != 0);
            SetDefenceModifiersMode(combatEntityData.GetAllDefenceSalvoModifiersValue() != 0);

            UICombatEntityStickedStats.RefreshView(combatEntityData);
        }
        
        public void Show()
        {
            Renderer.Show();
        }

        public void Hide()
        {
            Renderer.Hide();
        }

        public void SetLayoutToActive()
        {
            _defenceStat.SetLayoutToActive();
            _attackStat.SetLayoutToActive();
        }

        public void SetLayoutToInactive()
        {
            _defenceStat.SetLayoutToInactive();
            _attackStat.SetLayoutToInactive();
        }
        
        public void PositionateContainers(BoxCollider2D depthCollider)
        {
            UICombatEntityStickedStats.Positionate(depthCollider);
        }
        
        /// <summary>
        /// Subclasses may override how the modifier flag is shown; the base only passes it to the
        /// widget's SetLayout.
        /// </summary>
        protected virtual void SetDefenceModifiersMode(bool isOn)
        {
            _defenceStat.SetLayout(isOn);
        }

        protected virtual void SetAttackModifiersMode(bool isOn)
        {
            _attackStat.SetLayout(isOn);
        }
        
        /// <summary>
        /// isAttack picks which single widget animates, and the other one is left as it is.
        /// </summary>
        public void AnimateStatsContainer(bool isAnimating, bool isAttack)
        {
            if (isAttack)
                _attackStat.AnimateStatsContainer(isAnimating);
            else
                _defenceStat.AnimateStatsContainer(isAnimating);
        }
        #endregion
    }
}
