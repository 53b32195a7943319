/*
 * Links the two halves of the trailer. On Start it subscribes to the injected ship's OnEnd, so the
 * battle trailer is shown when the ship finishes its final mooring. Injection must happen before
 * Start.
 */
using Zenject;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class TrailerUpdater : UnityEngine.MonoBehaviour
    {
        [Inject] private ColumbusShip _columbusShip;
        
        [Inject] private BattleTrailer _battleTrailer;

        public void Start()
        {
            _columbusShip.OnEnd += StartBattle;
        }

        public void StartBattle()
        {
            _battleTrailer.Show();
        }
    }
}
