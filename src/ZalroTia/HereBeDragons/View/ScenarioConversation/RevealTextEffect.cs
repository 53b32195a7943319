/*
 * Reveals the text of a TMP component one character at a time. Execute starts a coroutine that
 * raises maxVisibleCharacters after each delay of CharacterRevealLag. Stop, called either from
 * that coroutine or externally to skip ahead, shows every character, ends the coroutine and fires
 * OnRevealedCompleted once per reveal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.ScenarioConversation
{
    public class RevealTextEffect : MonoBehaviour
    {
        public float CharacterRevealLag = 0.05f;
        public Action OnRevealedCompleted;

        private TMP_Text _textMeshPro;
        private bool _isTextRevealed;
        private IEnumerator _coroutine;

        public bool IsTextRevealed
        {
            get
            {
                return _isTextRevealed;
            }
        }

        /// <summary>
        /// Caches the text component on the same object, which must exist there.
        /// </summary>
        void Awake()
        {
            _textMeshPro = GetComponent<TMP_Text>();
            _textMeshPro.enableWordWrapping = true;
         }
 
        /// <summary>
        /// Returns early on inactive objects, because coroutines cannot be started on them.
        /// </summary>
        public void Execute()
        {
            if(!gameObject.activeInHierarchy)
            {
                return;
            }

            _isTextRevealed = false;
            _coroutine = Reveal();
            StartCoroutine(_coroutine);
        }

        /// <summary>
        /// Returns early if the reveal has already finished or was never started. That keeps the
        /// completion callback from firing more than once per reveal.
        /// </summary>
        public void Stop()
        {
            if(_isTextRevealed)
            {
                return;
            }

            if(_coroutine == null)
            {
                return;
            }

            // Refreshes the mesh so that characterCount reflects the current text before every
            // character is shown.
            _textMeshPro.ForceMeshUpdate();
            _textMeshPro.maxVisibleCharacters = _textMeshPro.textInfo.characterCount;
            StopCoroutine(_coroutine);
            _isTextRevealed = true;
            _coroutine = null;
            if(OnRevealedCompleted != null)
            {
                OnRevealedCompleted();
            }
        }
 
        /// <summary>
        /// Counts the characters once at the start, so text changed during the reveal is not
        /// recounted.
        /// </summary>
        public IEnumerator Reveal()
        {
            _textMeshPro.ForceMeshUpdate();
            int totalVisibleCharacters = _textMeshPro.textInfo.characterCount;
            int counter = 0;
 
            while (true)
            {
                // Runs from 0 to the full count. For example, 3 characters give 0, 1, 2 and 3, one
                // step per lag.
                int visibleCount = counter % (totalVisibleCharacters + 1);
                _textMeshPro.maxVisibleCharacters = visibleCount;
 
                // Empty text has a count of 0, so the first step calls Stop straight away.
                if (visibleCount >= totalVisibleCharacters)
                {
                    Stop();
                    yield return null;
                }
                counter += 1;
                yield return new WaitForSeconds(CharacterRevealLag);
            }
        }
    }
}
