/*
 * Imported raw records expose a string ID that can be read and set.
 */
namespace ZalroTia.Import
{
    public interface IRawData
    {
        string ID { get; set; }
    }
}
