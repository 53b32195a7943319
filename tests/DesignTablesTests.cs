// Tests of the design tables as the game reads them: the shipped tables through ApplicationInstaller's factories,
// and RawDataFactory's rules (row order, built once or per call, empty cells, malformed cells).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Data.Character;
using Evsalor.Locale;
using UnityEngine;
using Xunit;
using ZalroTia.App;
using ZalroTia.HereBeDragons;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Data.Menu;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.Import;
using Zenject;
using Object = UnityEngine.Object;

public class DesignTablesTests
{
	// Every table ApplicationInstaller's factories read, with its factory.
	private static readonly (string Table, Type Factory)[] Factories = ContainerTests.DeclaredOrder.Where(t => t.Factory != null).ToArray();

	// Each factory holds its table's rows in row order, and so do the lists built from them: the campaigns, the
	// monster guide and the credits (built by MenuManager as MenuInstaller joins it).
	[Fact]
	public void ShippedTables_ImportInRowOrder()
	{
		ProjectContext context = ApplicationStart.Start();
		foreach ((string table, Type factory) in Factories)
		{
			Assert.Equal(TestTables.ShippedIds(table), ApplicationStart.ImportedIds(context.Container.Resolve(factory)));
		}

		CampaignManager campaignManager = context.Resolve<CampaignManager>();
		Assert.Equal(TestTables.ShippedIds("CampaignRaw"), campaignManager.AllCampaigns.Select(c => c.Id));
		Assert.Equal(TestTables.ShippedIds("MonsterGuideRaw"), campaignManager.MonsterGuideData.Select(g => g.Id));

		var creditsDataFactory = new CreditsDataFactory();
		creditsDataFactory.Initialize();
		var menuManager = new MenuManager(creditsDataFactory);
		menuManager.Initialize();
		Assert.Equal(TestTables.ShippedRows("CreditsRaw").Select(r => (string)r["Name"]), menuManager.Credits.Select(c => c.Name));
	}

	// A new game begins the start campaign (GameController.InitializeData): its first scenario, with the captain and
	// flows that the scenario's row names.
	[Fact]
	public void CampaignManager_BeginsTheStartCampaignFromTheTables()
	{
		CampaignManager campaignManager = ApplicationStart.Start().Resolve<CampaignManager>();

		campaignManager.CampaignBegin(CampaignIDs.ID_StandardGameStartCampaignId);

		JsonNode campaignRow = TestTables.ShippedRows("CampaignRaw").Single(r => (string)r["ID"] == CampaignIDs.ID_StandardGameStartCampaignId);
		JsonNode scenarioRow = TestTables.ShippedRows("ScenarioRaw").Single(r => (string)r["ID"] == (string)campaignRow["ScenarioDatas"][0]);
		ScenarioData scenario = campaignManager.GetCurrentScenarioData();
		Assert.Equal((string)scenarioRow["ID"], scenario.Id);
		Assert.Equal(scenario.Id, campaignManager.ScenarioProgressId);
		Assert.NotNull(scenario.CaptainData);
		Assert.Equal(scenarioRow["PrologFlow"].AsArray().Select(f => (string)f), scenario.PrologFlow.Select(f => f.Id));
	}

	// Built once: every caller shares the row's object. Built per call: a new object each time (combat entities that
	// a combat changes), and the locale answers in the language set last.
	[Fact]
	public void Factories_BuildOnceOrOnEachCall()
	{
		ProjectContext context = ApplicationStart.Start();
		CampaignFactory campaignFactory = context.Resolve<CampaignFactory>();
		CampaignData campaign = context.Resolve<CampaignManager>().AllCampaigns[0];
		Assert.Same(campaign, campaignFactory.GetConcreteData(campaign.Id));

		CombatEntityDataFactory entityFactory = context.Resolve<CombatEntityDataFactory>();
		string entityId = entityFactory.AllConcreteIdList()[0];
		Assert.NotSame(entityFactory.GetConcreteData(entityId), entityFactory.GetConcreteData(entityId));

		// As LanguageSetter switches the language.
		JsonNode row = TestTables.ShippedRows("LocaleRaw").Single(r => (string)r["ID"] == "STR_NewGame");
		HBDLocaleManager localeManager = context.Resolve<HBDLocaleManager>();
		ApplicationParamsData applicationParamsData = context.Resolve<ApplicationParamsData>();
		applicationParamsData.Language = LanguageCode.en_US;
		localeManager.SetLanguage();
		Assert.Equal((string)row["en_US"], localeManager.GetString("STR_NewGame"));
		applicationParamsData.Language = LanguageCode.pl_PL;
		localeManager.SetLanguage();
		Assert.Equal((string)row["pl_PL"], localeManager.GetString("STR_NewGame"));
	}

	// A text cell or list cell left out of a row, or null, reads as "" or an empty list (a preset without phrases
	// imports).
	[Fact]
	public void EmptyCells_ReadAsEmptyTextAndEmptyLists()
	{
		using (var tables = new TestTables())
		{
			tables.Edit("CharacterPresetRaw", rows =>
			{
				rows[0].AsObject().Remove("Name");
				rows[0].AsObject().Remove("Phrases");
				rows[1]["Name"] = null;
				rows[1]["Phrases"] = null;
			});
			var factory = new CharacterPresetFactory();

			factory.Initialize();

			Assert.Equal(TestTables.ShippedIds("CharacterPresetRaw"), factory.AllConcreteIdList());
			foreach (string id in factory.AllConcreteIdList())
			{
				Assert.Equal("", factory.GetRawData(id).Name);
				Assert.Empty(factory.GetRawData(id).Phrases);
			}
		}
	}

	// A malformed cell fails the start with the error the parser gives for that cell.
	[Fact]
	public void MalformedCell_FailsTheImportWithTheParsersError()
	{
		const string badCell = "ID_Shark,14,x";
		using (var tables = new TestTables())
		{
			tables.Edit("ScenarioRaw", rows => rows.First(r => r["Board"].AsArray().Count > 0)["Board"][0] = badCell);
			Exception parserError = Record.Exception(() => new ImportParser().ParseEntityBoardPosition(badCell));
			ProjectContext context = ApplicationStart.Install();

			Exception error = Record.Exception(() => context.Initialize());

			Assert.NotNull(parserError);
			Assert.IsType(parserError.GetType(), error);
			Assert.Equal(parserError.Message, error.Message);
			Assert.Empty(context.Resolve<CampaignManager>().AllCampaigns);
		}
	}
}

// Starts the project context as the host does: a ProjectContext with the ApplicationInstaller built blank, installed
// while inactive, activated, then initialized. Its HBDResourceManager is a blank object; the installer's other
// inspector objects stay unset (nothing here reads them). Saves go to a fresh folder.
internal static class ApplicationStart
{
	private static readonly string SavesFolder = Path.Combine(Path.GetTempPath(), "hbd-saves-" + Environment.ProcessId);

	public static ProjectContext Install(bool freshSaves = true)
	{
		EngineLoop.Reset();
		if (freshSaves)
		{
			if (Directory.Exists(SavesFolder))
			{
				Directory.Delete(SavesFolder, true);
			}
			Environment.SetEnvironmentVariable("HBD_DATA_PATH", SavesFolder);
		}
		var projectObject = new GameObject("ProjectContext");
		projectObject.SetActive(false);
		var context = projectObject.AddComponent<ProjectContext>();
		var installer = projectObject.AddComponent<ApplicationInstaller>();
		var resourceManagerObject = new GameObject("HBDResourceManager");
		resourceManagerObject.transform.SetParent(projectObject.transform);
		installer.HBDResourceManager = resourceManagerObject.AddComponent<HBDResourceManager>();
		context.Installers.Add(installer);
		context.Install(new Object[] { projectObject });
		projectObject.SetActive(true);
		return context;
	}

	public static ProjectContext Start(bool freshSaves = true)
	{
		ProjectContext context = Install(freshSaves);
		context.Initialize();
		return context;
	}

	public static T Resolve<T>(this Context context)
	{
		return (T)context.Container.Resolve(typeof(T));
	}

	// A RawDataFactory's AllConcreteIdList.
	public static List<string> ImportedIds(object factory)
	{
		return ((IEnumerable)factory.GetType().GetMethod("AllConcreteIdList").Invoke(factory, null)).Cast<string>().ToList();
	}
}

// The shipped tables (Resources/ beside the tests) and, while an instance lives, a copy of them that Resources.Load
// reads instead (it reads AppContext.BaseDirectory/Resources), for a test to change.
internal sealed class TestTables : IDisposable
{
	private const string BaseDirectoryKey = "APP_CONTEXT_BASE_DIRECTORY";

	private readonly object _previousBaseDirectory = AppContext.GetData(BaseDirectoryKey);
	private readonly string _folder = Directory.CreateTempSubdirectory("hbd-tables-").FullName;

	public TestTables()
	{
		Directory.CreateDirectory(Path.Combine(_folder, "Resources"));
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources")))
		{
			File.Copy(file, Path.Combine(_folder, "Resources", Path.GetFileName(file)));
		}
		AppContext.SetData(BaseDirectoryKey, _folder + Path.DirectorySeparatorChar);
	}

	public static JsonArray ShippedRows(string rowName)
	{
		return JsonNode.Parse(File.ReadAllText(TablePath(AppContext.BaseDirectory, rowName)))[rowName].AsArray();
	}

	public static List<string> ShippedIds(string rowName)
	{
		return ShippedRows(rowName).Select(r => (string)r["ID"]).ToList();
	}

	public void Delete(string rowName)
	{
		File.Delete(TablePath(_folder, rowName));
	}

	public void Edit(string rowName, Action<JsonArray> edit)
	{
		string path = TablePath(_folder, rowName);
		JsonNode table = JsonNode.Parse(File.ReadAllText(path));
		edit(table[rowName].AsArray());
		File.WriteAllText(path, table.ToJsonString());
	}

	public void Dispose()
	{
		AppContext.SetData(BaseDirectoryKey, _previousBaseDirectory);
		Directory.Delete(_folder, true);
	}

	private static string TablePath(string baseDirectory, string rowName)
	{
		return Path.Combine(baseDirectory, "Resources", rowName + "Database.json");
	}
}
