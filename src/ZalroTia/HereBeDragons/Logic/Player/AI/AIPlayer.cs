using System.Collections.Generic;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Logic.Player;

namespace ZalroTia.HereBeDragons.Logic.Player.AI
{
    /// <summary>
    /// Fabryka obiektu AIPlayer.
    /// </summary>
    public class AIPlayerFactory : Zenject.GameObjectFactory { }

    /// <summary>
    /// Reprezentuje rozumowanie i decyzje gracza sterowanego przez SI.
    /// </summary>
    public class AIPlayer : HBDPlayer
    {
        /// <summary>
        /// Lista odpowiedzi AIPlayer-a, które powinien wysłać do Fsm w określonej kolejności.
        /// </summary>
        private List<BaseRequest> _responsesForRequests = new List<BaseRequest>();
        

        /// <summary>
        /// Dodaj odpowiedź (Response), którą AIPlayer powinien wysłać do Fsm.
        /// </summary>
        public void AddResponseForRequest(BaseRequest response)
        {
            _responsesForRequests.Add(response);
        }

        /// <summary>
        /// Dodaj listę odpowiedzi (Response), którą AIPlayer powinien wysłać do Fsm.
        /// </summary>
        public void AddResponseForRequest(List<BaseRequest> responses)
        {
            // Responses are appended in list order and are sent in the order they were queued.
            _responsesForRequests.AddRange(responses);
        }

        /// <summary>
        /// Wyczyść wszystkie zapisane odpowiedzi AIPlayer-a.
        /// </summary>
        public void ClearResponsesForRequest()
        {
            _responsesForRequests.Clear();
        }

        /// <summary>
        /// Pobierz pierwszą odpowiedź AIPlayer-a, którą powinien wysłać.
        /// </summary>
        public BaseRequest RemoveResponseForRequest()
        {
            // Throws ArgumentOutOfRangeException on an empty list, so check TopRequest for null
            // first. Removing index 0 shifts every remaining entry down.
            BaseRequest firstResponse = _responsesForRequests[0];
            _responsesForRequests.RemoveAt(0);
            return firstResponse;
        }

        /// <summary>
        /// Podgląd pierwszej odpowiedzi.
        /// </summary>
        public BaseRequest TopRequest()
        {
            // Returns null on an empty list instead of throwing, unlike RemoveResponseForRequest.
            if(_responsesForRequests.Count == 0) { return null; }
            return _responsesForRequests[0];
        }
    }
}
