namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Base Combat Log Information
    /// </summary>
    public class CombatLogInfo
    {
        // Constructor
        public CombatLogInfo()
        {
        }
    }
}
