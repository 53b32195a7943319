// Kind of a combat entity (ship, monster, place), parsed from the design tables.
namespace ZalroTia.HereBeDragons.Data.CombatEntity
{
    /// <summary>
    /// Implicit values: the entity sound ids are built from the value (HBDResourceManager.GetEntitySoundId).
    /// </summary>
    public enum CombatEntityType
    {
        None,
        Boat,
        ManKindShip,
        SantaMariaShip,
        AlchemistBoat,
        PirateShip,
        GhostShip,
        Raft,
        Fisherman,
        Fortress,
        Island,
        NativeIsland,
        EuropeSign,
        Vulcano,
        FogAtSea,
        Maelstorm,
        Shark,
        Whale,
        Triton,
        Mermaid,
        MermaidBoss,
        MermaidNest,
        Cherub,
        Dagon,
        DagonMinion,
        Hydra,
        HydraMighty,
        Kraken,
        Leviathan,
        Sarlacc,
        Snot,
        SnotBoss,
        Titanboa,
        Pigface,
        Neptune,
        InvisibleMonster
    }
}
