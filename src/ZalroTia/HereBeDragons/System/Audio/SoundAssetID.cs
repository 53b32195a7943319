/*
 * Sound identifiers for letters, menus, combat, the game board, Europe and cutscenes. Every member
 * takes an implicit value counting up from 0, so inserting or reordering one shifts the number of
 * each member after it. The heading comments only group names in the source; they don't reset or
 * skip values. Sixty-four members run from Quill at 0 to DefenceFailed at 63.
 */
namespace ZalroTia.HereBeDragons.System.Audio
{
    public enum SoundAssetID
    {
        //Letter open
        Quill,

        //Main Menu
        SplashSound,

        //Combat
        Heal,
        /// <summary>
        /// DiceExplosion is 3, after Quill 0, SplashSound 1 and Heal 2.
        /// </summary>
        DiceExplosion,
        CherubSkid,
        CherubSkid2,
        CherubInflate,
        SectionChange,
        AssignDice,
        Stamp,
        DiceHit,
        RoadDraw,
        DiceDrag,
        DefenceFloatingText,
        AttackFloatingText,
        CpFloatingText,

        //Game
        ChangeInitiative,
        InitiativeInfo,
        ConversationShow,
        ConversationHide,
        EuropeShow,
        EuropeHide,

        //Generic
        GenericButton,
        /// <summary>
        /// Numbering continues across headings: GenericButton is 22 and AcidSeaExplosion 23.
        /// </summary>
        AcidSeaExplosion,
        Win,
        Loose,
        InitiativeInfoMonster,
        MankindDefence,
        MonsterDefence,

        //Test
        TestSound,

        //Europe
        Palace,
        Alchemist,
        Shipyard,
        Tavern,
        Barracks,
        Market,
        Europe,

        //Cutscene
        WinCelebrate,
        WinCelebrate2,
        WinCelebrate3,
        WinCelebrate4,
        DiceShakeShort,
        DiceShakeLong,
        CutsceneHighlight,
        CutsceneMove,
        CutsceneSetup,
        CutsceneShipMove,
        CutsceneShipTurn,
        MonsterEmerged,
        MonsterEmerged2,
        MonsterEmerged3,
        AcidSea,
        CombatAmbient,
        CombatAmbient2,
        CombatAmbient3,
        CombatAmbient4,
        CombatAmbient5,
        ShipEmerged,
        GameAmbient,
        CutsceneShipMoor,
        CombatEndWin,
        CombatEndLose,
        DefenceSuccessful,
        /// <summary>
        /// DefenceFailed is 63; appending after it keeps every earlier value.
        /// </summary>
        DefenceFailed
    }
}
