/*
 * Carries one banner text for a scenario flow step, set once by the constructor and only read
 * afterward through Text.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class ShowScrollBannerData : BaseScenarioFlowContentDetails
    {
        private string _text;

        /// <summary>
        /// A null newText is stored and returned unchanged.
        /// </summary>
        public ShowScrollBannerData(string newText)
        {
            _text = newText;
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }
    }
}
