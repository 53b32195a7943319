/*
 * Runs the minion side of a combat as a separate state machine. It holds combat data and rules
 * like CombatFsm, but creates player objects only for kinds with a human profile, using the minion
 * human player factory. Load and LoadBegin find the first human kind in KindDatas and bind every
 * CombatMinionHumanPlayer child of PlayersFolder to it, leaving other children untouched, before
 * calling the base loader. StartFsm then opens CollectCommandPointsState for the first minion
 * player it finds.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.State;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Combat.State.Minion;
using ZalroTia.HereBeDragons.Logic.Player;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat
{
    public class CombatMinionFsm : FsmDispatcher
    {
        #region fields and properties

        /// <summary>
        /// Parent of the minion player objects; it must be set before Initialize, Load or LoadBegin
        /// runs.
        /// </summary>
        public GameObject PlayersFolder;
        private CombatData _combatData;
        private ICombatRules _combatRules;
        /// <summary>
        /// Filled by Zenject after construction, so it is still null inside the constructor.
        /// </summary>
        [Inject]
        private CombatMinionHumanPlayerFactory _combatMinionHumanPlayerFactory;

        public CombatData CombatData { get { return _combatData; } }
        public ICombatRules CombatRules { get { return _combatRules; } }
        #endregion

        #region methods

        public CombatMinionFsm()
        {
            this._name = "CombatMinionFsm";
        }

        public void Initialize(CombatData newCombatData, ICombatRules newCombatRules)
        {
            base.Initialize(-1); // no limit in historique / CTRL Z
            IsDebugVerbose = false;
            // Stored before CreatePlayers, which reads CombatData.KindDatas.
            _combatData = newCombatData;
            _combatRules = newCombatRules;

            // Players
            List<HBDPlayer> hbdPlayers = CreatePlayers(PlayersFolder);

            for (int i = 0; i < hbdPlayers.Count; i++)
            {
                AddPlayer(hbdPlayers[i]);
            }
        }

        /// <summary>
        /// Entries without a HumanPlayerProfileData are skipped, so the returned list can be
        /// shorter than KindDatas. For example, KindDatas holding an AI profile and then a human
        /// profile gives a single object, named "Minion" followed by (KindID)1.
        /// </summary>
        protected virtual List<HBDPlayer> CreatePlayers(GameObject playersFolder)
        {
            List<HBDPlayer> hbdPlayers = new List<HBDPlayer>();

            for (int i = 0; i < CombatData.KindDatas.Count; i++)
            {
                GameObject playerGo = null;

                if (CombatData.KindDatas[i].ProfileData is HumanPlayerProfileData)
                {
                    playerGo = _combatMinionHumanPlayerFactory.Create();
                }
                else
                {
                    continue;
                }

                HBDPlayer hbdPlayer = playerGo.GetComponent<HBDPlayer>();

                hbdPlayer.InitializeByKindData(_combatData.KindDatas[i]);
                // The suffix comes from the KindDatas index i, not from the position in the
                // returned list.
                playerGo.name = "Minion" + ((KindID)i);
                playerGo.transform.parent = playersFolder.transform;

                hbdPlayers.Add(hbdPlayer);
            }

            return hbdPlayers;
        }

        /// <summary>
        /// Only works with players already instantiated with a KindID
        /// </summary>
        /// <param name="newCombatData"></param>
        /// <param name="newCombatRules"></param>
        public virtual void Load(CombatData newCombatData, ICombatRules newCombatRules)
        {
            _combatData = newCombatData;
            _combatRules = newCombatRules;

            // The loop stops at the first entry with a human profile, and that index is used for
            // every minion player below.
            int combatDataIndex = 0;

            for (combatDataIndex = 0; combatDataIndex < CombatData.KindDatas.Count; combatDataIndex++)
            {
                if (CombatData.KindDatas[combatDataIndex].ProfileData is HumanPlayerProfileData)
                {
                    break;
                }
            }

            // Every CombatMinionHumanPlayer child gets the same kind data, whatever its position
            // among the children.
            for (int i = 0; i < PlayersFolder.transform.childCount; i++)
            {
                Transform playerGo = PlayersFolder.transform.GetChild(i);
                CombatMinionHumanPlayer combatMinionHumanPlayer = playerGo.GetComponent<CombatMinionHumanPlayer>();

                if (combatMinionHumanPlayer == null)
                {
                    continue; // keeps AI player unchanged
                }

                combatMinionHumanPlayer.InitializeByKindData(_combatData.KindDatas[combatDataIndex]);
            }

            // The base load runs only after the minion players have been rebound.
            base.Load();
        }

        /// <summary>
        /// Does the same rebinding as Load, then passes randomSeed and isReactivateState to the
        /// base LoadBegin.
        /// </summary>
        public virtual void LoadBegin(CombatData newCombatData, ICombatRules newCombatRules, int randomSeed, bool isReactivateState)
        {
            _combatData = newCombatData;
            _combatRules = newCombatRules;

            int combatDataIndex = 0;

            for (combatDataIndex = 0; combatDataIndex < CombatData.KindDatas.Count; combatDataIndex++)
            {
                if (CombatData.KindDatas[combatDataIndex].ProfileData is HumanPlayerProfileData)
                {
                    break;
                }
            }

            for (int i = 0; i < PlayersFolder.transform.childCount; i++)
            {
                Transform playerGo = PlayersFolder.transform.GetChild(i);
                CombatMinionHumanPlayer combatMinionHumanPlayer = playerGo.GetComponent<CombatMinionHumanPlayer>();

                if (combatMinionHumanPlayer == null)
                {
                    continue; // keeps AI player unchanged
                }

                combatMinionHumanPlayer.InitializeByKindData(_combatData.KindDatas[combatDataIndex]);
            }

            base.LoadBegin(randomSeed, isReactivateState);
        }
        #endregion

        #region FSM methods

        /// <summary>
        /// Is call in FSM Start()
        /// </summary>
        public override void StartFsm()
        {
            // Used when no CombatMinionHumanPlayer is registered.
            KindID minionId = KindID.First;

            for (int i = 0; i < Players.Count; i++)
            {
                BasePlayer player = Players[i];

                if (player is CombatMinionHumanPlayer)
                {
                    // The KindID is cast from the position in Players, which holds only the
                    // players that CreatePlayers built for human entries.
                    minionId = (KindID)i;
                    break;
                }
            }

            BaseState baseState = new CollectCommandPointsState(this, minionId);
            ChangeState(baseState);
        }
        #endregion
    }
}
