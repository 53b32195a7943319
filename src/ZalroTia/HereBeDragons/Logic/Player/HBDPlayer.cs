/*
 * A player that carries the KindData it was initialized with and creates its handler components
 * through the injected Zenject container, so those components receive injection.
 */
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Kind;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Player
{
	public class HBDPlayer : BasePlayer
	{
        [Inject] private DiContainer _container;

        private KindData _kindData;
        
        public KindData KindData => _kindData;
        
        
        /// <summary>
        /// KindData stays null until this is called.
        /// </summary>
        public void InitializeByKindData(KindData newKindData)
        {
            _kindData = newKindData;
        }
		
        protected override Component InstantiateHandlerComponent(global::System.Type handlerType)
        {
            return _container.InstantiateComponent(handlerType, gameObject);
        }
	}
}
