/*
 * Player profile subclass that adds nothing to PlayerProfileData except a ToString returning its
 * fixed class name.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Player
{
    public class AIPlayerProfileData : PlayerProfileData
    {
        public AIPlayerProfileData()
        { }

        public AIPlayerProfileData(string newName)
        : base(newName)
        { }

        public override string ToString()
        {
            return "AIPlayerProfileData";
        }
    }
}
