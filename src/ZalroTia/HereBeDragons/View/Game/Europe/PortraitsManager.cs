// The characters shown as portraits over a Europe place, the crowd or the ship.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Game.Europe
{
    public class PortraitsManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _renderer;
        [SerializeField]
        private float _clearTime = 0.3f;

        private readonly List<string> _charactersIds = new List<string>();

        /// <summary>
        /// Stops a clearing still under way and brings the portraits back to full size.
        /// </summary>
        public void Initialize()
        {
            LeanTween.cancel(_renderer);
            _renderer.transform.localScale = Vector3.one;
        }

        public void AddCharacters(List<string> charactersIds)
        {
            _charactersIds.AddRange(charactersIds);
            _renderer.SetActive(_charactersIds.Count > 0);
        }

        public void RemoveCharacters(List<string> charactersIds)
        {
            _charactersIds.RemoveAll(charactersIds.Contains);
            _renderer.SetActive(_charactersIds.Count > 0);
        }

        public void SilentClearData()
        {
            _charactersIds.Clear();
            _renderer.SetActive(false);
        }

        /// <summary>
        /// The portraits shrink away before they are cleared and onCleared runs.
        /// </summary>
        public void ClearCharacters(Action onCleared)
        {
            LeanTween.scale(_renderer, Vector3.zero, _clearTime).setOnComplete(() =>
            {
                SilentClearData();
                _renderer.transform.localScale = Vector3.one;
                if (onCleared != null)
                {
                    onCleared();
                }
            });
        }
    }
}
