/*
 * A Unity panel that shows a scrolling combat text log, slides between its scene layout and a
 * full-stretch layout, and offers a button that leaves for another scene. Parse methods read the
 * pending entries in CombatData.CombatLogInfos, format them into text lines through AddLog, and
 * then empty that list. A small data class for modifier changes sits alongside.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.Data.Combat;
using UnityEngine.SceneManagement;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat.Log;
using ZalroTia.HereBeDragons.Data.Kind;


namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_CombatLog : MonoBehaviour
    {
        public RectTransform Renderer;
        public Text LogText;
        public ScrollRect ScrollRect;
        public Button ExitButton;
        private bool _isHidden = true;
        private Vector2 _hiddenOffsetMin;
        private Vector2 _hiddenOffsetMax;

        // Time to show the log 
        public float ShowTime = 2.0f;
        // Time to Hide the log
        public float HideTime = 0.5f;

        public void Start()
        {
            // Start stores the offsets set in the scene as the hidden layout, so ShowHide relies
            // on Start having run first.
            _hiddenOffsetMin = Renderer.offsetMin;
            _hiddenOffsetMax = Renderer.offsetMax;
            ExitButton.onClick.AddListener(OnExitButton);
        }

        public void OnDestroy()
        {
            // Removes the listener added in Start.
            ExitButton.onClick.RemoveListener(OnExitButton);
        }

        public void Initialize()
        {
            // If this runs before the first frame, Unity holds back Start, and its offset capture,
            // until the object is active again.
            gameObject.SetActive(false);
        }

        private void OnExitButton()
        {
            // With the default single mode, this replaces every loaded scene.
            SceneManager.LoadScene("scn_devhub");
        }

        public void ShowHide()
        {
            // _isHidden starts true while the panel sits at the scene offsets, so the first call
            // snaps to zero offsets and then marks it shown.
            if (_isHidden)
            {
                Renderer.offsetMin = new Vector2(0.0f, 0.0f);
                Renderer.offsetMax = new Vector2(0.0f, 0.0f);
            }
            else
            {
                Renderer.offsetMin = _hiddenOffsetMin;
                Renderer.offsetMax = _hiddenOffsetMax;
            }
            _isHidden = !_isHidden;
        }

        public void AddLog(string newTitle)
        {
            LogText.text += newTitle;
            // The canvas is rebuilt first so the content height includes the new text. Only then
            // does setting the position to 0 scroll to the real bottom.
            Canvas.ForceUpdateCanvases();
            ScrollRect.verticalNormalizedPosition = 0f;
        }


        public void ParseSalvoMessage(CombatData combatData)
        {
            if (combatData.CombatLogInfos.Count == 0)
            {
                return;
            }

            string tempStrLog = "[Salvo] ";
            CombatEntityData destinationData = null;

            // Only the first entry is read, as a salvo.
            SalvoCombatLogInfo salvoLogFull = combatData.CombatLogInfos[0] as SalvoCombatLogInfo;
            for (int i = 0; i < salvoLogFull.Salvos.Count;++i)
            {
                InteractionCoordinate interactionCoordinate = salvoLogFull.Salvos[i];

                KindData sourceKindData = combatData.KindDataForID(interactionCoordinate.SourceKindId);

                CombatEntityData sourcedata = sourceKindData.CombatEntityForId(interactionCoordinate.SourceCombatId);

                KindData destinationKindData = combatData.KindDataForID(interactionCoordinate.DestinationKindId);

                // Each pass overwrites this, so the message names the last salvo's target.
                destinationData = destinationKindData.CombatEntityForId(interactionCoordinate.DestinationCombatId);



                tempStrLog += sourcedata.Name;
                // The separator goes only between names. For sources A and B, Atk 5, target C, Def
                // 3 and 2 damage, the line is "[Salvo] A & B(Atk 5)->C(Def 3). C gets 2 wounds".
                if (i + 1 < salvoLogFull.Salvos.Count)
                {
                    tempStrLog += " & ";
                }


            }

            tempStrLog += $"(Atk {(salvoLogFull.Attack)})->{destinationData.Name}(Def {salvoLogFull.Defence}). {destinationData.Name} gets {salvoLogFull.Damages} wounds\n";

            
            AddLog(tempStrLog);

            // Clearing drops every pending entry, including ones this method did not format.
            combatData.CombatLogInfos.Clear();
        }


        public void ParseEffectMessage(CombatData combatData, ActionCoordinate actionCoordinate)
        {


        }

        public void ParseBurns(CombatData combatData)
        {
            if (combatData.CombatLogInfos.Count == 0)
            {
                return;
            }

            string tempStrLog = String.Empty;

            // Entries of any other type are skipped. Matching entries go into one string, so the
            // log gets a single update.
            for (int i = 0; i < combatData.CombatLogInfos.Count; ++i)
            {
                if (combatData.CombatLogInfos[i] is BurnCombatLogInfo)
                {
                    BurnCombatLogInfo targetLog = (BurnCombatLogInfo)combatData.CombatLogInfos[i];
                    ActionCoordinate actionCoordinate = targetLog.Coordinate;

                    KindData targetKindData = combatData.KindDataForID(actionCoordinate.KindId);

                    CombatEntityData targetData = targetKindData.CombatEntityForId(actionCoordinate.CombatEntityId);


                    tempStrLog += $"[Burn] {targetData.Name} affected by {targetLog.Damages} points\n";
                }
                else if (combatData.CombatLogInfos[i] is SuperburnCombatLogInfo)
                {
                    SuperburnCombatLogInfo targetLog = (SuperburnCombatLogInfo)combatData.CombatLogInfos[i];
                    KindData targetKindData = combatData.KindDataForID(targetLog.KindID);

                    // A superburn names the whole kind instead of one entity.
                    tempStrLog += $"[Superburn] {targetKindData.Name} affected  {targetLog.Count} time/times by {targetLog.Damages} points\n";
                }


            }
            AddLog(tempStrLog);

            // The list is emptied even when no burn entries matched.
            combatData.CombatLogInfos.Clear();
        }



    }

    /// <summary>
    /// Plain holder for a modifier change: the modifier's runtime type, the target entity and kind,
    /// and a quantity.
    /// </summary>
    public class ModifierChangedData
    {
        public Type ModifierType;
        public string EntityId;
        public KindID KindId;
        public int ModifierQuantity;

        public ModifierChangedData()
        {

        }

    }

}
