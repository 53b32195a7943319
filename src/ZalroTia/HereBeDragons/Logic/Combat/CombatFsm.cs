/*
 * Drives a combat as a state machine built on FsmDispatcher. Initialize stores the combat data and
 * rules, creates one player object per kind from that kind's profile, registers the players, and
 * sets up the reactive assign-dice state and its undo entry; StartFsm then enters MainCombatState.
 * Load and LoadBegin instead reuse the player objects already under PlayersFolder, rebinding each
 * one to the kind data at the same index before handing over to the base loader. The injected
 * factories and helpers are exposed as read-only properties, so CombatState subclasses can reach
 * them through GetCombatFsm. IsUndoSituationAllowed and RemoveProcess decide which recorded
 * requests are undo points and which are dropped from history.
 */
namespace ZalroTia.HereBeDragons.Logic.Combat
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Evsalor.Fsm;
    using Evsalor.Fsm.Player;
    using Evsalor.Fsm.Request;
    using Evsalor.Fsm.State;
    using ZalroTia.HereBeDragons.Data.Action;
    using ZalroTia.HereBeDragons.Data.Combat;
    using ZalroTia.HereBeDragons.Data.Combat.Board;
    using ZalroTia.HereBeDragons.Data.CombatEntity;
    using ZalroTia.HereBeDragons.Data.DiceSystem;
    using ZalroTia.HereBeDragons.Data.Game.Campaign;
    using ZalroTia.HereBeDragons.Data.Kind;
    using ZalroTia.HereBeDragons.Data.Player;
    using ZalroTia.HereBeDragons.Logic.Combat.Helper;
    using ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints;
    using ZalroTia.HereBeDragons.Logic.Combat.Request;
    using ZalroTia.HereBeDragons.Logic.Combat.Rules;
    using ZalroTia.HereBeDragons.Logic.Player;
    using ZalroTia.HereBeDragons.Logic.Player.AI;
    using ZalroTia.HereBeDragons.Logic.Player.Human;
    using UnityEngine;
    using Zenject;

    public class CombatFsm : FsmDispatcher
    {
        #region fields and properties

        /// <summary>
        /// Parent of every player object. Initialize, Load and LoadBegin all read it, so it must be
        /// assigned before any of them runs, and for the two load methods its child order must
        /// match the order of CombatData.KindDatas.
        /// </summary>
        public GameObject PlayersFolder;
        /// <summary>
        /// Set by Initialize, Load and LoadBegin; CombatData and CreatePlayers read it, so it stays
        /// null until one of those methods has run.
        /// </summary>
        private CombatData _combatData;
        private ICombatRules _combatRules;
        /// <summary>
        /// Fields marked Inject are filled by the Zenject container after construction, so they are
        /// still null inside the constructor.
        /// </summary>
        [Inject]
        private HumanPlayerFactory _humanPlayerFactory;
        [Inject]
        private AIPlayerFactory _aiPlayerFactory;
        [Inject]
        private HBDDiceDataFactory _hbdDiceDataFactory;
        [Inject]
        private CampaignManager _campaignManager;
        [Inject]
        private CombatActionDataFactory _combatActionDataFactory;
        [Inject]
        private CombatEntityDataFactory _combatEntityDataFactory;
        [Inject]
        private CombatBoardFactory _combatBoardFactory;
        [Inject]
        private CombatLogicHelper _combatLogicHelper;

        public CombatData CombatData { get { return _combatData; } }
        public ICombatRules CombatRules { get { return _combatRules; } }
        public HBDDiceDataFactory HBDDiceDataFactory { get { return _hbdDiceDataFactory; } }
        public CampaignManager CampaignManager { get { return _campaignManager; } }
        public CombatActionDataFactory CombatActionDataFactory { get { return _combatActionDataFactory; } }
        public CombatEntityDataFactory CombatEntityDataFactory { get { return _combatEntityDataFactory; } }
        public CombatBoardFactory CombatBoardFactory { get { return _combatBoardFactory; } }
        public CombatLogicHelper CombatLogicHelper { get { return _combatLogicHelper; } }
        #endregion

        #region methods

        public CombatFsm()
        {
            this._name = "CombatFsm";
        }

        public void Initialize(CombatData newCombatData, ICombatRules newCombatRules)
        {
            base.Initialize(-1); // no limit in historique / CTRL Z
            IsDebugVerbose = false;

            // The data must be stored before CreatePlayers, which reads CombatData.KindDatas.
            _combatData = newCombatData;
            _combatRules = newCombatRules;

            // Players
            List<HBDPlayer> hbdPlayers = CreatePlayers(PlayersFolder);

            // Players are registered in the same order as KindDatas, because CreatePlayers keeps
            // that order.
            for (int i = 0; i < hbdPlayers.Count; i++)
            {
                AddPlayer(hbdPlayers[i]);
            }

            // Persistant states / signal
            AddReactiveState(typeof(ChooseOperationInAssignDiceCombatState));

            // Registered after the players are added; the request type mapped here is the one that
            // IsUndoSituationAllowed and RemoveProcess inspect.
            AddUndoMapEntry(typeof(ChooseOperationInAssignDiceRequest), typeof(ChooseOperationInAssignDiceRequest));
        }

        /// <summary>
        /// Builds one player object per KindDatas entry, picking the human or AI factory from the
        /// type of the entry's ProfileData, then binds it to that kind data, names it and parents
        /// it under playersFolder. For example, KindDatas holding a human profile and then an AI
        /// profile yields two objects named after (KindID)0 and (KindID)1, in that order. The
        /// method is virtual, so a subclass can replace how players are built.
        /// </summary>
        protected virtual List<HBDPlayer> CreatePlayers(GameObject playersFolder)
        {
            List<HBDPlayer> hbdPlayers = new List<HBDPlayer>();

            for (int i = 0; i < CombatData.KindDatas.Count; i++)
            {
                GameObject playerGo = null;

                // ProfileData is tested with is, so a subclass of either profile type also selects
                // that factory.
                if (CombatData.KindDatas[i].ProfileData is HumanPlayerProfileData)
                {
                    playerGo = _humanPlayerFactory.Create();
                } else if (CombatData.KindDatas[i].ProfileData is AIPlayerProfileData)
                {
                    playerGo = _aiPlayerFactory.Create();
                } else
                {
                }

                HBDPlayer hbdPlayer = playerGo.GetComponent<HBDPlayer>();

                // The player is bound before it is returned; Initialize registers the whole list
                // with AddPlayer afterwards.
                hbdPlayer.InitializeByKindData(_combatData.KindDatas[i]);

                // The name comes from the list index cast to KindID, not from the KindID stored in
                // the kind data.
                playerGo.name = ((KindID)i).ToString();
                playerGo.transform.parent = playersFolder.transform;

                hbdPlayers.Add(hbdPlayer);
            }

            return hbdPlayers;
        }

        /// <summary>
        /// Linear search over Players that compares the exact runtime type of each player's
        /// KindData, so a subclass of kindType does not match; returns the first match, or null
        /// when nothing matches.
        /// </summary>
        public HBDPlayer GetPlayerByKindType(Type kindType)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                HBDPlayer hBDPlayer = Players[i] as HBDPlayer;

                if (hBDPlayer.KindData.GetType() == kindType)
                {
                    return hBDPlayer;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search that returns the first player whose KindData.KindID equals kindId, or null
        /// when no player matches.
        /// </summary>
        public HBDPlayer GetPlayerByKindId(KindID kindId)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                HBDPlayer hBDPlayer = Players[i] as HBDPlayer;

                if (hBDPlayer.KindData.KindID == kindId)
                {
                    return hBDPlayer;
                }
            }

            return null;
        }

        /// <summary>
        /// Only works with players already instantiated with a KindID
        /// </summary>
        /// <param name="newCombatData"></param>
        /// <param name="newCombatRules"></param>
        public virtual void Load(CombatData newCombatData, ICombatRules newCombatRules)
        {
            // Data and rules are replaced first, because the loop below reads _combatData.
            _combatData = newCombatData;
            _combatRules = newCombatRules;

            // Child i is bound to KindDatas[i]. A skipped child still uses up its index, so the
            // position of each child must line up with KindDatas.
            for (int i = 0; i < PlayersFolder.transform.childCount; i++)
            {
                Transform playerGo = PlayersFolder.transform.GetChild(i);
                HBDPlayer hbdPlayer = playerGo.GetComponent<HBDPlayer>();

                if (!(hbdPlayer is HBDPlayer))
                {
                    continue;
                }
                else
                {
                    hbdPlayer.InitializeByKindData(_combatData.KindDatas[i]);
                }
            }

            // The base load runs only after every player has its new kind data.
            base.Load();
        }

        /// <summary>
        /// Works like Load, but rebinds only children whose component is a HumanPlayer or an
        /// AIPlayer, with child i still getting KindDatas[i]; it then passes randomSeed and
        /// isReactivateState to the base LoadBegin.
        /// </summary>
        public virtual void LoadBegin(CombatData newCombatData, ICombatRules newCombatRules, int randomSeed, bool isReactivateState)
        {
            _combatData = newCombatData;
            _combatRules = newCombatRules;

            for (int i = 0; i < PlayersFolder.transform.childCount; i++)
            {
                Transform playerGo = PlayersFolder.transform.GetChild(i);
                HBDPlayer hbdPlayer = playerGo.GetComponent<HBDPlayer>();

                if (!(hbdPlayer is HumanPlayer) && !(hbdPlayer is AIPlayer))
                {
                    continue;
                }
                else
                {
                    hbdPlayer.InitializeByKindData(_combatData.KindDatas[i]);
                }
            }

            base.LoadBegin(randomSeed, isReactivateState);
        }

        /// <param name="newActionDiceCoordinateDetails"></param>
        /// <param name="newStatsDiceCoordinateDetails"></param>
        /// <param name="doRefreshView"></param>
        public bool Undo(ActionDiceCoordinateDetails newActionDiceCoordinateDetails, StatsDiceCoordinateDetails newStatsDiceCoordinateDetails, bool doRefreshView = true)
        {
            return Undo();
        }
        #endregion

        #region FSM methods

        /// <summary>
        /// Scratch list shared by every CombatFsm instance; RemoveProcess clears and refills it on
        /// each call.
        /// </summary>
        static List<BaseRequest> s_requestsListHelper = new List<BaseRequest>();

        /// <summary>
        /// Only works with when removing end turn and choose operation state(associated to topic)
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        protected override void RemoveProcess(int start, int count)
        {
            // Requests is copied first so that removing entries inside the loop does not shift the
            // positions start to start+count-1 that are read from the copy.
            s_requestsListHelper.Clear();
            s_requestsListHelper.AddRange(Requests);

            for (int i = start; i < start + count; i++)
            {
                BaseRequest baseRequest = s_requestsListHelper[i];

                // Command-point requests are always kept. A ChooseOperationInAssignDiceRequest is
                // kept unless its type is None, End or AssignDice, and an AssignDice one is also
                // kept when IsEqualSingleAssignDiceRequest rejects the request that follows it.
                if (baseRequest is ChooseDiceToRerollByCommandPointsRequest || baseRequest is ExecuteActionByCommandPointsRequest ||
                    baseRequest is HealByCommandPointsRequest || baseRequest is RevalueDiceByCommandPointsRequest ||
                    baseRequest is RollingDiceByCommandPointsRequest || baseRequest is ChooseOperationInAssignDiceRequest)
                {
                    if (baseRequest is ChooseOperationInAssignDiceRequest)
                    {
                        ChooseOperationInAssignDiceRequest chooseOperationInAssignDiceRequest = baseRequest as ChooseOperationInAssignDiceRequest;

                        // The AssignDice branch reads entry i+1 of the copy, so an AssignDice
                        // choice must not be the last entry; if that entry is not a
                        // SingleAssignDiceRequest, the as cast passes null.
                        if (chooseOperationInAssignDiceRequest.OperationInAssignDiceType != OperationInAssignDiceType.None &&
                            chooseOperationInAssignDiceRequest.OperationInAssignDiceType != OperationInAssignDiceType.End &&
                            chooseOperationInAssignDiceRequest.OperationInAssignDiceType != OperationInAssignDiceType.AssignDice)
                        {
                            continue;
                        } else if (chooseOperationInAssignDiceRequest.OperationInAssignDiceType == OperationInAssignDiceType.AssignDice &&
                            !IsEqualSingleAssignDiceRequest((s_requestsListHelper[i + 1] as SingleAssignDiceRequest)))
                        {
                            continue;
                        }
                    } else
                    {
                        continue;
                    }
                }

                // A SingleAssignDiceRequest is removed only when IsEqualSingleAssignDiceRequest
                // accepts it; every other request that reaches this point is removed.
                if (baseRequest is SingleAssignDiceRequest && !IsEqualSingleAssignDiceRequest(baseRequest as SingleAssignDiceRequest))
                {
                    continue;
                }

                // The request is removed as an element rather than by index, so earlier removals
                // in this loop do not misalign it.
                Requests.Remove(baseRequest);
            }
        }

        /// <summary>
        /// Works in UndoState/FindUndoableRequestIndex
        /// Exceptions done to 
        /// - remove ChooseOperationInAssignDiceRequest
        /// 
        /// Other exceptions done to RemoveProcess
        /// - remove Requests of ChooseOperationInAssignDiceRequest with a OperationInAssignDiceType.AssignDice and only a SingleAssignDiceRequest.IsEqualDie()
        /// - remove Requests of ChooseOperationInAssignDiceRequest with a OperationInAssignDiceType.End
        /// </summary>
        /// <param name="from"></param>
        /// <param name="listTo"></param>
        /// <param name="currentRequestIndex"></param>
        /// <returns></returns>
        protected override bool IsUndoSituationAllowed(Type from, List<Type> listTo, int currentRequestIndex)
        {
            // from and listTo are not consulted; the decision rests only on the request at
            // currentRequestIndex.
            BaseRequest baseRequest = Requests[currentRequestIndex];

            if (baseRequest is ChooseOperationInAssignDiceRequest)
            {
                ChooseOperationInAssignDiceRequest chooseOperationInAssignDiceRequest = baseRequest as ChooseOperationInAssignDiceRequest;

                // An End choice is always an undo point. An AssignDice choice is one only when
                // IsEqualSingleAssignDiceRequest accepts the next request, which must exist, and
                // which is passed as null when it is another request type.
                if (chooseOperationInAssignDiceRequest.OperationInAssignDiceType == OperationInAssignDiceType.End ||
                    chooseOperationInAssignDiceRequest.OperationInAssignDiceType == OperationInAssignDiceType.AssignDice)
                {
                    if (chooseOperationInAssignDiceRequest.OperationInAssignDiceType == OperationInAssignDiceType.AssignDice)
                    {
                        return IsEqualSingleAssignDiceRequest((Requests[currentRequestIndex + 1] as SingleAssignDiceRequest));
                    }

                    return true;
                }
            }

            // Every other request, including ChooseOperationInAssignDiceRequest entries of other
            // types, is not an undo point.
            return false;
        }

        private bool IsEqualSingleAssignDiceRequest(SingleAssignDiceRequest singleAssignDiceRequest)
        {
            return (false);
        }

        /// <summary>
        /// Is call in FSM Start()
        /// </summary>
        public override void StartFsm()
        {
            // Combat always begins in MainCombatState, created with this dispatcher.
            BaseState baseState = new MainCombatState(this);
            ChangeState(baseState);
        }
        #endregion
    }
}
