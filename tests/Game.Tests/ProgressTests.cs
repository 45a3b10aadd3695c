/*
 * Each test drives IronSlaysMain through a fresh engine. Start resets the engine, optionally
 * deletes the PlayerPrefs file, registers the scenes, loads level 0 and steps one frame. Tests
 * then change progress through its methods and read back the "IrMain" and "IrItems" records and
 * their checksums, or call Start again without clearing to see what the next start loads. Money,
 * isLite and MAX_MONEY are static and outlive each start, so the lite test puts them back in
 * finally.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// IronSlaysMain's save, load and money, as level 0 joins it.
public class ProgressTests
{
	private static IronSlaysMain Start(bool clearSave)
	{
		Engine.Reset();
		if (clearSave) {
			// Deleting the prefs file leaves no record, so the level starts a new game; with
			// clearSave false it reads what the previous start wrote.
			System.IO.File.Delete(PlayerPrefs.path);
		}
		Scenes.Register();
		Engine.LoadLevel(0);
		// One frame lets the loaded level's objects start before the tagged object is looked up.
		Engine.Step(1 / 30f);
		return GameObject.FindWithTag("IronSlaysMain").GetComponent<IronSlaysMain>();
	}

	[Fact]
	public void FirstStartWritesBothRecordsWithChecksums()
	{
		Start(true);
		Assert.StartsWith("irver,2;", PlayerPrefs.GetString("IrMain"));
		Assert.StartsWith("itemver,2;", PlayerPrefs.GetString("IrItems"));
		Assert.Matches("^[0-9a-f]{32}$", PlayerPrefs.GetString("IrMainChecksum"));
		Assert.Matches("^[0-9a-f]{32}$", PlayerPrefs.GetString("IrItemsChecksum"));
	}

	[Fact]
	public void ProgressSavedByOneStartLoadsOnTheNext()
	{
		IronSlaysMain main = Start(true);
		main.UpdateMoney(1234);
		main.UpdateKillRecord(RobotSelection.AchMapType.SeaBase, RobotSelection.AchMethodType.Sword, RobotSelection.AchTargetType.Boss);
		main.UpdateGameOver();
		main.AddToList(IronSlaysMain.SavedType.BoosterList, 2);
		main.SetSavedEquip(0, 2, 0, 1, -1, -1);
		string saved = PlayerPrefs.GetString("IrMain");
		int money = IronSlaysMain.money;

		// The static money is captured before this second start, so the equality below shows
		// loading restored the same value.
		main = Start(false);
		Assert.True(main.GetLoaded());
		Assert.Equal(money, IronSlaysMain.money);
		Assert.Contains(2, main.GetSavedList(IronSlaysMain.SavedType.BoosterList));
		Assert.Equal(2, main.GetSavedBoosterId());
		Assert.Equal(1, main.GetSavedSubWeaponAId());
		main.UpdateMoney(0);
		// UpdateMoney(0) rewrites the record from the loaded state, so an equal string shows that
		// loading and saving round-trip exactly.
		Assert.Equal(saved, PlayerPrefs.GetString("IrMain"));
		Assert.Contains(";0,0,0,1,0,0;", saved);
	}

	[Theory]
	[InlineData("body")]
	[InlineData("version")]
	public void DamagedOrUnknownSaveStartsANewGame(string change)
	{
		IronSlaysMain main = Start(true);
		main.UpdateMoney(500);
		string body = PlayerPrefs.GetString("IrMain");
		if (change == "body") {
			// Only the money field changes, and the stored checksum still belongs to the old body,
			// so the two no longer match.
			PlayerPrefs.SetString("IrMain", body.Replace(";500;", ";900;"));
		}
		else {
			// Only the version header changes, to a number this loader does not accept.
			PlayerPrefs.SetString("IrMain", body.Replace("irver,2;", "irver,3;"));
		}

		main = Start(false);
		Assert.False(main.GetLoaded());
		Assert.Equal(0, IronSlaysMain.money);
		// The second field of the new record differs from the damaged one, so a fresh record
		// replaced it.
		Assert.NotEqual(Regex.Split(body, ";")[1], Regex.Split(PlayerPrefs.GetString("IrMain"), ";")[1]);
	}

	[Fact]
	public void AutosaveEveryTwentySeconds()
	{
		Start(true);
		IronSlaysMain.money = 77;
		// At 10 s the 20 s interval has not passed yet, so the record still holds the old money;
		// 21 s in all crosses it.
		Engine.Run(10);
		Assert.DoesNotContain(";77;", PlayerPrefs.GetString("IrMain"));
		Engine.Run(11);
		Assert.Contains(";77;", PlayerPrefs.GetString("IrMain"));
	}

	[Fact]
	public void UpdateMoneyRefusesDebtCapsAndSaves()
	{
		IronSlaysMain main = Start(true);
		Assert.True(main.UpdateMoney(100));
		// Taking 101 from 100 would leave -1, so the call refuses and money stays at 100.
		Assert.False(main.UpdateMoney(-101));
		Assert.Equal(100, IronSlaysMain.money);
		Assert.True(main.UpdateMoney(-100));
		Assert.Equal(0, IronSlaysMain.money);
		// A total above the cap is clamped to MAX_MONEY rather than refused.
		Assert.True(main.UpdateMoney(IronSlaysMain.MAX_MONEY + 5));
		Assert.Equal(IronSlaysMain.MAX_MONEY, IronSlaysMain.money);
		Assert.Contains(";" + IronSlaysMain.MAX_MONEY + ";", PlayerPrefs.GetString("IrMain"));
	}

	[Fact]
	public void LiteCapsMoneyAtTwentyThousand()
	{
		int max = IronSlaysMain.MAX_MONEY;
		// isLite is set before Start, so the main object created there applies the lite cap of
		// 20000.
		IronSlaysMain.isLite = true;
		try {
			IronSlaysMain main = Start(true);
			main.UpdateMoney(30000);
			Assert.Equal(20000, IronSlaysMain.money);
		}
		finally {
			IronSlaysMain.isLite = false;
			IronSlaysMain.MAX_MONEY = max;
		}
	}
}
