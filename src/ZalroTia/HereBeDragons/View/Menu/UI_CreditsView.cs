/*
 * A popup that lists the menu manager's credits as rich text in one column, rebuilt and scrolled
 * to the top each time it opens.
 */
using ZalroTia.HereBeDragons.Data.Menu;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class UI_CreditsView : BasePopup
    {
        [SerializeField]
        private TMP_Text _column1;
        [SerializeField]
        private ScrollRect _scrollRect;

        [Inject]
        private MenuManager _menuManager;
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;

        public UI_CreditsView()
        {
        }

        public override void Open()
        {
            RefreshAllLabels();
            // A vertical normalized position of 1 is the top of the scroll view, so each opening
            // starts at the first entry.
            _scrollRect.verticalNormalizedPosition = 1.0f;
            base.Open();
        }

        private void RefreshAllLabels()
        {
            // Using Count as the end index puts every entry, 0 through Count - 1, in the single
            // column.
            int middleIndex = _menuManager.Credits.Count;

            RefreshColumn(_column1, 0, middleIndex);
        }

        /// <summary>
        /// Builds text for entries startIndex to endIndex - 1. Each entry is a styled, localized
        /// title, a line break and its content, with two breaks between entries and none after the
        /// last. Example: three entries give title, content, two breaks, title, content, two
        /// breaks, title, content. An empty range leaves the text empty.
        /// </summary>
        private void RefreshColumn(TMP_Text column, int startIndex, int endIndex)
        {
            column.text = string.Empty;
            for (int i = startIndex; i < endIndex; i++)
            {
                CreditsData creditsData = _menuManager.Credits[i];
                string title = $"<style=CreditsTitle\">"+ _hbdLocaleManager.GetString(creditsData.Name) + "</style>" + "<br>";
                // Only Name is looked up as a locale key; Content is used as stored.
                string content = creditsData.Content;
                string creditsEntryString = title + content;
                column.text += creditsEntryString;
                if (i + 1 < endIndex)
                {
                    column.text += "<br><br>";
                }
            }
        }
    }
}
