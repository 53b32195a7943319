// Speaker portrait of a conversation, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Character
{
    public enum TalkHeadType
    {
        None,
        Captain,
        Chancellor,
        Alchemist,
        Inkeeper,
        Narrator,
        Neptune,
        DeadParrot,
        Other
    }
}
