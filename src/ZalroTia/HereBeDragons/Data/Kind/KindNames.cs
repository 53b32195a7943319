/*
 * IDs that KindDataFactory matches against kind rows to choose the mankind or monster classes.
 */
namespace ZalroTia.HereBeDragons.Data.Kind
{
    public class KindNames
    {
        public const string ID_GameMankind = "ID_GameMankind";
        public const string ID_Mankind = "ID_Mankind";
        public const string ID_Monsterkind = "ID_Monsterkind";
    }
}
