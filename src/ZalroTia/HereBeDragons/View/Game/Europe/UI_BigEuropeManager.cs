// The big Europe board of the scenario flow: its places, the crowd walking between them and the
// ship the crew embarks on.
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.System.Audio;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game.Europe
{
    public class UI_BigEuropeManager : MonoBehaviour
    {
        [Inject]
        private HBDAudioManager _hbdAudioManager;

        /// <summary>
        /// One place per BigEuropePlaceType, in that enum's order.
        /// </summary>
        [SerializeField]
        private List<UI_BigEuropePlace> _places = new List<UI_BigEuropePlace>();
        [SerializeField]
        private UI_Crowd _crowd;
        [SerializeField]
        private UI_EuropeShip _ship;

        public void Initialize()
        {
            foreach (UI_BigEuropePlace place in _places)
            {
                place.Initialize(_hbdAudioManager);
            }
            _crowd.Initialize(_hbdAudioManager);
            _ship.Initialize(_hbdAudioManager);
        }

        /// <summary>
        /// Hides every place and the crowd, all without characters, and moors the empty ship.
        /// </summary>
        public void Setup()
        {
            foreach (UI_BigEuropePlace place in _places)
            {
                place.PortraitsManager.Initialize();
                place.PortraitsManager.SilentClearData();
                place.Disable();
            }
            _crowd.PortraitsManager.Initialize();
            _crowd.PortraitsManager.SilentClearData();
            _crowd.Enable(false);
            _ship.Setup();
        }

        /// <summary>
        /// A shown place appears and then shows the characters; a hidden one goes at once.
        /// </summary>
        public void SetupPlace(BigEuropePlaceType placeType, bool isShow, List<string> charactersIds, Action onCompleted)
        {
            UI_BigEuropePlace place = GetPlace(placeType);
            place.PortraitsManager.SilentClearData();
            if (!isShow)
            {
                place.Disable();
                onCompleted?.Invoke();
                return;
            }

            place.Enable(() =>
            {
                place.PortraitsManager.AddCharacters(charactersIds);
                onCompleted?.Invoke();
            });
        }

        public void HightlightPlace(BigEuropePlaceType placeType, Action onCompleted)
        {
            GetPlace(placeType).Highlight(onCompleted);
        }

        /// <summary>
        /// The characters leave the source place, walk with the crowd and join the destination
        /// place once the crowd has arrived.
        /// </summary>
        public void MoveCrowd(BigEuropePlaceType source, BigEuropePlaceType destination, List<string> charactersIds, Action onCompleted)
        {
            UI_BigEuropePlace sourcePlace = GetPlace(source);
            UI_BigEuropePlace destinationPlace = GetPlace(destination);

            sourcePlace.PortraitsManager.RemoveCharacters(charactersIds);
            _crowd.PortraitsManager.Initialize();
            _crowd.PortraitsManager.AddCharacters(charactersIds);
            _crowd.Move(sourcePlace.PositionForCrowd(), destinationPlace.PositionForCrowd(), () =>
            {
                destinationPlace.PortraitsManager.AddCharacters(charactersIds);
                onCompleted?.Invoke();
            });
        }

        public void EmbarkShip(List<string> charactersIds, EmbarkShipType embarkShipType, Action onCompleted)
        {
            _ship.SetType(embarkShipType);
            _ship.PortraitsManager.AddCharacters(charactersIds);
            _ship.PlayEmbarkAnimations(onCompleted);
        }

        private UI_BigEuropePlace GetPlace(BigEuropePlaceType placeType)
        {
            return _places[(int)placeType];
        }
    }
}
