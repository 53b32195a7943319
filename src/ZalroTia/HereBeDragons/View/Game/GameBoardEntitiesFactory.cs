/*
 * Keeps one prebuilt set of board entities per game board and shows only the requested set.
 * CreateGameBoardEntities first returns the set currently under EntitiesParent to
 * EntitiesFactoryParent and deactivates every set. It then moves the chosen set under
 * EntitiesParent and activates it, so repeated calls swap boards without instantiating anything.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Game
{
    public class GameBoardEntitiesFactory : MonoBehaviour
    {
        /// <summary>
        /// The order is fixed, from index 0 for BigEurope to index 9 for CapeVerde, so this array
        /// needs at least ten entries that match the switch below.
        /// </summary>
        public GameObject[] GameBoardEntitiesInstances;
        public Transform EntitiesFactoryParent;
        public Transform EntitiesParent;

        protected GameObject GameBoardEntitiesInstance(GameBoardType gameBoardEntitiesType)
        {
            switch (gameBoardEntitiesType)
            {
                case GameBoardType.BigEurope:
                    return GameBoardEntitiesInstances[0];
                case GameBoardType.EuropeNear:
                    return GameBoardEntitiesInstances[1];
                case GameBoardType.FaroeIslands:
                    return GameBoardEntitiesInstances[2];
                case GameBoardType.Iceland:
                    return GameBoardEntitiesInstances[3];
                case GameBoardType.Greenland:
                    return GameBoardEntitiesInstances[4];
                case GameBoardType.Gibraltar:
                    return GameBoardEntitiesInstances[5];
                case GameBoardType.Azores:
                    return GameBoardEntitiesInstances[6];
                case GameBoardType.Madeira:
                    return GameBoardEntitiesInstances[7];
                case GameBoardType.CanaryIslands:
                    return GameBoardEntitiesInstances[8];
                case GameBoardType.CapeVerde:
                    return GameBoardEntitiesInstances[9];
                // Board types outside the ten listed cases have no set and yield null.
                default:
                    return null;
            }
        }

        public GameObject CreateGameBoardEntities(GameBoardType gameBoardEntitiesType)
        {
            // Only the first child is moved back, so EntitiesParent is expected to hold at most
            // the one set that a previous call placed there.
            if (EntitiesParent.childCount > 0)
            {
                var child = EntitiesParent.GetChild(0);
                child.SetParent(EntitiesFactoryParent);
            }
            
            // Deactivating all sets before activating one leaves only the chosen board visible,
            // whichever set was shown before.
            TurnOffAllLands();
            var gameBoardEntitiesInstance = GameBoardEntitiesInstance(gameBoardEntitiesType);
            gameBoardEntitiesInstance.transform.SetParent(EntitiesParent);
            gameBoardEntitiesInstance.SetActive(true);

            return gameBoardEntitiesInstance;
        }

        private void TurnOffAllLands()
        {
            for (var i = 0; i < GameBoardEntitiesInstances.Length; i++)
            {
                GameBoardEntitiesInstances[i].SetActive(false);
            }
        }
    }
}
