namespace Assets._Game.Scripts.Data.Config
{
    /// <summary>
    /// The entities that can be placed on a combat map; saved maps store them by name.
    /// </summary>
    public enum EntityName
    {
        Cherub,
        RedCherub,
        Dagon,
        Mermaid,
        WhiteWhale,
        Pigface,
        Snot,
        Triton
    }
}
