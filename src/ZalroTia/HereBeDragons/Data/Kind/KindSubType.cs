// Variant of a kind, parsed from the kind table.
namespace ZalroTia.HereBeDragons.Data.Kind
{
    public enum KindSubType
    {
        None,
        AcidSea
    }
}
