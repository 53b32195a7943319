/*
 * Runs the post-combat booty sequence one ship at a time over the current scenario's booty prize
 * list. RefreshView picks the first entry without a chosen prize and slides that entry's ship in,
 * and then OnShipAnimationCompleted opens the stats window for it. Previewing a prize only updates
 * the window; accepting one stores the choice, then plays a floating-value animation and a heal
 * animation in parallel. When both report back, TryEndUpgradeAnimationSequence moves the ship off
 * screen and calls RefreshView again. That call either starts the next entry or, once none remain,
 * raises OnEndStateChosen and hides the window. _currentEntityIndex is the shared cursor all these
 * steps read.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat.Board;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_BootyPhaseManager : MonoBehaviour
    {
        [Inject] private CombatFsm _combatFsm = default;

        [Inject] private UI_CombatBoardView _uiCombatBoardView = default;

        [Inject] private CampaignManager _campaignManager = default;
        
        [Inject] private HBDAudioManager _hbdAudioManager = default;
        
        [SerializeField] private UI_BootyStatsView _uiBootyStatsView = default;
        
        /// <summary>
        /// Raised by OnEndBootyState when no entry is left to choose for, just before the window is
        /// hidden.
        /// </summary>
        public Action OnEndStateChosen = default;

        /// <summary>
        /// Handed to the stats view each time it is shown and kept across entries, so later windows
        /// reuse the same callback.
        /// </summary>
        private Action _onBootyWindowShown = default;

        /// <summary>
        /// Completion flags for the two parallel upgrade animations; TryEndUpgradeAnimationSequence
        /// advances only when both are set, and then clears them.
        /// </summary>
        private bool _bootyPrizeAnimated = false;

        private bool _shipUpgradeAnimated = false;

        [Inject] private UI_CombatManager _uiCombatManager = default;

        [SerializeField] private float _shipMovementTime = 2.0f;

        /// <summary>
        /// Offset passed to the move-in clip. The move-away uses twice _shipMovementTime, so with
        /// the defaults a ship enters in 2 seconds and leaves in 4.
        /// </summary>
        [SerializeField] private float _shipMovementOffset = 3.5f;

        /// <summary>
        /// Index into the scenario's booty prize list of the entry being handled; -1 until
        /// RefreshView selects one, and the properties that read it expect a valid index.
        /// </summary>
        private int _currentEntityIndex = -1;

        private CombatEntityData CurrentCombatEntityData
        {
            get
            {
                // Resolves the entry's KindId to kind data, then uses the entry's
                // TargetEntityIndex to pick the combat entity of that kind.
                List<BootyPrizeList> bootyPrizeList = _campaignManager.GetCurrentScenarioData().BootyPrizeList;
                KindData kindData = _combatFsm.CombatData.KindDataForID(bootyPrizeList[_currentEntityIndex].KindId);
                CombatEntityData combatEntityData = kindData.CombatEntities[bootyPrizeList[_currentEntityIndex].TargetEntityIndex];
                return combatEntityData;
            }
        }

        public void EnableInteractions(bool isEnable)
        {
            _uiBootyStatsView.EnableInteractions(isEnable);
        }

        /// <summary>
        /// Looks up the board view by the current entity's ID, so it follows _currentEntityIndex at
        /// the moment it is read.
        /// </summary>
        private UI_CombatEntity CurrentCombatEntityUI => _uiCombatBoardView.CombatEntityView(CurrentCombatEntityData.ID);

        public void Start()
        {
            _uiBootyStatsView.OnBootyPrizeAccepted += OnAcceptBootyPrize;
            _uiBootyStatsView.OnBootyPrizeTemporaryChoosen += OnBootyPrizeTemporaryChoosen;
            _uiBootyStatsView.Initialize();
        }

        public void OnDestroy()
        {
            _uiBootyStatsView.OnBootyPrizeAccepted -= OnAcceptBootyPrize;
            _uiBootyStatsView.OnBootyPrizeTemporaryChoosen -= OnBootyPrizeTemporaryChoosen;
        }

        public void Show(Action onBootyWindowShown)
        {
            // A null argument keeps the previously stored callback instead of clearing it.
            if (onBootyWindowShown != null)
            {
                _onBootyWindowShown = onBootyWindowShown;
            }
            
            RefreshView(_campaignManager.GetCurrentScenarioData().BootyPrizeList);
        }

        public void Hide()
        {
            _uiBootyStatsView.Hide();
        }

        private void RefreshView(List<BootyPrizeList> bootyPrizeList)
        {
            _uiBootyStatsView.Hide();
            // The first entry's kind bounds the search, so the list must hold at least one entry.
            // An entry qualifies only if it has no prize yet and its position is below that kind's
            // entity count; once positions reach that count none can qualify, and the sequence
            // ends.
            KindData ks =  _combatFsm.CombatData.KindDataForID(bootyPrizeList[0].KindId);

            for (int j = 0; j < bootyPrizeList.Count; j++)
            {
                if (bootyPrizeList[j].ChoosenBootyPrize == null && j < ks.CombatEntities.Count)
                {
                    _currentEntityIndex = j;
                    // The stats window opens only after the ship has slid in, through
                    // OnShipAnimationCompleted.
                    RunShipMovementAnimation(true, OnShipAnimationCompleted);
                    return;
                }
            }
            
            OnEndBootyState();
        }

        private void OnEndBootyState()
        {
            if (OnEndStateChosen != null)
            {
                OnEndStateChosen.Invoke();
            }

            Hide();
        }

        private void RunShipMovementAnimation(bool isMoveDefault, Action onAnimationCompleted = null)
        {
            UI_CombatEntity uiCombatEntity = CurrentCombatEntityUI;
            CombatAppearanceClip appearanceClip = uiCombatEntity.GetComponent<CombatAppearanceClip>();
            // Only move clips honour direction; any other clip runs with the passed callback in
            // either direction.
            if (appearanceClip is CombatMoveAppearanceClip combatMoveClip)
            {
                if (isMoveDefault)
                {
                    combatMoveClip.MoveDefaultOffset(_shipMovementTime, _shipMovementOffset, onAnimationCompleted);
                }
                else
                {
                    combatMoveClip.MoveAwayFromScreen(_shipMovementTime * 2, onAnimationCompleted);
                }
            }
            else
            {
                // A null callback is replaced by an empty delegate so the clip always has
                // something to call.
                appearanceClip.Run(onAnimationCompleted ?? delegate { });
            }
        }
        
        private void RunShipUpgradeAnimation()
        {
            UI_CombatEntity uiCombatEntity = CurrentCombatEntityUI;
            
            // Stat prizes show an attack or defence floating value with the matching sound;
            // max-health and HP prizes show an HP value with the heal sound. The heal animation
            // below plays for every prize type.
            if (ChoosenBootyPrize is StatsBootyPrize sbp)
            {
                _uiCombatManager.PlayValueChangedAnimation(sbp.PrizeValue, sbp.IsAttack ? HBDFloatingTextID.Attack : HBDFloatingTextID.Defence, uiCombatEntity.transform.position, OnBootyPrizeAnimated);
                _hbdAudioManager.PlaySound(sbp.IsAttack ? SoundAssetID.AttackFloatingText : SoundAssetID.DefenceFloatingText);
            }
            else if (ChoosenBootyPrize is MaxHealthBootyPrize || ChoosenBootyPrize is HPBootyPrize)
            {
                _uiCombatManager.PlayValueChangedAnimation(ChoosenBootyPrize.PrizeValue, HBDFloatingTextID.HP, uiCombatEntity.transform.position, OnBootyPrizeAnimated);
                _hbdAudioManager.PlaySound(CombatEntityType.ManKindShip, SoundType.Heal);
            }

            // Runs alongside the floating value; its chain, HealBegin then HealEnd when present,
            // sets the second completion flag.
            uiCombatEntity.Animation.PlayAnimation(AnimationType.HealBegin, uiCombatEntity.SkeletonAnimation, OnShipUpgradeBeginAnimated);
        }

        private void OnBootyPrizeAnimated()
        {
            _bootyPrizeAnimated = true;
            TryEndUpgradeAnimationSequence();
        }

        private void OnShipUpgradeBeginAnimated(int animationId)
        {
            UI_CombatEntity uiCombatEntity = CurrentCombatEntityUI;
            if (uiCombatEntity.Animation.DoesTypeOfAnimationExist(AnimationType.HealEnd))
            {
                uiCombatEntity.Animation.PlayAnimation(AnimationType.HealEnd, uiCombatEntity.SkeletonAnimation, OnShipUpgradeAnimationCompleted);
            }
            else
            {
                // Ships without a HealEnd clip finish this half straight away; -1 only fills the
                // animation id, which the handler does not read.
                OnShipUpgradeAnimationCompleted(-1);
            }
        }

        private void OnShipUpgradeAnimationCompleted(int animationId)
        {
            _shipUpgradeAnimated = true;
            TryEndUpgradeAnimationSequence();
        }

        private BaseBootyPrize ChoosenBootyPrize
        {
            get
            {
                List<BootyPrizeList> bootyPrizeList = _campaignManager.GetCurrentScenarioData().BootyPrizeList;
                return bootyPrizeList[_currentEntityIndex].ChoosenBootyPrize;
            }
        }

        private void TryEndUpgradeAnimationSequence()
        {
            if (_bootyPrizeAnimated && _shipUpgradeAnimated)
            {
                _bootyPrizeAnimated = false;
                _shipUpgradeAnimated = false;
                List<BootyPrizeList> bootyPrizeList = _campaignManager.GetCurrentScenarioData().BootyPrizeList;
                // The move-away must start before RefreshView, because RefreshView advances
                // _currentEntityIndex and the ship is looked up from it. No callback is passed, so
                // the next ship's move-in starts without waiting for this one to leave.
                RunShipMovementAnimation(false);
                RefreshView(bootyPrizeList);
            }

        }

        private void OnShipAnimationCompleted()
        {
            _uiBootyStatsView.Show(_campaignManager.GetCurrentScenarioData().BootyPrizeList[_currentEntityIndex],_onBootyWindowShown);
            _combatFsm.CombatData.UiSubphase = UiSubphase.BootyPhaseWindow;
        }

        private void OnAcceptBootyPrize(int choosenBootyIndex)
        {
            List<BootyPrizeList> bootyPrizeList = _campaignManager.GetCurrentScenarioData().BootyPrizeList;
            
            // Writes into the first entry still without a prize, which is the entry RefreshView
            // made current, since it picked the first such entry.
            for (var i = 0; i < bootyPrizeList.Count; i++)
            {
                if (bootyPrizeList[i].ChoosenBootyPrize == null)
                {
                    bootyPrizeList[i].ChoosenBootyPrizeIndex = choosenBootyIndex;
                    break;
                }
            }
            
            RunShipUpgradeAnimation();
        }

        private void OnBootyPrizeTemporaryChoosen(int choosenBootyIndex)
        {
            List<BootyPrizeList> bootyPrizeList = _campaignManager.GetCurrentScenarioData().BootyPrizeList;
            // Previews the option at the given index of the current entry without storing it, so
            // the choice can still change until accepted.
            BaseBootyPrize bootyPrize = bootyPrizeList[_currentEntityIndex].BaseBootyPrizes[choosenBootyIndex];
            _uiBootyStatsView.SetBootyStat(bootyPrize);
        }
    }
}
