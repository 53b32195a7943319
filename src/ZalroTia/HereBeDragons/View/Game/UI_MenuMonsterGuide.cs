/*
 * Menu version of the monster guide. On Open it builds one button per revealed guide entry and
 * then shows the current entry. Each button carries its chapter number, and choosing one sets the
 * current index to chapter minus one in the full MonsterGuideData list. So chapter 3 opens entry
 * 2. The title and label are set here, and the rest of the page comes from the shared
 * SetMonsterDescription.
 */
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
    public class UI_MenuMonsterGuide : UI_MonsterGuide
    {
        [Inject] private DiContainer _container;

        [SerializeField] private TextMeshProUGUI _tableOfContents;
        [SerializeField] private GameObject _monsterButtonPrefab;
        [SerializeField] private Transform _monsterButtonsContainer;

        /// <summary>
        /// Starts at 0, so the first Open shows the first entry of MonsterGuideData, and it keeps
        /// its value across later opens.
        /// </summary>
        private int _currentMonsterIndex = 0;

        private global::System.Collections.Generic.List<TextButton> _monsterButtons = new global::System.Collections.Generic.List<TextButton>();

        public override void Open()
        {
            base.Open();
            SetMonsterButtons();
            SetCurrentMonster();
        }

        private void SetCurrentMonster()
        {
            var monsterGuideData = _campaignManager.MonsterGuideData[_currentMonsterIndex];
            var combatEntity = _combatEntityDataFactory.GetConcreteData(monsterGuideData.CombatEntityId);
            _title.text = _hbdLocaleManager.GetString(combatEntity.Name);
            _label.text = _hbdLocaleManager.GetString(monsterGuideData.EffectDescription);
            SetMonsterDescription(monsterGuideData);
        }

        /// <summary>
        /// Buttons are created only for entries beyond those already built, so reopening the guide
        /// reuses buttons and only refreshes their text. Extra buttons from a longer earlier list
        /// are hidden.
        /// </summary>
        private void SetMonsterButtons()
        {
            var campaignMonsters = _campaignManager.GetMonsterGuideAlreadyRevealed();
            for (int i = 0; i < campaignMonsters.Count; i++)
            {
                if (i >= _monsterButtons.Count)
                {
                    var newButtonGameObject = _container.InstantiatePrefab(_monsterButtonPrefab, _monsterButtonsContainer);
                    TextButton newButton = newButtonGameObject.GetComponent<TextButton>();
                    // Copying the chapter into a local gives each listener its own value instead
                    // of the loop variable i.
                    int chapterNumber = campaignMonsters[i].ChapterNumber;
                    newButton.SetButtonClickListener(() =>
                    {
                        OnMonsterChosen(chapterNumber);
                    });
                    _monsterButtons.Add(newButton);
                }

                var combatEntity = _combatEntityDataFactory.GetConcreteData(campaignMonsters[i].CombatEntityId);
                _monsterButtons[i].gameObject.SetActive(true);
                // Button text is the Roman chapter followed by the localized name; chapter 4 gives
                // "IV. " and then the name.
                _monsterButtons[i].SetText(ConvertToRomanDigital(campaignMonsters[i].ChapterNumber) + ". " + _hbdLocaleManager.GetString(combatEntity.Name));
            }
            // Buttons past the current revealed count are hidden rather than destroyed, so a
            // later, longer list can reuse them.
            for (int i = campaignMonsters.Count; i < _monsterButtons.Count; i++)
            {
                _monsterButtons[i].gameObject.SetActive(false);
            }
        }

        private void OnMonsterChosen(int chapterNumber)
        {
            _currentMonsterIndex = chapterNumber - 1;
            SetCurrentMonster();
        }
    }
}
