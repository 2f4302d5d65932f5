/*
 * Tests for shared utilities: SmartTableLoader turning tab-separated sheets into typed objects,
 * BitMask over an enum, and LogUtils.Assert writing to standard error. Each loader test writes
 * sheet text to a unique temp file, opens it with Database.GetDatabase, deletes the file, and then
 * maps one named table to a list, a dictionary or a collection. The small classes at the top are
 * the row types the loader fills, matching column headers to property names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests
{
	public enum CommonTestElement { Fire, Water, Earth }

	public class CommonTestItem
	{
		public string Name { get; set; }
		public int Damage { get; set; }
	}

	/// <summary>
	/// Weapon is filled from a reference cell that points at a row of the Items table, not from
	/// plain text.
	/// </summary>
	public class CommonTestHero
	{
		public string Name { get; set; }
		public CommonTestElement Element { get; set; }
		public CommonTestItem Weapon { get; set; }
	}

	/// <summary>
	/// List properties filled from one cell each: a comma-separated cell gives several entries, a
	/// single value gives one.
	/// </summary>
	public class CommonTestParty
	{
		public List<string> Names { get; set; }
		public List<CommonTestElement> Elements { get; set; }
		public List<int> Levels { get; set; }
	}

	/// <summary>
	/// Row type for the dictionary tests; Id is both its key column and what GetId returns.
	/// </summary>
	public class CommonTestRune : IHasId<string>
	{
		public string Id { get; set; }
		public string GetId() => Id;
	}

	/// <summary>
	/// Subtype that a row asks for through its __type__ cell.
	/// </summary>
	public class CommonTestFireRune : CommonTestRune { }

	public class CommonTests
	{
		[Fact]
		public void SmartTableLoaderLoadsRowsResolvingReferencesAndEnums()
		{
			string file = Path.Combine(Path.GetTempPath(), "common-tests-" + Guid.NewGuid().ToString("N") + ".xlsx");
			// Each [Name] line opens a table whose next line holds the headers, and __id__ names
			// the rows. #Items&Name=Axe picks the Items row whose Name is Axe, and #Items&i1 picks
			// the row with id i1, so h1 gets the Axe with Damage 9 and h2 gets the Sword.
			File.WriteAllText(file, "[Items]\n__id__\tName\tDamage\ni1\tSword\t5\ni2\tAxe\t9\ni3\tRaft\t\n"
				+ "[Heroes]\n__id__\tName\tElement\tWeapon\nh1\tAda\tWater\t#Items&Name=Axe\nh2\tBo\tEarth\t#Items&i1\nh3\tCy\tFire\t\n");

			Database db = Database.GetDatabase(file);
			// The tables are read after the file is gone, so GetDatabase has read the whole sheet
			// by this point.
			File.Delete(file);
			List<CommonTestHero> heroes = SmartTableLoader.LoadTableAsList<CommonTestHero>(db.Tables["Heroes"]);
			List<CommonTestItem> items = SmartTableLoader.LoadTableAsList<CommonTestItem>(db.Tables["Items"]);

			Assert.Equal(3, heroes.Count);
			Assert.Equal("Ada", heroes[0].Name);
			Assert.Equal(CommonTestElement.Water, heroes[0].Element);
			Assert.Equal("Axe", heroes[0].Weapon.Name);
			Assert.Equal(9, heroes[0].Weapon.Damage);
			Assert.Equal("Sword", heroes[1].Weapon.Name);
			// Empty cells keep the property's default.
			Assert.Null(heroes[2].Weapon);
			// Row i3 leaves Damage empty, so the int keeps 0.
			Assert.Equal("Raft", items[2].Name);
			Assert.Equal(0, items[2].Damage);
		}

		static Database Load(string text)
		{
			// A fresh Guid per call keeps each test's temp file apart.
			string file = Path.Combine(Path.GetTempPath(), "common-tests-" + Guid.NewGuid().ToString("N") + ".xlsx");
			File.WriteAllText(file, text);
			Database db = Database.GetDatabase(file);
			File.Delete(file);
			return db;
		}

		[Fact]
		public void SmartTableLoaderLoadsListCellsAndTypedDictionaryRows()
		{
			// Parties has no __id__ column. Rune r1 leaves __type__ empty, and r2 names its
			// subtype by the short class name.
			Database db = Load("[Parties]\nNames\tElements\tLevels\nAda,Bo\tWater\t5\n[Runes]\nId\t__type__\nr1\t\nr2\tCommonTestFireRune\n");
			CommonTestParty party = SmartTableLoader.LoadTableAsList<CommonTestParty>(db.Tables["Parties"])[0];
			Dictionary<string, CommonTestRune> runes = SmartTableLoader.LoadTableAsDict<string, CommonTestRune>(db.Tables["Runes"], "Id");

			Assert.Equal(new[] { "Ada", "Bo" }, party.Names);
			Assert.Equal(new[] { CommonTestElement.Water }, party.Elements);
			Assert.Equal(new[] { 5 }, party.Levels);
			Assert.IsType<CommonTestRune>(runes["r1"]);
			Assert.IsType<CommonTestFireRune>(runes["r2"]);
		}

		[Fact]
		public void LoadTableFillsADictCollectionWhenARowLeavesTheTypeEmpty()
		{
			// Here the subtype is written with its namespace and assembly name. The table is
			// loaded through LoadTable into a dictionary collection, whose enumeration yields the
			// runes in row order.
			Database db = Load("[Runes]\nId\t__type__\nr1\t\nr2\tTests.CommonTestFireRune, Tests\n");
			var loaded = new List<CommonTestRune>();
			foreach (CommonTestRune rune in db.Tables["Runes"].LoadTable<GenericDictCollection<string, CommonTestRune>>(db))
				loaded.Add(rune);

			Assert.Equal(2, loaded.Count);
			Assert.IsType<CommonTestRune>(loaded[0]);
			Assert.IsType<CommonTestFireRune>(loaded[1]);
		}

		[Fact]
		public void BitMaskSetsClearsAndTestsBits()
		{
			var mask = new BitMask<CommonTestElement>();
			// Set with only the element marks it, just as Set with true does for Earth.
			mask.Set(CommonTestElement.Water);
			mask.Set(CommonTestElement.Earth, true);

			Assert.True(mask.IsSet(CommonTestElement.Water));
			Assert.False(mask.IsSet(CommonTestElement.Fire));
			Assert.Equal(2, mask.Count());

			// Clearing Water leaves Earth set, because each element has its own bit.
			mask.Set(CommonTestElement.Water, false);
			Assert.False(mask.IsSet(CommonTestElement.Water));
			Assert.True(mask.IsSet(CommonTestElement.Earth));
		}

		[Fact]
		public void LogUtilsAssertReportsOnlyAFailure()
		{
			var output = new StringWriter();
			// Standard error is swapped for a writer and put back in finally, so a throwing call
			// cannot leave it redirected for later tests.
			TextWriter saved = Console.Error;
			Console.SetError(output);
			try
			{
				LogUtils.Assert(1 + 1 == 2, "holds");
				LogUtils.Assert(1 + 1 == 3, "arithmetic broke");
			}
			finally
			{
				Console.SetError(saved);
			}

			Assert.Contains("arithmetic broke", output.ToString());
			// The passing assert wrote nothing carrying its message.
			Assert.DoesNotContain("holds", output.ToString());
		}
	}
}
