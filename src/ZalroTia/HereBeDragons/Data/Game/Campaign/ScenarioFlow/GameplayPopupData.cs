/*
 * Data for a gameplay popup shown by a flow entry: GameplayPopupData is the flow content and holds
 * an ordered list of GameplayPopupContentData pages.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    /// <summary>
    /// One page of a popup, holding its text, alignment, talking-head type, an extra talking-head
    /// id and an animation type.
    /// </summary>
    public class GameplayPopupContentData
    {
        private string _text;
        private TalkHeadType _talkHeadType;
        private string _talkHeadOtherId;
        private AnimationType _animationType;
        private GameplayPopupAlignType _gameplayPopupAlignType;

        public GameplayPopupContentData(GameplayPopupAlignType newGameplayPopupAlignType, TalkHeadType newTalkHeadType, string newTalkHeadOtherId, 
                                        AnimationType newAnimationType, string newText)
        {
            _gameplayPopupAlignType = newGameplayPopupAlignType;
            _text = newText;
            _talkHeadType = newTalkHeadType;
            _animationType = newAnimationType;
            _talkHeadOtherId = newTalkHeadOtherId;
        }

        public string Text => _text;

        public TalkHeadType TalkHeadType => _talkHeadType;

        public AnimationType AnimationType => _animationType;

        public string TalkHeadOtherId => _talkHeadOtherId;

        public GameplayPopupAlignType PopupAlignType => _gameplayPopupAlignType;
    }

    /// <summary>
    /// Flow content whose Content list is stored as given, without a copy; null or empty lists are
    /// passed through unchanged.
    /// </summary>
    public class GameplayPopupData : BaseScenarioFlowContentDetails
    {
        private List<GameplayPopupContentData> _content;
        
        public GameplayPopupData(List<GameplayPopupContentData> newContent)
        {
            _content = newContent;
        }

        public List<GameplayPopupContentData> Content => _content;
    }
}
