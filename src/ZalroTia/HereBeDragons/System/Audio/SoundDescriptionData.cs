using System;

namespace ZalroTia.HereBeDragons.System.Audio
{
    /// <summary>
    /// One sound described on an HBDSound in the inspector; nothing reads its content.
    /// </summary>
    [Serializable]
    public class SoundDescriptionData
    {
    }
}
