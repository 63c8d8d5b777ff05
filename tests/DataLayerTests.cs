// The data layer: inventories saved and loaded in a new run, secure data, customer names,
// and the rules they rest on (Money, TimeSystem, DataController keys, Catalog lookups).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.SecurityTools;
using DRAVEDEX.Utility;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test that needs saved state builds the game in a folder of its own, so nothing on disk
/// carries over between tests. Calling Run a second time on the same folder stands in for a
/// relaunch that reads back what the previous run wrote.
/// </summary>
public class DataLayerTests
{
    /// <summary>
    /// Makes an empty folder under the system temp path, named with a GUID in "N" format (32 hex
    /// digits, no dashes), so no two tests share save files.
    /// </summary>
    static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "datalayer-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Builds the scene against DIR and lets two frames pass before the test reads any state, so
    /// start-up work has run and loading has finished.
    /// </summary>
    static void Run(string dir)
    {
        Scene.Build(dir);
        Scene.Frames(2);
    }

    /// <summary>
    /// A bare item carrying only a hash and a quantity, passed to Has and Remove as the amount
    /// asked for rather than as a stack in the inventory.
    /// </summary>
    static InventoryItem Stack(string hash, int quantity) => new InventoryItem { itemHash = hash, quantity = quantity };

    // Job 1: add, stack, split, remove, has/count, merge, swap, sort; saved and loaded in a new run,
    // with a legacy PlayerPrefs entry migrated on that load.
    [Fact]
    public void InventoriesChangeSaveAndComeBackInANewRun()
    {
        // A brand-new folder, so the snack inventory must start with no stacks at all.
        string dir = NewFolder();
        Run(dir);
        InventorySystem snacks = Inventory.Snacks;
        Assert.Empty(snacks.inventory);
        // The cola stack limit of 12 drives every split below: 20 becomes 8 + 12, and 3 more fill
        // the 8 up to 11.
        SnackItem cola = Catalog.Get<SnackItem>(CatalogKey.soda_cola);
        Assert.Equal(12, cola.inventoryStackLimit);

        Assert.True(snacks.Add(cola, 20));                      // split over the stack limit: 8 + 12
        Assert.Equal(new[] { 8, 12 }, snacks.inventory.Select(i => i.quantity));
        snacks.Add(cola, 3);                                    // tops up the open stack
        Assert.Equal(new[] { 11, 12 }, snacks.inventory.Select(i => i.quantity));
        // Water never shares a stack with cola, so it opens a third stack.
        snacks.Add(Catalog.Get<SnackItem>("water"), 5);
        Assert.Equal(3, snacks.inventory.Count);

        Assert.True(snacks.Remove(Stack("soda_cola", 15)));     // 11 gone, the 4 short taken from the next stack
        // 11 + 12 + 0 is 23 colas; taking 15 leaves 8, all in what was the second stack.
        Assert.Equal(8, snacks.Count("soda_cola"));
        Assert.True(snacks.Remove(snacks.inventory.First(i => i.itemHash == "soda_cola"), true, 2));
        // Taking 2 from the one remaining cola stack leaves 6; Has passes at exactly 6 and fails
        // at 7, one above the count.
        Assert.True(snacks.Has(Stack("soda_cola", 6)));
        Assert.False(snacks.Has(Stack("soda_cola", 7)));

        // The slots are read now because the merges below move items, and the final checks are
        // made against these recorded values.
        int colaSlot = snacks.inventory.First(i => i.itemHash == "soda_cola").slot;
        int waterSlot = snacks.inventory.First(i => i.itemHash == "water").slot;
        Assert.True(snacks.Merge(waterSlot, 1));                // into the free slot 1
        Assert.True(snacks.Merge(1, colaSlot));                 // different items swap
        // After the swap the list still runs cola then water, with cola now in slot 1 and water in
        // cola's former slot.
        Assert.Equal(new[] { ("soda_cola", 1), ("water", colaSlot) }, snacks.inventory.Select(i => (i.itemHash, i.slot)));
        Assert.False(snacks.Merge(1, 1));                       // dropped on its own slot: nothing changes
        // Neither merge nor swap changes quantities, so the cola count is still 6.
        Assert.Equal(6, snacks.Count("soda_cola"));
        snacks.maxNumberOfSlots = 4;                            // 25 needs 3 slots, 2 are free
        Assert.False(snacks.Add(cola, 25));
        // The refused add leaves nothing behind: there are still exactly two stacks, with no
        // partial stacks.
        Assert.Equal(2, snacks.inventory.Count);
        snacks.maxNumberOfSlots = 0;

        Scene.Quit();                                           // the save held back is written on quit
        // Reads the main inventory save back from disk and decodes it the same way it was written:
        // StringToObject first, then XOR with the "(Inventory)" key, which gives the saved JSON.
        string file = File.ReadAllText(Path.Combine(dir, InventoryData.MainSaveFileName)).Trim();
        string json = SecurityManager.XOR_EncryptDecrypt((string)new InventoryData().StringToObject(file), "(Inventory)");
        Assert.Contains("\"soda_cola\"", json);

        // The flour count after loading is kept as a baseline, so the migration check only has to
        // look at the 8 added.
        int flour = Inventory.Pantry.Count("flour");
        // The same index 1 is written under both prefixes: the legacy dataPrefixTag and the
        // inventory's own ID.
        string legacy = Inventory.Pantry.dataPrefixTag + "1", prefixed = Inventory.Pantry.InventoryID + "1";
        foreach ((string key, int quantity) in new[] { (legacy, 5), (prefixed, 3) })   // both schemes, same index
        {
            // Each legacy entry is made of three keys, the prefix and index followed by ItemHash,
            // Quantity and Seed.
            PlayerPrefs.SetString(key + "ItemHash", "flour");
            PlayerPrefs.SetInt(key + "Quantity", quantity);
            PlayerPrefs.SetInt(key + "Seed", 7);
        }

        Run(dir);
        // The relaunch brings both snack stacks back with the same slots and quantities they were
        // saved with.
        Assert.Equal(new[] { ("soda_cola", 1, 6), ("water", colaSlot, 5) },
            Inventory.Snacks.inventory.Select(i => (i.itemHash, i.slot, i.quantity)));
        // Both PlayerPrefs entries count toward the pantry: 5 + 3 = 8 more flour.
        Assert.Equal(flour + 8, Inventory.Pantry.Count("flour"));
        // After migration the legacy keys are removed from PlayerPrefs.
        Assert.False(PlayerPrefs.HasKey(legacy + "ItemHash"));
        Scene.Quit();
        Run(dir);                                               // the migrated stacks were saved
        // Still 8 more, not 16, so the entries are not added a second time when this run loads.
        Assert.Equal(flour + 8, Inventory.Pantry.Count("flour"));

        Scene.Quit();                                           // a list saved as null starts empty
        // Writes a save whose JSON maps the pantry's ID to null, encoded in the reverse order of
        // the read above: XOR first, then ObjectToString.
        File.WriteAllText(Path.Combine(dir, InventoryData.MainSaveFileName), new InventoryData().ObjectToString(
            SecurityManager.XOR_EncryptDecrypt("{\"" + Inventory.Pantry.InventoryID + "\":null}", "(Inventory)")));
        Run(dir);
        Assert.True(Inventory.Pantry.Add(Catalog.Get<IngredientItem>("flour"), 1));
        // The pantry loaded from null accepts items and holds exactly the one flour added.
        Assert.Equal(1, Inventory.Pantry.Count("flour"));
    }

    // Job 2: secure data round-trips, with and without the device id, into a new run.
    [Fact]
    public void SecureDataRoundTripsAndMissingKeysGiveTheDefault()
    {
        string dir = NewFolder();
        Run(dir);
        SecureData.SetInt("gems", 42);
        // The trailing true ties this key to the device id, so reading it back needs the same
        // flag, as the next checks show.
        SecureData.SetString("code", "BAKE-123", true);
        Assert.False(PlayerPrefs.HasKey("gems"));               // stored under the encrypted key
        Assert.True(SecureData.HasKey("gems"));
        Assert.Equal("", SecureData.GetString("code"));         // another key without the device id

        // Both values are read in a new run, so they were written through to storage and not just
        // kept in memory.
        Run(dir);
        Assert.Equal(42, SecureData.GetInt("gems"));
        Assert.Equal("BAKE-123", SecureData.GetString("code", "", true));
        SecureData.RemoveKey("gems");
        Assert.False(SecureData.HasKey("gems"));
        // Once a key is removed, GetInt returns the default passed in, here 7.
        Assert.Equal(7, SecureData.GetInt("gems", 7));
        // A key that was never written returns the caller's default under the device-id scheme
        // too.
        Assert.Equal("none", SecureData.GetString("missing", "none", true));
    }

    // Job 3: names come from the pools, spaced only between the parts present.
    [Theory]
    [InlineData("Dr", true, true, true)]
    [InlineData("", false, true, true)]
    [InlineData("Dr", true, false, true)]
    [InlineData("Dr", false, true, false)]
    [InlineData("", true, false, true)]
    [InlineData("Dr", true, false, false)]
    public void CustomerNamesComeFromThePools(string prefix, bool isMale, bool first, bool last)
    {
        string name = NameGenerator.CreateName(prefix, isMale, first, last);
        // Builds, in the order the words must appear, the pool each word must come from; a
        // non-empty prefix is a pool of one.
        var expected = new List<string[]>();
        if (prefix != "") expected.Add(new[] { prefix });
        if (first) expected.Add(isMale ? NameGenerator.firstNamesMale : NameGenerator.firstNamesFemale);
        if (last) expected.Add(NameGenerator.lastNames);
        // Splitting on single spaces means any doubled, leading or trailing space would add an
        // empty word and fail the count. For example ("", true, false, true) must give exactly one
        // word, taken from lastNames.
        string[] words = name.Split(' ');
        Assert.Equal(expected.Count, words.Length);
        for (int i = 0; i < words.Length; i++) Assert.Contains(words[i], expected[i]);

        string fun = NameGenerator.CreateFunName(3, prefix);
        // With a prefix, the prefix and the space after it are cut off first: "Dr X Y" becomes "X
        // Y" before it is split.
        string[] funWords = (prefix == "" ? fun : fun.Substring(prefix.Length + 1)).Split(' ');
        Assert.StartsWith(prefix, fun);
        Assert.InRange(funWords.Length, 1, 3);
        Assert.All(funWords, w => Assert.Contains(w, NameGenerator.funNames));
        // This also passes for an empty string, because splitting "" on a space gives one empty
        // element.
        Assert.Single(NameGenerator.CreateFunName(0).Split(' '));
    }

    // ---- the rules the jobs rest on ----

    [Theory]
    [InlineData(1234, 50, false, 100, "$1,234")]
    [InlineData(1234, 50, true, 100, "$1,234.50")]
    [InlineData(12, 5, true, 75, "$12<size=75%>.05</size>")]
    [InlineData(1, 250, true, 100, "$3.50")]
    [InlineData(-2, -50, true, 100, "-$2.50")]
    public void MoneyStrings(int dollars, int cents, bool showCents, int size, string expected)
    {
        // The (1, 250) row shows the cents carrying over: 250 cents become 2 dollars and 50 cents,
        // printed as "$3.50".
        Money money = new Money(dollars, cents);
        Assert.Equal(expected, money.getMoneyString(showCents, size));
        // The cents are kept in 0..99 even for negative amounts, so -$2.50 must be held as -3
        // dollars plus 50 cents, just as -0.75 is held as (-1, 25) in the next test.
        Assert.InRange(money.cents, 0, 99);
        // Calling getMoneyString with no arguments gives the same text as showCents true at size
        // 100.
        Assert.Equal(money.getMoneyString(true, 100), money.getMoneyString());
        // The MAINMENU context renders the same as size 75, which wraps the cents in a <size=75%>
        // tag.
        Assert.Equal(money.getMoneyString(showCents, 75), money.getMoneyString(showCents, Money.Context.MAINMENU));
    }

    [Fact]
    public void MoneyArithmeticRaisesEveryChange()
    {
        Money money = new Money(10, 0);
        var changes = new List<(int, int)>();
        // The handler records the (dollars, cents) arguments of each change event in the order
        // they are raised.
        money.OnMoneyChange += (d, c) => changes.Add((d, c));

        money.increaseByPercent(0.4f);                          // 14.00
        // 0.05 × 17 × 4 = 3.40, added as a float.
        money.addMoney(0.05f * 17 * 4);                         // 17.40
        money.takeMoney(new Money(18, 15));                     // -0.75
        Assert.Equal((-1, 25), (money.dollars, money.cents));
        Assert.False(money.canAfford(new Money(0, 1)));
        money.addMoney(new Money(2, 0));
        money.takeMoney(0, 25);
        // -0.75 + 2.00 - 0.25 = 1.00.
        Assert.Equal(1f, money.getMoneyValue());
        // 1.05 × 3 = 3.15, built from a float amount and multiplied into a new Money.
        Assert.Equal(3.15f, new Money(1.05f).getMultipliedValue(3).getMoneyValue());
        money.Clear();
        Assert.Equal(0f, money.getMoneyValue());
        // Each call raises one event with its own signed change: taking 18.15 gives (-18, -15),
        // and Clear reports the 1.00 it removed as (-1, 0).
        Assert.Equal(new[] { (4, 0), (3, 40), (-18, -15), (2, 0), (0, -25), (-1, 0) }, changes);
    }

    /// <summary>
    /// 3723 s is 1 h 2 min 3 s. OneLetter drops zero units (3605 gives "1h 5s") and, when parts is
    /// above 0, keeps only that many units; with Minimal, 245 s still shows minutes and seconds
    /// when parts is 1.
    /// </summary>
    [Theory]
    [InlineData(245, 1, TimeSystem.TimeStringType.Minimal, "4:05")]
    [InlineData(3723, 0, TimeSystem.TimeStringType.Minimal, "1:02:03")]
    [InlineData(3723, 2, TimeSystem.TimeStringType.OneLetter, "1h 2m")]
    [InlineData(3723, 0, TimeSystem.TimeStringType.OneLetter, "1h 2m 3s")]
    [InlineData(3605, 0, TimeSystem.TimeStringType.OneLetter, "1h 5s")]
    [InlineData(0, 2, TimeSystem.TimeStringType.OneLetter, "")]
    public void TimeStrings(int seconds, int parts, TimeSystem.TimeStringType type, string expected)
    {
        Assert.Equal(expected, TimeSystem.secondsToTimeString(seconds, parts, type));
    }

    [Fact]
    public void DataControllerKeysTakeThePrefixUnlessFlaggedAndSurviveALoad()
    {
        Run(NewFolder());
        // The prefix must not be empty, otherwise prefixed and unprefixed keys would be the same
        // key and these checks would prove nothing.
        Assert.NotEqual("", DataController.DataPrefix);
        DataController.SetInt("Coins", 5);
        // Without the flag, SetInt stores under DataPrefix + "Coins"; with the flag true, GetInt
        // takes the key exactly as given.
        Assert.Equal(5, DataController.GetInt(DataController.DataPrefix + "Coins", 0, true));
        DataController.SetString(DataController.DataPrefix + "Name", "Ann", true);
        Assert.Equal("Ann", DataController.GetString("Name"));
        DataController.SetBool("Seen", true, true);
        Assert.True(DataController.GetBool("Seen", true));
        // SetBool with the flag wrote the bare "Seen", so the unflagged read looks under the
        // prefixed key and gets the default false.
        Assert.False(DataController.GetBool("Seen"));           // never written under the prefixed key
        Assert.True(DataController.HasKey("Coins"));
        DataController.Save();
        // Written after Save, so the Load below must discard it.
        DataController.SetInt("Unsaved", 1);

        int calls = 0;
        // The variable is declared first so the lambda can refer to itself and unsubscribe on its
        // first call; this is why the second Load adds no call.
        DataController.OnLoadedEvent onLoaded = null;
        onLoaded = () => { calls++; DataController.OnLoaded -= onLoaded; };
        DataController.OnLoaded += onLoaded;
        DataController.Load();
        DataController.Load();
        Assert.Equal(1, calls);
        Assert.True(DataController.IsLoaded);
        Assert.Equal(5, DataController.GetInt("Coins"));
        Assert.True(DataController.GetBool("Seen", true));
        // Load goes back to the last saved state, so "Unsaved" is gone while the saved keys
        // remain.
        Assert.False(DataController.HasKey("Unsaved"));
        DataController.RemoveInt("Coins");
        Assert.Equal(-1, DataController.GetInt("Coins", -1));
    }

    [Fact]
    public void CatalogLooksUpByHashKeyAndExactType()
    {
        IngredientItem lemon = Catalog.Get<IngredientItem>(CatalogKey.lemon_juice);
        // The lemon-juice entry is returned both as IngredientItem and through its base type Item,
        // and it is the same instance.
        Assert.Same(lemon, Catalog.Get<Item>("lemon_juice"));
        // Get gives null when the stored entry is not of the type asked for, and for a hash that
        // is not in the catalog.
        Assert.Null(Catalog.Get<SnackItem>("lemon_juice"));
        Assert.Null(Catalog.Get<Upgrade>("no_such_hash"));
        Assert.IsType<BakedItem_Christmas>(Catalog.Get<BakedItem>(CatalogKey.christmas_cookie_gingerbreadman));
        // The platinum membership lists exactly one prerequisite, the gold membership instance
        // itself.
        Assert.Same(Catalog.Get<Upgrade>(CatalogKey.upgrade_goldmembership),
            Catalog.Get<Upgrade>(CatalogKey.upgrade_platinummembership).prerequisiteUpgrades.Single());

        List<BakedItem> baked = Catalog.GetAll<BakedItem>();
        // GetAll<BakedItem> returns only items whose runtime type is exactly BakedItem; the
        // holiday packs are fetched by their own types below.
        Assert.All(baked, b => Assert.Equal(typeof(BakedItem), b.GetType()));
        // The first category value is skipped; each remaining category must have at least two
        // plain baked items.
        foreach (BakedItem.Categories category in Enum.GetValues<BakedItem.Categories>().Skip(1))
            Assert.True(baked.Count(b => b.category == category) >= 2, category.ToString());
        var packs = new IEnumerable<BakedItem>[] { Catalog.GetAll<BakedItem_Christmas>(), Catalog.GetAll<BakedItem_Halloween>(), Catalog.GetAll<BakedItem_Spring>() };
        Assert.All(packs, pack => Assert.NotEmpty(pack));
        foreach (BakedItem item in baked.Concat(packs.SelectMany(p => p)))
        {
            Assert.NotEmpty(item.MainRecipe.recipeSteps);
            // Each recipe step must point at the catalog's own ingredient instance, found again by
            // its hashName.
            Assert.All(item.MainRecipe.recipeSteps, s => Assert.Same(s.ingredient, Catalog.Get<IngredientItem>(s.ingredient.hashName)));
            // The bake time must lie between 120 and 600 seconds, and the marked-up price must be
            // above zero.
            Assert.InRange(item.bakeTime, 120, 600);
            Assert.True(item.getPriceWithMarkup(true, 1).getMoneyValue() > 0, item.hashName);
        }

        Assert.All(Catalog.GetAll<SnackItem>(), s => Assert.True(s.SellPrice.getMoneyValue() > 0));
        var themes = Catalog.GetAll<ThemeData>();
        // The first theme category is skipped; each remaining one needs at least one theme that is
        // always unlocked.
        foreach (ThemeController.ThemeCategory category in Enum.GetValues<ThemeController.ThemeCategory>().Skip(1))
            Assert.Contains(themes, t => t.category == category && t.alwaysUnlocked);
    }
}
