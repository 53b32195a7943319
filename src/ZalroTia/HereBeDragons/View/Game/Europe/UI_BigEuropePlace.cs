/*
 * Shows a place on the Europe map, plays a highlight on it, and reports the end of each through a
 * one-shot callback. Initialize must run first: it stores the audio manager and the
 * PortraitsManager and, when an Animator is assigned, subscribes to that Animator's animation
 * events. With an Animator, Enable and Highlight fire triggers and complete on named animation
 * events. Without one, both run the same LeanTween scale pulse instead. Crowd placement reads the
 * position of the assigned crowd transform.
 */
using System;
using ZalroTia.HereBeDragons.System.Audio;
using TMPro;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Game.Europe{
   public class UI_BigEuropePlace : MonoBehaviour {
#pragma warning disable 0649//Assigned by the inspector
      [SerializeField]
      Transform          _crowdPosition;
      [SerializeField]
      private Animator   _renderer;

#pragma warning restore 0649

      /// <summary>
      /// These are compared with the clip names that the animation events report, so they differ
      /// from the trigger names fired below.
      /// </summary>
      const string  _appearAnimationName    = "place-appear";
      const string  _highlightAnimationName = "place-highlight";

      /// <summary>
      /// This is the pulse used when there is no Animator: scale up by 1.3 over HighlightTime
      /// seconds, then back down, as one ping-pong loop.
      /// </summary>
      float HighlightScaleFactor = 1.3f;
      float HighlightTime        = 1.0f;

      HBDAudioManager _hbdAudioManager;
      PortraitsManager _portraitsManager;

      Action _highlightCompleted;
      Action _showCompleted;

      public PortraitsManager PortraitsManager{get{return _portraitsManager;}}

      public virtual void Initialize(HBDAudioManager  hbdAudioManager) {
         _hbdAudioManager = hbdAudioManager;
         _portraitsManager  = GetComponent<PortraitsManager>();

         if(_renderer != null){
            var receiver = _renderer.GetComponent<AnimationEventsReceiver>();
            receiver.OnAnimationEnd      += OnAnimationCompleted;
            receiver.OnHalfOfAnimation   += OnHalfOfAnimation;
         }
      }

      public void  Enable(Action onCompleted){
         // When the place is already visible, no show animation runs, so the caller is answered at
         // once and the stored show callback is left unchanged.
         if(gameObject.activeSelf){
            onCompleted?.Invoke();
            return;
         }

         _showCompleted = onCompleted;

         gameObject.SetActive(true);
         _hbdAudioManager.PlaySound(SoundAssetID.CutsceneSetup);

         if(_renderer != null){

            // The renderer is set to zero scale before the appear trigger fires.
            _renderer.transform.localScale = Vector3.zero;
            _renderer.SetTrigger("appear");
            // Each trigger is reset after half a second, so a trigger left unconsumed cannot start
            // the animation again later.
            StartCoroutine(ResetTrigger("appear"));
         } else
         {
            LeanTween.scale(
            gameObject, 
            new Vector3(
            transform.localScale.x * HighlightScaleFactor, 
            transform.localScale.y * HighlightScaleFactor, 
            transform.localScale.z * HighlightScaleFactor
            
            ), 
            HighlightTime).setEase(LeanTweenType.easeInOutQuart)
            .setLoopPingPong(1)
            .setOnComplete(ShowAnimationCompleted);
         }
      }

      public void Disable(){
         gameObject.SetActive(false);
      }

      public void Highlight(Action onCompleted){
         _hbdAudioManager.PlaySound(SoundAssetID.CutsceneHighlight);
         // Highlight has no visibility check, and it replaces any pending highlight callback,
         // which is then never invoked.
         _highlightCompleted        = onCompleted;

         if(_renderer != null){
            
            _renderer.SetTrigger("highlight");
            StartCoroutine(ResetTrigger("highlight"));
         } else
         {
            LeanTween.scale(
            gameObject, 
            new Vector3(
            transform.localScale.x * HighlightScaleFactor, 
            transform.localScale.y * HighlightScaleFactor, 
            transform.localScale.z * HighlightScaleFactor
            
            ), 
            HighlightTime).setEase(LeanTweenType.easeInOutQuart)
            .setLoopPingPong(1)
            .setOnComplete(HighlightAnimationCompleted);
         }

         
      }

      global::System.Collections.IEnumerator ResetTrigger(string triggerName){
         yield return new WaitForSeconds(0.5f);
         _renderer.ResetTrigger(triggerName);
      }

      /// <summary>
      /// Show counts as finished at the halfway event of the appear clip, while highlight waits for
      /// the end event of its own clip.
      /// </summary>
      void OnHalfOfAnimation(string animationName){
         if(animationName == _appearAnimationName)
            ShowAnimationCompleted();
      }
       void OnAnimationCompleted(string animationName){
         if(animationName == _highlightAnimationName)
            HighlightAnimationCompleted();
         
      }

      void HighlightAnimationCompleted(){
         // The callback is cleared after it runs, so a repeated event or tween completion invokes
         // it only once.
         if(_highlightCompleted != null){

            _highlightCompleted();
            _highlightCompleted        = null;
         }
      }

      void ShowAnimationCompleted(){
         if(_showCompleted != null){

            _showCompleted();
            _showCompleted        = null;
         }
      }

      public Vector3 PositionForCrowd() {
         return _crowdPosition.position;
      }
   }
}
