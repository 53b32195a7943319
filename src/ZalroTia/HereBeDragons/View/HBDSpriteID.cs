namespace ZalroTia.HereBeDragons.View
{
    /// <summary>
    /// Explicit numbers keep each sprite's value fixed regardless of declaration order. 2 is
    /// unassigned and the highest is 44, so a new sprite needs a number not already used.
    /// </summary>
    public enum HBDSpriteID
    {
        /// <summary>
        /// None is -1, outside the range of real sprites, so it cannot collide with one.
        /// </summary>
        None = -1,
        ValueDiceActivatorRequirement = 0,
        AnyDice = 1,
        AnyDiceActivatorRequirement = 3,
        DestinationUnvisited = 4,
        CP_Reroll = 5,
        CP_Increase = 6,
        CP_Decrease = 7,
        CP_HP = 8,
        CP_Activate = 9,
        CombatPointerAttack = 10,
        CombatPointerHeal = 11,
        Skill_Attack = 12,
        Skill_Heal = 13,
        Skill_Dice = 14,
        Skill_Defence = 15,
        Skill_Poison = 16,
        Skill_Salvo = 17,
        Skill_Spawn = 18,
        Time = 19,
        Skill_PinDown = 20,
        Offering = 21,
        DestinationVisited = 22,
        Skill_Bleeding = 23,
        Skill_LifeLink = 24,
        Skill_Swarm = 25,
        Skill_Hive = 26,
        Skill_ParticipateByAction = 27,
        Skill_HealthImpact = 28,
        Skill_Seduce = 29,
        Skill_RangeAll = 30,
        ActionSolidBackground = 31,
        ActionLinedBackground = 32,
        ActionStandardFrame = 33,
        ActionSeduceFrame = 34,
        StatsModifierBackground = 35,
        StatsValueBackground = 36,
        MankindIcon = 37,
        MonsterKindIcon = 38,
        MermaidNestIcon = 39,
        NeptuneIcon = 40,
        AcidSeaIcon = 41,
        RandomImpact = 42,
        FogAtSea = 43,
        Volcano = 44
    }
}
