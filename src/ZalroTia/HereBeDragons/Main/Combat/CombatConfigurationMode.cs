/*
 * Standard is the only member and is 0, the enum's default.
 */
namespace ZalroTia.HereBeDragons.Main.Combat
{
    public enum CombatConfigurationMode
	{
        Standard = 0
	}
}
