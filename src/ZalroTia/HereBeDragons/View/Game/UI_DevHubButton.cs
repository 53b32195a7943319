/*
 * Declares a factory type for dev hub buttons and a hub button that adds only a setter for its
 * TextMeshPro label.
 */
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
    public class UI_DevHubButtonFactory : GameObjectFactory { }
    
    public class UI_DevHubButton : UI_HubButton
    {
        [SerializeField] private TextMeshProUGUI _text;
		
        public void SetText(string scenarioName)
        {
            _text.text = scenarioName;
        }
    }
}
