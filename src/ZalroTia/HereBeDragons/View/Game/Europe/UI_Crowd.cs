/*
 * Moves a crowd figure from one map position to another as a timed sequence and calls back when it
 * is done. Move places and shows the figure, and after a 0.2 second pause a move sound starts and
 * MoveBegin plays. When MoveBegin ends, a 1.5 second eased tween carries the figure to the
 * destination while Idle plays. On arrival the sound stops, MoveEnd plays and the portraits are
 * cleared, then after another 0.2 seconds the figure hides and the callback runs.
 */
using System;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using Spine;
using TMPro;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Game.Europe{
   public class UI_Crowd : MonoBehaviour {
      Action _moveCompleted;
      Vector3 _destination;

      float WaitBetweenMoveTime  = 0.2f;
      float MoveTime             = 1.5f;


      HBDAudioManager _hbdAudioManager;
      HBDAnimation _hbdAnimation;
      Spine.Unity.SkeletonAnimation _skeletonAnimation;
      PortraitsManager _portraitsManager;

      /// <summary>
      /// This holds the handle returned by PlaySound, so DestinationAchieved can stop the move
      /// sound. It is -1 until a move starts.
      /// </summary>
      int _moveSoundIndex = -1;
      public PortraitsManager PortraitsManager{get{return _portraitsManager;}}

      public virtual void Initialize(HBDAudioManager  hbdAudioManager) {
         _hbdAudioManager       = hbdAudioManager;
         _hbdAnimation        = GetComponent<HBDAnimation>();
         _skeletonAnimation   = GetComponent<Spine.Unity.SkeletonAnimation>();
         _portraitsManager    = GetComponent<PortraitsManager>();
      }

      public void Enable(bool isEnable){
         gameObject.SetActive(isEnable);
      }

      public void Move(Vector3 sourcePosition, Vector3 destPosition, Action onCompleted){
         Enable(true);

         transform.position = sourcePosition;
         _destination = destPosition;
         _moveCompleted = onCompleted;

         // Initialize must have run first, because the sequence uses the audio manager, animation
         // and portraits components that it caches.
         StartCoroutine(WaitBeforeMove());

         
      }

      global::System.Collections.IEnumerator WaitBeforeMove(){
         yield return new WaitForSeconds(WaitBetweenMoveTime);
         _moveSoundIndex = _hbdAudioManager.PlaySound(SoundAssetID.CutsceneMove,true);
         _hbdAnimation.PlayAnimation(AnimationType.MoveBegin,(Spine.Unity.ISkeletonAnimation)_skeletonAnimation,PlayMoving);
      }

      public void PlayMoving(int animationId){
         // The destination is read from the field here, so it is whatever the most recent Move
         // stored.
         LeanTween.move(gameObject,_destination,MoveTime).setEase(LeanTweenType.easeInOutCubic).setOnComplete(DestinationAchieved);
         _hbdAnimation.PlayAnimation(AnimationType.Idle,(Spine.Unity.ISkeletonAnimation)_skeletonAnimation);
      }

      public void DestinationAchieved(){
         _hbdAudioManager.StopSound(_moveSoundIndex);
         _hbdAnimation.PlayAnimation(AnimationType.MoveEnd,(Spine.Unity.ISkeletonAnimation)_skeletonAnimation,MoveCompleted);
      }

      void MoveCompleted(int animationId){
         _portraitsManager.ClearCharacters(OnCharactersAchieveDestination);
      }

      void OnCharactersAchieveDestination(){
         StartCoroutine(WaitAfterMove());
 
      }

      global::System.Collections.IEnumerator WaitAfterMove(){
      yield return new WaitForSeconds(WaitBetweenMoveTime);
      // The figure is hidden before the stored callback runs. The callback is not cleared, so it
      // stays set until the next Move.
      Enable(false);

         if(_moveCompleted != null){
            _moveCompleted();
         }
      }
   }
}
