/*
 * Drives the booty selection popup. Show plays the popup's show animation, fills the prize option
 * list and the base stat labels from combat data for the human side's captain, and plays a sound.
 * Option views are pooled and reused from one show to the next. Clicking an option records its
 * index, raises OnBootyPrizeTemporaryChoosen and reveals the accept button, whose click raises
 * OnBootyPrizeAccepted with that same index. SetBootyStat lets a caller preview how one prize
 * changes the displayed attack, defence or health. Initialize must run before Show so the
 * animation-completed callback and the accept listener are wired.
 */
using System;
using System.Collections.Generic;
using Data.Player;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Color = UnityEngine.Color;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_BootyStatsView : MonoBehaviour
    {
        [Inject] private UI_BootyPrizeFactory _uiBootyPrizeFactory;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private CombatFsm _combatFsm;
        [Inject] private HBDAudioManager _hbdAudioManager;
        [Inject] private UI_CombatManager _uiCombatManager;

        /// <summary>
        /// Raised with the chosen option index, which equals the prize's position in
        /// BootyPrizeList.BaseBootyPrizes because pooled views are filled in that order.
        /// </summary>
        public Action<int> OnBootyPrizeAccepted;
        /// <summary>
        /// Raised on every option click, before the player confirms, with the same index that
        /// OnBootyPrizeAccepted later reports.
        /// </summary>
        public Action<int>  OnBootyPrizeTemporaryChoosen;
        
        public GameObject         Renderer;
        public GenericButton      AcceptOperation;
        public Transform          BootyPrizeListParent;
        public TMP_Text           Title;
        public UI_BootyStats      StatsDefence;
        public UI_BootyStats      StatsHP;
        public UI_BootyStats      StatsAttack;
        public UI_PopUpShowHideAnimationView ShowHideAnimationView;
        
        /// <summary>
        /// One-shot callback handed in by Show and cleared once it has run.
        /// </summary>
        private Action _onShowAnimationCompleted;
        private CaptainData                _captainData;
        private List<UI_BootyPrizeOption> _uiBootyPrizes = new List<UI_BootyPrizeOption>();
        /// <summary>
        /// -1 means nothing is selected; it is reset to -1 on every refresh.
        /// </summary>
        private int _currentOptionIndex = -1;

        /// <summary>
        /// Call once before Show; OnDestroy removes the subscription made here. The popup starts
        /// hidden without animation and with the accept button hidden, so it appears only through
        /// Show.
        /// </summary>
        public void Initialize()
        {
            ShowHideAnimationView.OnShowAnimationCompleted += OnShowAnimationCompleted; 
            AcceptOperation.SetButtonClickListener(OnAcceptBootyPrize);
            AcceptOperation.Hide();
            ShowHideAnimationView.Hide(false);
        }
        
        public void EnableInteractions(bool isEnable)
        {
            // This also reaches pooled views that are currently inactive.
            for (int i = 0; i < _uiBootyPrizes.Count; i++)
            {
                _uiBootyPrizes[i].EnableInteractions(isEnable);
            }
            AcceptOperation.Enable(isEnable);
        }

        private void OnDestroy()
        {
            ShowHideAnimationView.OnShowAnimationCompleted -= OnShowAnimationCompleted; 
        }

        private void RefreshViewForChoosenBootyPrizeList(BootyPrizeList bootyPrizeList, CaptainData newCaptainData)
        {
            _captainData = newCaptainData;
            // Clearing the selection and hiding the accept button keeps an index from an earlier
            // popup from being accepted.
            _currentOptionIndex = -1;
            AcceptOperation.Hide();
            for (int i = 0; i < bootyPrizeList.BaseBootyPrizes.Count; i++)
            {
                // Views are created only when the prize list outgrows the pool: with 3 pooled
                // views and 5 prizes, views 3 and 4 are created; with 2 prizes, view 2 is
                // deactivated below.
                if (i >= _uiBootyPrizes.Count)
                {
                    GameObject bootyOption = _uiBootyPrizeFactory.Create(BootyPrizeListParent);
                    UI_BootyPrizeOption uiBootyPrizeOption = bootyOption.GetComponent<UI_BootyPrizeOption>();
                    uiBootyPrizeOption.SetClickListener(SelectBootyOption);
                    _uiBootyPrizes.Add(uiBootyPrizeOption);
                }

                _uiBootyPrizes[i].gameObject.SetActive(true);
                _uiBootyPrizes[i].RefreshView(bootyPrizeList.BaseBootyPrizes[i], _captainData);
            }

            if (bootyPrizeList.BaseBootyPrizes.Count < _uiBootyPrizes.Count)
            {
                for (int i = bootyPrizeList.BaseBootyPrizes.Count; i < _uiBootyPrizes.Count; i++)
                {
                    _uiBootyPrizes[i].gameObject.SetActive(false);
                }
            }
            
            // The shown stats are the base values of the target entity, picked by KindId and
            // TargetEntityIndex from the current combat data.
            KindData kindData = _combatFsm.CombatData.KindDataForID(bootyPrizeList.KindId);
            CombatEntityData combatEntityData = kindData.CombatEntities[bootyPrizeList.TargetEntityIndex];
            StatsDefence.SetValue(combatEntityData.BaseDefence);
            StatsHP.SetValue(combatEntityData.Health.MaximalHealth);
            StatsAttack.SetValue(combatEntityData.BaseAttack);
            
            Title.text = _uiCombatManager.ApplyTalkStyle(_hbdLocaleManager.GetString("STR_BootyState", true), _captainData); 
        }

        public void Show(BootyPrizeList bootyPrizeList, Action onShowAnimationCompleted)
        {
            _onShowAnimationCompleted = onShowAnimationCompleted;
            ShowHideAnimationView.Show(true);
            // Each MankindData found triggers a full refresh; if there is more than one, the last
            // one's captain data is what stays.
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                if (kindData is MankindData)
                {
                    MankindData mankindData = kindData as MankindData;
                    RefreshViewForChoosenBootyPrizeList(bootyPrizeList, mankindData.CaptainData);
                }
            }
            
            _hbdAudioManager.PlaySound(SoundAssetID.ConversationShow, false, 0f);
        }

        void OnShowAnimationCompleted()
        {
            if (_onShowAnimationCompleted != null)
            {
                _onShowAnimationCompleted();
                _onShowAnimationCompleted = null;
            }
        }

        public void Hide()
        {
            ShowHideAnimationView.Hide(true);
        }

        private void SelectBootyOption(UI_BootyPrizeOption uiBootyPrizeOption)
        {
            // Pool position equals prize position because the refresh fills views in prize order.
            _currentOptionIndex = _uiBootyPrizes.IndexOf(uiBootyPrizeOption);
            ChooseTemporaryBootyPrizeTemporary();
            AcceptOperation.Show();
        }

        public void SetBootyStat(BaseBootyPrize bootyPrize)
        {
            // All three stats go back to default first so previews never stack; then only the stat
            // this prize affects is fixed.
            StatsAttack.SetDefaultValue();
            StatsDefence.SetDefaultValue();
            StatsHP.SetDefaultValue();

            if (bootyPrize is StatsBootyPrize)
            {
                StatsBootyPrize statsBootyPrize = bootyPrize as StatsBootyPrize;
                // A stats prize that is not an attack prize is shown as defence.
                if (statsBootyPrize.IsAttack)
                {
                    StatsAttack.SetFixedValue(statsBootyPrize.PrizeValue);
                }
                else
                {
                    StatsDefence.SetFixedValue(statsBootyPrize.PrizeValue);
                }
            }
            else if (bootyPrize is MaxHealthBootyPrize || bootyPrize is HPBootyPrize)
            {
                StatsHP.SetFixedValue(bootyPrize.PrizeValue);
            }
        }
        
        #region Actions

        private void ChooseTemporaryBootyPrizeTemporary()
        {
            if (OnBootyPrizeTemporaryChoosen != null) 
                OnBootyPrizeTemporaryChoosen(_currentOptionIndex);
        }

        void OnAcceptBootyPrize()
        {
            if (OnBootyPrizeAccepted != null) 
                OnBootyPrizeAccepted(_currentOptionIndex);
        }
        #endregion
    }
}
