// Tests of the Zenject stand-in through the project's own installers: what ApplicationInstaller's bindings give the
// data factories, the Initialize order that InitExecutionOrder declares, and the GameObjectFactory of the views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Data.Character;
using Data.Player;
using Evsalor.Locale;
using UnityEngine;
using Xunit;
using ZalroTia.App;
using ZalroTia.HereBeDragons;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Menu;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Zenject;

public class ContainerTests
{
	// The tables read at start in the order InitExecutionOrder declares, with the factory reading each: the locale
	// (HBDLocaleManager's own factory, -100) first, CommandPointsAbilityFactory (unlisted, 0) last.
	internal static readonly (string Table, Type Factory)[] DeclaredOrder =
	{
		("LocaleRaw", null),
		("CharacterPresetRaw", typeof(CharacterPresetFactory)),
		("CaptainRaw", typeof(CaptainDataFactory)),
		("EnvironmentEffectRaw", typeof(EnvironmentEffectDataFactory)),
		("ActionRaw", typeof(CombatActionDataFactory)),
		("EntityRaw", typeof(CombatEntityDataFactory)),
		("KindRaw", typeof(KindDataFactory)),
		("ScenarioFlowRaw", typeof(ScenarioFlowFactory)),
		("ScenarioRaw", typeof(ScenarioFactory)),
		("MonsterGuideRaw", typeof(MonsterGuideDataFactory)),
		("CampaignRaw", typeof(CampaignFactory)),
		("CommandPointsAbilityRaw", typeof(CommandPointsAbilityFactory))
	};

	public static IEnumerable<object[]> Tables
	{
		get { return DeclaredOrder.Select(t => new object[] { t.Table }); }
	}

	// Each [Inject] field holds the one instance the container gives for its type, so a factory reads the data
	// that the bound (and initialized) instance imported.
	[Fact]
	public void ProjectContext_GivesEveryDataFactoryItsInjectedFields()
	{
		ProjectContext context = ApplicationStart.Start();
		IEnumerable<Type> dataTypes = DeclaredOrder.Where(t => t.Factory != null).Select(t => t.Factory)
			.Concat(new[] { typeof(CombatBoardFactory), typeof(CampaignManager) });
		foreach (Type type in dataTypes)
		{
			object data = context.Container.Resolve(type);
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => f.IsDefined(typeof(InjectAttribute), false)))
				{
					Assert.True(field.GetValue(data) != null, type.Name + "." + field.Name + " is not injected");
					Assert.Same(context.Container.Resolve(field.FieldType), field.GetValue(data));
				}
			}
		}
	}

	// Without one table the start stops at its factory: the factories declared before it have imported their
	// tables, those declared after it have not begun.
	[Theory]
	[MemberData(nameof(Tables))]
	public void ProjectContext_InitializesInDeclaredOrder(string missingTable)
	{
		using (var tables = new TestTables())
		{
			tables.Delete(missingTable);
			ProjectContext context = ApplicationStart.Install();

			Assert.IsType<System.IO.FileNotFoundException>(Record.Exception(() => context.Initialize()));

			int stop = Array.FindIndex(DeclaredOrder, t => t.Table == missingTable);
			for (int i = 1; i < DeclaredOrder.Length; i++)
			{
				bool imported = ApplicationStart.ImportedIds(context.Container.Resolve(DeclaredOrder[i].Factory)).Count > 0;
				Assert.True(imported == i < stop, DeclaredOrder[i].Table + (imported ? " imported" : " not imported") + " without " + missingTable);
			}
		}
	}

	// ApplicationDataSaver (-101) loads the saved params before HBDLocaleManager (-100) takes their language, so
	// the language chosen in the options is the game's at the next start.
	[Fact]
	public void ProjectContext_StartsInTheSavedLanguage()
	{
		ProjectContext context = ApplicationStart.Start();
		context.Resolve<ApplicationParamsData>().Language = LanguageCode.pl_PL;
		context.Resolve<ApplicationDataSaver>().SaveData();

		context = ApplicationStart.Start(freshSaves: false);

		string polish = (string)TestTables.ShippedRows("LocaleRaw").Single(r => (string)r["ID"] == "STR_NewGame")["pl_PL"];
		Assert.Equal(polish, context.Resolve<HBDLocaleManager>().GetString("STR_NewGame"));
	}

	// The combat views make their pieces with a GameObjectFactory bound in the scene with its prefab (e.g.
	// UI_DiceSlotsManager its dice slots, CombatInstaller binding UI_DiceSlotFactory): Create(parent) gives a copy
	// under the parent, injected from the scene's container and the project's.
	[Fact]
	public void GameObjectFactory_CreatesAnInjectedCopyUnderTheParent()
	{
		ProjectContext context = ApplicationStart.Start();
		var sceneContainer = new DiContainer(context.Container);
		UI_DiceSlot prefab = EngineLoop.NewPrefab("DiceSlot").AddComponent<UI_DiceSlot>();
		sceneContainer.Bind<UI_DiceSlotFactory>().AsSingle().WithArguments(prefab);
		Transform parent = new GameObject("Slots").transform;

		GameObject slot = ((UI_DiceSlotFactory)sceneContainer.Resolve(typeof(UI_DiceSlotFactory))).Create(parent);

		Assert.NotSame(prefab.gameObject, slot);
		Assert.Same(parent, slot.transform.parent);
		object resourceManager = typeof(UI_DiceSlot).GetField("_hbdResourceManager", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(slot.GetComponent<UI_DiceSlot>());
		Assert.Same(context.Resolve<HBDResourceManager>(), resourceManager);
	}
}
