/*
 * Player profile subclass that adds nothing to PlayerProfileData except a ToString returning its
 * fixed class name.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Player
{
    public class HumanPlayerProfileData : PlayerProfileData
    {
        public HumanPlayerProfileData()
        { }

        public HumanPlayerProfileData(string newName)
        : base(newName)
        { }

        public override string ToString()
        {
            return "HumanPlayerProfileData";
        }
    }
}
