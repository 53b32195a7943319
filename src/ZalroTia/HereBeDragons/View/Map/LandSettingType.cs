/*
 * Three land settings, numbered 0 to 2; Dessert is the default.
 */
namespace ZalroTia.HereBeDragons.View.Map
{
    public enum LandSettingType
	{
        Dessert,
        TropicalForest,
        Forest
	}
}
