/*
 * Combat manager for the monster side, adding only a typed view of the kind data. MonsterKindData
 * is null when the kind data is some other KindData.
 */
using System.Security.Cryptography;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using Spine;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat
{
	public class UI_MonsterkindCombatManager : UI_KindCombatManager
	{
		public MonsterKindData MonsterKindData => _kindData as MonsterKindData;
	}
}
