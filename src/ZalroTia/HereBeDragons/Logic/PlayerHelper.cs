/*
 * Looks up a player for a KindID by using the enum's integer value as an index into the players
 * list.
 */
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Player;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic
{
    public class PlayerHelper
    {
        /// <summary>
        /// Zwraca obiekt gracza posiadającego KindID.
        /// </summary>
        public static BasePlayer PlayerForKindID(KindID kindID, List<BasePlayer> players)
        {
            // The list must be ordered by KindID value. An index past the end throws
            // ArgumentOutOfRangeException.
            return players[(int)kindID];
        }
    }
}
