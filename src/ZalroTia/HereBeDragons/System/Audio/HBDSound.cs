/*
 * A component holding an inspector-editable array of sound descriptions.
 */
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.System.Audio
{
    public class HBDSound : MonoBehaviour
    {
        public SoundDescriptionData[] Sounds;
    }
}
