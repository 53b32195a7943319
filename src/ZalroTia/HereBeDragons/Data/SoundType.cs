// Sound an entity makes.
namespace ZalroTia.HereBeDragons.Data
{
    /// <summary>
    /// Values stay below 100: the entity sound ids are built from them (HBDResourceManager.GetEntitySoundId).
    /// </summary>
    public enum SoundType
    {
        None,
        Attack,
        Melee,
        Sniper,
        Charge,
        Scare,
        Spawn,
        Aim,
        Heal,
        Wound,
        MoveBegin,
        MoveEnd
    }
}
