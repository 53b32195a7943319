/*
 * Holds an inspector-filled list of UI_DevHubButton references and has no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Game
{
   public class UI_HubCampaign : MonoBehaviour
   {
      public List<UI_DevHubButton> HubButtons = new List<UI_DevHubButton>();
   }
}
