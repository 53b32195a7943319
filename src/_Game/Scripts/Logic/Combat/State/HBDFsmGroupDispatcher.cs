/*
 * Records the requests of several FSM dispatchers as one group, merges them in timestamp order,
 * and saves or loads them through FsmGroupSerializer. Undo works by removing a range of recent
 * requests from the merged list and saving the rest. _undoMap gives, for the type of the newest
 * request, the types it may roll back to, and _undoIgnoreList names the types that the search
 * skips. Load restores the seed, calls LoadBegin on each combat FSM, then splits the saved
 * requests into runs by owning FSM and gives each run to that FSM. IsUndoAllowed, SaveForUndo,
 * Save and Load all rebuild the same shared _processedRequest buffer.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using _Game.Scripts.Logic.Combat.Request;

using System;
using System.Collections.Generic;

namespace _Game.Scripts.Logic.Combat.State
{
    public class HBDFsmGroupDispatcher
    {
        /// <summary>
        /// Kept in the order they were added; index 0 supplies the random seed for saving and
        /// loading.
        /// </summary>
        private List<FsmDispatcher> _fsmGroup = new List<FsmDispatcher>();
        /// <summary>
        /// Keyed by runtime type, so a second dispatcher of the same type replaces the entry here
        /// but stays in _fsmGroup; Load finds each request's owner through this map.
        /// </summary>
        private Dictionary<Type, FsmDispatcher> _fmsMap = new Dictionary<Type, FsmDispatcher>(); // DOC: I know we have another collection but I need a cross reference, this way I dont have to search on fsmGroup everytime.
        private FsmGroupSerializer _fsmGroupSerializer = new FsmGroupSerializer(String.Empty);

        /// <summary>
        /// Maps the type of the newest request to the request types an undo may rewind to.
        /// </summary>
        private Dictionary<Type, List<Type>> _undoMap = new Dictionary<Type, List<Type>>();
        /// <summary>
        /// Types that the undo search steps over and that range removal leaves in place.
        /// </summary>
        private List<Type> _undoIgnoreList = new List<Type>();

        /// <summary>
        /// Shared buffer for the merged request list; each public operation clears and rebuilds it.
        /// </summary>
        private List<BaseRequest> _processedRequest = new List<BaseRequest>();
        /// <summary>
        /// During Load, holds the current run of consecutive requests owned by one FSM.
        /// </summary>
        private List<BaseRequest> _currentFsmRequestsStack = new List<BaseRequest>();

        /// <summary>
        /// During Load, names of the FSMs that have not yet been seen as the owner of a request.
        /// </summary>
        private List<string> _helperFsmList = new List<string>();
        private List<BaseRequest> _helperRequestList = new List<BaseRequest>();

        public HBDFsmGroupDispatcher()
        {
            // DOC: Assign dice undo capability.
            AddUndoMapEntry(typeof(ChooseOperationInAssignDiceRequest), typeof(ChooseOperationInAssignDiceRequest));
            // Each command-point request, when it is the newest, can be undone back to the nearest
            // earlier ChooseOperationInAssignDiceRequest.
            AddUndoMapEntry(typeof(RevalueDiceByCommandPointsRequest), typeof(ChooseOperationInAssignDiceRequest));
            AddUndoMapEntry(typeof(HealByCommandPointsRequest), typeof(ChooseOperationInAssignDiceRequest));
            AddUndoMapEntry(typeof(ExecuteActionByCommandPointsRequest), typeof(ChooseOperationInAssignDiceRequest));

            // DOC: Salvo undo capability.
            AddUndoMapEntry(typeof(SingleAssignSalvoRequest), typeof(SingleAssignSalvoRequest));

            // DOC: Ignore command point request on the undo system, because every time that are generated the result is always the same assuming that all resolver are deterministic.
            AddUndoIgnoreEntry(typeof(CollectCommandPointsRequest));
        }

        /// <summary>
        /// Appends even when the pair already exists, so a target type can appear more than once in
        /// a list.
        /// </summary>
        public void AddUndoMapEntry(Type from, Type to)
        {
            List<Type> toList;
            if (!_undoMap.ContainsKey(from))
            {
                toList = new List<Type>();
                _undoMap[from] = toList;
            }
            else
                toList = _undoMap[from];

            toList.Add(to);
        }

        /// <summary>
        /// Skips types already present, so each ignored type is stored once.
        /// </summary>
        public void AddUndoIgnoreEntry(Type toIgnore)
        {
            if (!_undoIgnoreList.Contains(toIgnore))
                _undoIgnoreList.Add(toIgnore);
        }

        public void AddFsm(FsmDispatcher newDispatcher)
        {
            _fsmGroup.Add(newDispatcher);
            _fmsMap[newDispatcher.GetType()] = newDispatcher;
        }

        /// <summary>
        /// Total request count over all FSMs, which ExtractRequests uses as the number of merge
        /// rounds.
        /// </summary>
        protected int RequestsCount()
        {
            int count = 0;
            for (int i = 0; i < _fsmGroup.Count; i++)
                count += _fsmGroup[i].Requests.Count;

            return count;
        }

        /// <summary>
        /// Merges every FSM's request list into one list by TimeStamp, with one read index per FSM.
        /// Each round takes the smallest head timestamp that is at least the last one taken. With A
        /// = [1, 4] and B = [2, 3] it yields 1, 2, 3, 4. This relies on each FSM's list already
        /// being ascending. On equal timestamps the strict less-than keeps the FSM that appears
        /// first in _fsmGroup.
        /// </summary>
        protected virtual List<BaseRequest> ExtractRequests(List<BaseRequest> resultRequests)
        {
            if (resultRequests == null)
                resultRequests = new List<BaseRequest>();

            List<int> reqIndexArray = new List<int>();
            for (int i = 0; i < _fsmGroup.Count; i++)
                reqIndexArray.Add(0);

            int count = RequestsCount();

            int currentTimeStamp = 0;
            int reqCount = 0;
            BaseRequest currReq = null;
            while (reqCount < count)
            {
                int minTimeStamp = Int32.MaxValue;
                int selectedIndex = -1;
                int selectedFromArray = -1;

                for (int i = 0; i < _fsmGroup.Count; i++)
                {
                    FsmDispatcher fsm = _fsmGroup[i];
                    if (reqIndexArray[i] < fsm.Requests.Count)
                    {
                        BaseRequest req = fsm.Requests[reqIndexArray[i]];
                        // Greater-or-equal lets several requests with the same timestamp be taken
                        // in successive rounds.
                        if (req.TimeStamp >= currentTimeStamp && req.TimeStamp < minTimeStamp)
                        {
                            selectedIndex = reqIndexArray[i];
                            selectedFromArray = i;
                            minTimeStamp = req.TimeStamp;
                            currReq = req;
                        }
                    }
                }

                resultRequests.Add(currReq);
                // Advances only the source FSM's read index, so every request is taken exactly
                // once.
                reqIndexArray[selectedFromArray] = selectedIndex + 1;
                reqCount++;
                currentTimeStamp = minTimeStamp;
            }

            return resultRequests;
        }

        /// <summary>
        /// Removes at most one request: the newest one whose type is on the ignore list.
        /// </summary>
        protected virtual void RemoveLastFsmIgnoreRequest(List<BaseRequest> requests)
        {
            for (int i = requests.Count - 1; i >= 0; i--)
            {
                BaseRequest currReq = requests[i];

                if (_undoIgnoreList.Contains(currReq.GetType()))
                {
                    requests.Remove(currReq);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the range to rewind: from the newest request that is not ignored back to the
        /// nearest earlier request of an allowed target type. An empty list returns false.
        /// If every request is ignored, startIndex stays on the last one.
        /// </summary>
        protected virtual bool FindUndoRequestIndex(List<BaseRequest> requests, out int fromIndex, out int toIndex)
        {
            fromIndex = -1;
            toIndex = -1;

            int startIndex = requests.Count - 1;
            if (startIndex < 0)
                return false;

            // Get start index.
            for (int i = requests.Count - 1; i >= 0; i--)
            {
                BaseRequest request = requests[i];
                if (_undoIgnoreList.Contains(request.GetType())) continue;

                startIndex = i;
                break;
            }

            Type from = requests[startIndex].GetType();
            if (!_undoMap.ContainsKey(from))
                return false;

            List<Type> toRequestList = _undoMap[from];
            // This hook returns true in this class, so only the _undoMap lookup can reject the
            // start.
            if (!IsUndoFromToAllowed(from, toRequestList, requests[startIndex]))
                return false;

            // Walks back from the start. A cancel situation ends the search with no undo, while a
            // request of the wrong type or a rejected situation is passed over. In the example,
            // index 0 ChooseOp is a mapped target, so the range is 0 to 1.
            for (int i = startIndex - 1; i >= 0; i--)
            {
                if (IsUndoCancelSituation(from, toRequestList, requests[i])) return false;

                if (!toRequestList.Contains(requests[i].GetType())) continue;
                if (!IsUndoSituationAllowed(from, toRequestList, requests, i)) continue;

                fromIndex = i;
                toIndex = startIndex;
                return true;
            }

            return false;
        }

        protected virtual bool IsUndoFromToAllowed(Type from, List<Type> listTo, BaseRequest currentRequest)
        {
            return true;
        }

        /// <summary>
        /// When rewinding from a ChooseOperation, an earlier ChooseOperation of type None is not a
        /// valid target, so the search continues further back.
        /// </summary>
        protected virtual bool IsUndoSituationAllowed(Type from, List<Type> listTo, List<BaseRequest> requests, int requestIndex)
        {
            // DOC: You don't allow undo movement when player chooses not to make any operation in assign dice (isn't needed to move dice in this case).
            if (requests[requestIndex] is ChooseOperationInAssignDiceRequest && from == typeof(ChooseOperationInAssignDiceRequest))
            {
                ChooseOperationInAssignDiceRequest oper = requests[requestIndex] as ChooseOperationInAssignDiceRequest;
                if (oper.OperationInAssignDiceType == OperationInAssignDiceType.None) return false;
            }

            return true;
        }

        /// <summary>
        /// Reaching an earlier End operation or a reroll request stops the undo entirely, so the
        /// search cannot rewind past either of them.
        /// </summary>
        protected virtual bool IsUndoCancelSituation(Type from, List<Type> listTo, BaseRequest currentRequest)
        {
            if (currentRequest is ChooseOperationInAssignDiceRequest)
            {
                ChooseOperationInAssignDiceRequest operationRequest = currentRequest as ChooseOperationInAssignDiceRequest;
                return operationRequest.OperationInAssignDiceType == OperationInAssignDiceType.End;
            }
            else if (currentRequest is ChooseDiceToRerollByCommandPointsRequest)
                return true;

            return false;
        }

        /// <summary>
        /// Runs the same search as SaveForUndo but only reports the result, without removing or
        /// saving anything.
        /// </summary>
        public bool IsUndoAllowed()
        {
            if (_fsmGroup.Count == 0)
                return false;

            _processedRequest.Clear();
            ExtractRequests(_processedRequest);

            int fromIndex, toIndex;

            return FindUndoRequestIndex(_processedRequest, out fromIndex, out toIndex);
        }

        /// <summary>
        /// The copy keeps the indices fixed while items are removed from the real list. Ignored
        /// types inside the range are left in place.
        /// </summary>
        private void RemoveRequestsRange(List<BaseRequest> requests, int fromIndex, int toIndex)
        {
            _helperRequestList.Clear();
            _helperRequestList.AddRange(requests);

#region Find latest series of request with same type. 
            for (int i = toIndex; i >= fromIndex; i--)
            {                
                BaseRequest currReq = _helperRequestList[i];
                if (_undoIgnoreList.Contains(currReq.GetType()))
                    continue;
                    
                requests.Remove(currReq);
            }
#endregion
        }

        /// <summary>
        /// Removes the undo range, then the newest remaining ignored request, and saves what is
        /// left. Nothing is saved when no range is found.
        /// </summary>
        public bool SaveForUndo()
        {
            if (_fsmGroup.Count == 0)
                return false;

            _processedRequest.Clear();
            ExtractRequests(_processedRequest);

            int fromIndex, toIndex;
            bool allowed = FindUndoRequestIndex(_processedRequest, out fromIndex, out toIndex);
            if (allowed)
            {
                RemoveRequestsRange(_processedRequest, fromIndex, toIndex);
                // In the example, removing 0 to 1 leaves only CollectCP, and this call removes it
                // as well.
                RemoveLastFsmIgnoreRequest(_processedRequest);
                SaveCore(_processedRequest);
            }

            return allowed;
        }

        /// <summary>
        /// The newest merged request is dropped before writing.
        /// </summary>
        public void Save()
        {
            if (_fsmGroup.Count == 0)
                return;

            _processedRequest.Clear();
            ExtractRequests(_processedRequest);
            _processedRequest.RemoveAt(_processedRequest.Count - 1);
            SaveCore(_processedRequest);
        }

        /// <summary>
        /// Every caller here passes _processedRequest, which is the list written, together with the
        /// first dispatcher's seed and isMinionFsm set to false.
        /// </summary>
        public void SaveCore(List<BaseRequest> requests)
        {
            int randomSeed = _fsmGroup[0].RandomSeed;
            bool isMinionFsm = false;

            _fsmGroupSerializer.Save(_processedRequest, randomSeed, isMinionFsm);
        }

        public void Load(CombatData newCombatData, ICombatRules newCombatRules)
        {
            if (_fsmGroup.Count == 0)
                return;

            // These starting values are overwritten by the out parameters of the serializer's
            // Load.
            int randomSeed = _fsmGroup[0].RandomSeed;
            bool isMinionFsm = true;

            _processedRequest.Clear();
            _fsmGroupSerializer.Load(_processedRequest, out randomSeed, out isMinionFsm);

            // Only CombatFsm and CombatMinionFsm dispatchers get LoadBegin; the loop skips any
            // other type.
            for (int i = 0; i < _fsmGroup.Count; i++)
            {
                if (_fsmGroup[i] is CombatFsm)
                {
                    CombatFsm fsm = _fsmGroup[i] as CombatFsm;
                    fsm.LoadBegin(newCombatData, newCombatRules, randomSeed, isMinionFsm);
                }
                else if (_fsmGroup[i] is CombatMinionFsm)
                {
                    CombatMinionFsm fsm = _fsmGroup[i] as CombatMinionFsm;
                    fsm.LoadBegin(newCombatData, newCombatRules, randomSeed, isMinionFsm);
                }
            }

            // Build helper list for FSM check.
            _helperFsmList.Clear();
            // Starts as every FSM's full type name; each owner met below is removed, so those left
            // own no request.
            for (int i = 0; i < _fsmGroup.Count; i++)
                _helperFsmList.Add(_fsmGroup[i].GetType().FullName);

            // Build each fsm load request.
            Type lastRequestFsmOwner = null;
            _currentFsmRequestsStack.Clear();

            for (int i = 0; i < _processedRequest.Count; i++)
            {
                BaseRequest req = _processedRequest[i];
                // The owner is resolved from its saved name and then used as the key into _fmsMap.
                Type reqFsmOwner = Type.GetType(req.FsmOwnerName);

                // Do we have an entry for this type on _helperFsmList?
                if (_helperFsmList.IndexOf(req.FsmOwnerName) != -1)
                    _helperFsmList.Remove(req.FsmOwnerName);

                // Add request for current fsm.
                if (lastRequestFsmOwner == null || lastRequestFsmOwner == reqFsmOwner)
                {
                    _currentFsmRequestsStack.Add(req);
                    lastRequestFsmOwner = reqFsmOwner;
                }

                // Change fsm dispatcher response stack.
                if (lastRequestFsmOwner != null)
                {
                    // A change of owner, or the last request, flushes the current run to its owner
                    // and starts a new run with this request. For owners A, A, B: [A, A] goes to
                    // A, then, because B is both new and last, [B] is loaded at once.
                    if (lastRequestFsmOwner != reqFsmOwner || i + 1 == _processedRequest.Count)
                    {
                        bool isLastOfOtherOwner = lastRequestFsmOwner != reqFsmOwner && i + 1 == _processedRequest.Count;

                        FsmDispatcher fsmDispatcher = _fmsMap[lastRequestFsmOwner];
                        fsmDispatcher.LoadByRequests(_currentFsmRequestsStack);

                        _currentFsmRequestsStack.Clear();

                        _currentFsmRequestsStack.Add(req);
                        lastRequestFsmOwner = reqFsmOwner;

                        if (isLastOfOtherOwner)
                        {
                            _fmsMap[lastRequestFsmOwner].LoadByRequests(_currentFsmRequestsStack);
                            _currentFsmRequestsStack.Clear();
                        }
                    }
                }
            }

            // Each FSM that owns none of the saved requests is still loaded, with null.
            if (_helperFsmList.Count > 0)
            {
                for (int i = 0; i < _fsmGroup.Count; i++)
                {
                    if (_helperFsmList.IndexOf(_fsmGroup[i].GetType().FullName) != -1)
                    {
                        FsmDispatcher fsmDispatcher = _fsmGroup[i];
                        fsmDispatcher.LoadByRequests(null);
                    }                    
                }
            }
        }
    }
}
