namespace ZalroTia.HereBeDragons.View
{
    /// <summary>
    /// Prefabs held by HBDResourceManager.HBDPrefabs, in that list's order.
    /// </summary>
    public enum HBDPrefabType
    {
        MonsterGuideElement,
        Border,
        EuropeMap
    }
}
