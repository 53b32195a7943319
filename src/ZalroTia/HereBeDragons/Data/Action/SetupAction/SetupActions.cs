/*
 * Declares three action kinds built from a name alone; they differ only in the ActionSetupType
 * each passes to CombatActionData.
 */
namespace ZalroTia.HereBeDragons.Data.Action.SetupAction
{
	/// <summary>
	/// The setup type is fixed per class, and every one of the three constructors passes null as
	/// the base's third argument.
	/// </summary>
	public class LifeLink : global::ZalroTia.HereBeDragons.Data.Action.CombatActionData
	{
		public LifeLink(string newName) : base(newName, global::ZalroTia.HereBeDragons.Data.Action.ActionSetupType.LifeLink, null)
		{
		}
	}
	public class ParticipateByAction : global::ZalroTia.HereBeDragons.Data.Action.CombatActionData
	{
		public ParticipateByAction(string newName) : base(newName, global::ZalroTia.HereBeDragons.Data.Action.ActionSetupType.ParticipateByAction, null)
		{
		}
	}
	public class Swarm : global::ZalroTia.HereBeDragons.Data.Action.CombatActionData
	{
		public Swarm(string newName) : base(newName, global::ZalroTia.HereBeDragons.Data.Action.ActionSetupType.Swarm, null)
		{
		}
	}
}
