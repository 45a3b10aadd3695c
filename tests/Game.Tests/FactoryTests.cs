using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The factory (level 0) as host/Scenes.cs builds it: its jobs, achievements and leaderboards, then the rules they rest on.
public class FactoryTests
{
	/// <summary>
	/// One frame at 30 frames a second; it is the time handed to each Engine.Step, so a Press costs
	/// one frame and a Tap two.
	/// </summary>
	const float Frame = 1 / 30f;

	/// <summary>
	/// Scripts looked up by Load once its first frame has run; helpers and tests reach the scene
	/// through these, so they must be fetched again after any Engine.Reset.
	/// </summary>
	StartFactory factory;
	IronSlaysMain main;
	RobotSelection selection;

	void Load(bool fromStage, RuntimePlatform platform = RuntimePlatform.Android)
	{
		Engine.Reset();
		Engine.platform = platform;
		// Reset comes first and drops PlayerPrefs' cached values, so the next read finds no file
		// and starts from an empty dictionary rather than what an earlier test saved.
		System.IO.File.Delete(PlayerPrefs.path);
		// Set before the level loads so the factory sees it at start: true takes the route that
		// skips the title, and F1 checks that it reads false again afterwards.
		IronSlaysMain.isGameOvered = fromStage;
		Scenes.Register();
		Engine.LoadLevel(0);
		// One frame runs the freshly loaded scene, so its objects exist and its scripts have run
		// before they are looked up by name and tag.
		Engine.Step(Frame);
		factory = GameObject.Find("StartFactory").GetComponent("StartFactory") as StartFactory;
		main = GameObject.Find("IronSlaysMain").GetComponent("IronSlaysMain") as IronSlaysMain;
		selection = GameObject.FindWithTag("RobotSelection").GetComponent("RobotSelection") as RobotSelection;
	}

	// Leaves the title as the larger program's start button would, and waits for the camera.
	void ChooseRobot()
	{
		Load(false);
		// Run(4) covers F1's wait of 1.2 s plus a further 2 s before ChooseRobot is reached, with
		// some time to spare.
		factory.SetFactoryState(StartFactory.FactoryState.Start);
		Engine.Run(4);
	}

	// Opens the Body page with the public call, then a part page with its tab button.
	void OpenPage(string tab)
	{
		// The Body page opens through the setter; a named tab then goes through Tap, so the tab's
		// own rule about the booster's slots applies, as TabsOpenOnlyWithTheBoostersSlots checks.
		factory.SetChooseRobotState(StartFactory.ChooseRobotState.Body);
		Engine.Step(Frame);
		if (tab != null) {
			Tap(tab);
		}
	}

	static void Tap(string name)
	{
		// Touches the middle of the button's pixel inset: for a rect at x 100 with width 40, the
		// touch lands at x 120.
		Rect r = GameObject.Find(name).guiTexture.pixelInset;
		Engine.Touch(r.x + r.width / 2, r.y + r.height / 2);
		// The press and the release each get their own frame, so a script reading input sees the
		// touch go down and come up.
		Engine.Step(Frame);
		Engine.Release();
		Engine.Step(Frame);
	}

	static void Press(KeyCode key)
	{
		// One key per frame, so Select moves one entry for each press.
		Engine.Key(key);
		Engine.Step(Frame);
	}

	static void Swipe(float x, float y, float toX, float toY)
	{
		// Touch, drag and release each take a frame; the gap between the two points is the move
		// the scripts see, so 700,300 to 700,350 is a 50 px rise in y.
		Engine.Touch(x, y);
		Engine.Step(Frame);
		Engine.Drag(toX, toY);
		Engine.Step(Frame);
		Engine.Release();
		Engine.Step(Frame);
	}

	// What `screen` shows for an object, or null when it shows nothing.
	static string Shown(string name)
	{
		foreach (string line in Engine.ScreenLines()) {
			if (line.StartsWith(name + ": ")) {
				// Strips the name and ": ", so "SlotCurrent: Booster Single" gives "Booster
				// Single"; the first matching line wins.
				return line.Substring(name.Length + 2);
			}
		}
		return null;
	}

	// The digits a DisplayNumbers shows, read from the screen.
	static string Number(string name)
	{
		string number = "";
		foreach (string line in Engine.ScreenLines()) {
			if (line.StartsWith(name + " digit: ")) {
				// " digit: " is eight characters long; each digit line adds one character in
				// screen order, so seven lines give "0003000" and no lines give "".
				number += line.Substring(name.Length + 8);
			}
		}
		return number;
	}

	static int Count(string prefix)
	{
		// Counts screen lines by prefix, which is how the tests read a stat bar: three
		// SpeedBarPoints lines mean three points.
		int count = 0;
		foreach (string line in Engine.ScreenLines()) {
			if (line.StartsWith(prefix)) {
				count++;
			}
		}
		return count;
	}

	static bool Printed(string text)
	{
		// Matches anywhere in any line printed so far, including exception reports from
		// Messages.Report, which read "Exception: <type>: <message>".
		foreach (string line in Engine.printed) {
			if (line.Contains(text)) {
				return true;
			}
		}
		return false;
	}

	// The stage's turn in degrees, -180 to 180.
	static float Yaw()
	{
		float y = GameObject.Find("Map_Factory_Stage").transform.eulerAngles.y;
		// eulerAngles.y lies between 0 and 360, so 350 becomes -10 while 0.1 and 180 stay as they
		// are.
		return y > 180 ? y - 360 : y;
	}

	static void Select(int count)
	{
		// Each UpArrow moves the selection one entry forward, so starting at entry 0, Select(2)
		// lands on entry 2.
		for (int i = 0; i < count; ++i) {
			Press(KeyCode.UpArrow);
		}
	}

	[Fact]
	public void F1_TitleThenCameraToChooseRobot()
	{
		Load(false);
		Assert.Equal(StartFactory.FactoryState.Open, factory.GetFactoryState());
		Assert.Equal("TitleLogo", Shown("TitleLogo"));
		Assert.True(GameObject.Find("Main Camera").animation.IsPlaying("startcam_still"));
		// Left alone, the title stays open however long the scene runs.
		Engine.Run(5);
		Assert.Equal(StartFactory.FactoryState.Open, factory.GetFactoryState());

		factory.SetFactoryState(StartFactory.FactoryState.Start);
		// One frame after the state change the title logo is gone.
		Engine.Step(Frame);
		Assert.Null(Shown("TitleLogo"));
		Engine.Run(1.2f);
		Assert.True(GameObject.Find("Main Camera").animation.IsPlaying("startcam"));
		Assert.Equal(StartFactory.FactoryState.Start, factory.GetFactoryState());
		Engine.Run(2);
		Assert.Equal(StartFactory.FactoryState.ChooseRobot, factory.GetFactoryState());
		// Money shows as seven digits padded with zeros.
		Assert.Equal("0000000", Number("Money"));

		// Back from a stage: no title and no wait before the camera.
		Load(true);
		// The load clears the flag, and the factory is already in Start without showing the title.
		Assert.False(IronSlaysMain.isGameOvered);
		Assert.Equal(StartFactory.FactoryState.Start, factory.GetFactoryState());
		Assert.Null(Shown("TitleLogo"));
		Engine.Run(2.2f);
		Assert.Equal(StartFactory.FactoryState.ChooseRobot, factory.GetFactoryState());
	}

	[Fact]
	public void F2_PartPageShowsSlotsSpecIconsBarsAndCosts()
	{
		ChooseRobot();
		OpenPage("ChooseBoosterButton");
		Assert.Equal(StartFactory.ChooseRobotState.Booster, factory.GetChooseRobotState());
		Assert.Null(Shown("SlotPrevious"));
		Assert.Equal("Booster Single", Shown("SlotCurrent"));
		Assert.Equal("Booster Twin", Shown("SlotNext"));
		Assert.Equal("Booster Single title", Shown("SubTitle"));
		Assert.Equal("Spec Slot", Shown("SpecTitle1"));
		Assert.Equal("Slot 1", Shown("SpecIcon11"));
		// One slot lights the first slot icon; type A lights the first terrain icon.
		Assert.Equal(128 / 255f, factory.selectionSpecIcon1[0].color.r, 3);
		Assert.Equal(51 / 255f, factory.selectionSpecIcon1[1].color.r, 3);
		Assert.Equal(128 / 255f, factory.selectionSpecIcon2[0].color.r, 3);
		// Speed: body 2 + booster 1 (no core equipped).
		Assert.Equal(3, Count("SpeedBarPoints"));
		Assert.Equal(3, Count("HpBarPoints"));

		Select(2);
		// Entry 2 costs 2000 coins and raises the speed bar from 3 to 4; entry 3 has no coin cost
		// and shows a US$ price instead.
		Assert.Equal("0002000", Number("BuyCost"));
		Assert.Equal(4, Count("SpeedBarPoints"));
		Select(1);
		Assert.Equal("", Number("BuyCost"));
		Assert.Equal("\"US$0.99\"", Shown("USDLabel"));

		// On the Body page entry 2 is priced by an achievement, so its icon and text replace the
		// US$ label.
		OpenPage(null);
		Select(2);
		Assert.Equal("Kill 10 icon", Shown("AchievementCost"));
		Assert.Equal("Kill 10 desc", Shown("AchievementCostDesc"));
		Assert.Null(Shown("USDLabel"));
	}

	[Fact]
	public void F3_KeysAndDragBrowseAndDressThePreview()
	{
		ChooseRobot();
		OpenPage("ChooseBoosterButton");
		Assert.Equal("ScrollLabel", Shown("ScrollLabel"));
		Press(KeyCode.UpArrow);
		Assert.Equal(1, factory.GetCurSelectionId());
		// Only the selected part's clone is shown on the preview; the previous clone is removed.
		Assert.NotNull(GameObject.Find("Booster Twin(Clone)"));
		Assert.Null(GameObject.Find("Booster Single(Clone)"));
		Assert.Null(Shown("ScrollLabel"));
		Press(KeyCode.DownArrow);
		Assert.Equal(0, factory.GetCurSelectionId());

		// On the right of the screen a 50 px rise in y moves to the next entry and a 50 px fall
		// moves back.
		Swipe(700, 300, 700, 350);
		Assert.Equal(1, factory.GetCurSelectionId());
		Swipe(700, 300, 700, 250);
		Assert.Equal(0, factory.GetCurSelectionId());
		// A drag left of the list does not scroll it.
		Swipe(450, 300, 450, 350);
		Assert.Equal(0, factory.GetCurSelectionId());
		// Equipped parts stay on the robot.
		Assert.Equal(0, selection.GetBoosterId());
		// With the second part equipped, the preview wears the first when it is selected.
		Press(KeyCode.UpArrow);
		Tap("EquipButton");
		OpenPage("ChooseBoosterButton");
		Press(KeyCode.DownArrow);
		Assert.NotNull(GameObject.Find("Booster Single(Clone)"));
	}

	[Fact]
	public void F4_KeysAndDragRotateTheStageUntilThePageCloses()
	{
		ChooseRobot();
		OpenPage("ChooseBoosterButton");
		Assert.Equal("RotateLabel", Shown("RotateLabel"));
		Press(KeyCode.LeftArrow);
		// A left arrow turns the stage by 0.1 degree and hides the rotate hint; the right arrow
		// turns it back.
		Assert.Equal(0.1f, Yaw(), 2);
		Assert.Null(Shown("RotateLabel"));
		Press(KeyCode.RightArrow);
		Assert.Equal(0f, Yaw(), 2);

		// 50 px to the right on the strip: ten steps of 5 degrees the other way.
		Swipe(400, 150, 450, 150);
		Assert.Equal(-50f, Yaw(), 1);

		Press(KeyCode.UpArrow);
		// Equipping closes the part page, and the stage returns to 0 degrees.
		Tap("EquipButton");
		Assert.Equal(StartFactory.ChooseRobotState.Undefined, factory.GetChooseRobotState());
		Assert.Equal(0f, Yaw(), 2);
	}

	[Fact]
	public void F5_EquipButtonEquipsAnUnlockedDifferentPart()
	{
		ChooseRobot();
		OpenPage("ChooseMainWeaponButton");
		// On the equipped part the button shows its equipped face, and tapping it leaves the page
		// open.
		Assert.Equal("EquipButton equipped", Shown("EquipButton"));
		Tap("EquipButton");
		Assert.Equal(StartFactory.ChooseRobotState.MainWeapon, factory.GetChooseRobotState());

		Press(KeyCode.UpArrow);
		Assert.Equal("EquipButton", Shown("EquipButton"));
		Tap("EquipButton");
		Assert.Equal(1, selection.GetMainWeaponId());
		Assert.Equal(StartFactory.ChooseRobotState.Undefined, factory.GetChooseRobotState());

		// A locked part cannot be equipped.
		OpenPage("ChooseMainWeaponButton");
		Press(KeyCode.UpArrow);
		// A locked entry hides the button, and a click through Engine.Click leaves the main weapon
		// as it was.
		Assert.Null(Shown("EquipButton"));
		Engine.Click("EquipButton");
		Assert.Equal(1, selection.GetMainWeaponId());
	}

	[Fact]
	public void F6_BuyYesPaysAndUnlocksForGood()
	{
		ChooseRobot();
		// 5000 coins less entry 2's 2000 leaves the 3000 checked below.
		main.UpdateMoney(5000);
		OpenPage("ChooseBoosterButton");
		Select(2);
		factory.SetBuyState(StartFactory.BuyState.BuyConfirm);
		Engine.Step(Frame);
		Tap("BuyYesButton");
		Assert.Equal(StartFactory.BuyState.Undefined, factory.GetBuyState());
		Assert.Equal(3000, main.GetMoney());
		Assert.Equal("0003000", Number("Money"));
		Assert.True(selection.GetAttrBooster(2).enabled);
		Assert.Equal("", Number("BuyCost"));
		Assert.Contains(2, main.GetSavedList(IronSlaysMain.SavedType.BoosterList));

		// The next run loads the unlocked part and the money.
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevel(0);
		Engine.Step(Frame);
		RobotSelection next = GameObject.FindWithTag("RobotSelection").GetComponent("RobotSelection") as RobotSelection;
		Assert.True(next.GetAttrBooster(2).enabled);
		Assert.Equal(3000, IronSlaysMain.money);
	}

	[Fact]
	public void F7_MallPurchaseAnsweredUnpaidUnlocksNothing()
	{
		ChooseRobot();
		OpenPage("ChooseBoosterButton");
		Select(3);
		factory.SetBuyState(StartFactory.BuyState.BuyConfirm);
		Engine.Step(Frame);
		Tap("BuyYesButton");
		// One second is enough for billing to start, connect, purchase and be answered as
		// cancelled while IABAndroid.answerPaid is false.
		Engine.Run(1);
		Assert.True(Printed("starting In App Billing"));
		Assert.True(Printed("In app billing server is connected"));
		Assert.True(Printed("purchasing "));
		Assert.True(Printed("purchase cancelled"));
		Assert.False(selection.GetAttrBooster(3).enabled);
		Assert.DoesNotContain(3, main.GetSavedList(IronSlaysMain.SavedType.BoosterList));

		factory.restoreCompleteTransaction();
		Engine.Run(1);
		Assert.True(Printed("finish restoring transaction"));
		Assert.False(Printed("end In App Billing"));
		// The end message is still absent one second after the restore and present after 121
		// seconds more.
		Engine.Run(121);
		Assert.True(Printed("end In App Billing"));
	}

	[Fact]
	public void F8_ChooseMapSavesEquipAndCyclesMaps()
	{
		ChooseRobot();
		OpenPage("ChooseBoosterButton");
		Press(KeyCode.UpArrow);
		Tap("EquipButton");
		factory.SetFactoryState(StartFactory.FactoryState.ChooseMap);
		Engine.Step(Frame);
		// Moving on to the map choice saves the booster that was just equipped.
		Assert.Equal(1, main.GetSavedBoosterId());
		Assert.Equal("Jungle", Shown("MapSlot3"));

		Press(KeyCode.UpArrow);
		Assert.Equal(StartFactory.ChooseMapType.SeaBase, factory.GetMapType());
		Assert.Equal("Jungle", Shown("MapSlot2"));
		Assert.Equal("SeaBase", Shown("MapSlot3"));
		Assert.Equal("Earth SeaBase", Shown("EarthIcon"));
		Assert.Equal("Line SeaBase", Shown("MapLine"));
		Rect point = factory.earthPoint.pixelInset;
		// On SeaBase the earth point sits at (200, -152).
		Assert.Equal(200f, point.x);
		Assert.Equal(-152f, point.y);

		// A 50 px rise in y moves on to FrontLine, whose map line sits at x -100.
		Swipe(300, 300, 300, 350);
		Assert.Equal(StartFactory.ChooseMapType.FrontLine, factory.GetMapType());
		Assert.Equal("FrontLine", Shown("MapSlot3"));
		Assert.Equal(-100f, factory.mapLine.pixelInset.x);
	}

	[Fact]
	public void F9_AutoAimThenLoadingAndTheMapsLevel()
	{
		ChooseRobot();
		factory.SetFactoryState(StartFactory.FactoryState.ChooseMap);
		Press(KeyCode.UpArrow);
		factory.SetFactoryState(StartFactory.FactoryState.ChooseAutoAim);
		factory.SetAutoAim(false);
		Assert.False(factory.GetAutoAim());
		Assert.True(factory.CanLoadGameLevel());

		// A purchase in progress blocks loading the level: it is blocked two frames after the
		// request and allowed again once the purchase is answered within a second.
		factory.requestPurchase(ItemMallManager.productPrefix + selection.itemmallArray[1].requestProductIdentifier);
		Engine.Step(Frame);
		Engine.Step(Frame);
		Assert.False(factory.CanLoadGameLevel());
		Engine.Run(1);
		Assert.True(factory.CanLoadGameLevel());

		factory.SetFactoryState(StartFactory.FactoryState.EnterGameLevel);
		Assert.Equal("LoadingTitle", Shown("LoadingTitle"));
		Assert.Equal("LoadingBg", Shown("LoadingBg"));
		// The loading screen shows at once; one frame later level 2 is loaded, and the
		// RobotSelection found there still holds the auto-aim choice.
		Engine.Step(Frame);
		Assert.Equal(2, Application.loadedLevel);
		RobotSelection kept = GameObject.FindWithTag("RobotSelection").GetComponent("RobotSelection") as RobotSelection;
		Assert.False(kept.GetAutoAim());
	}

	[Fact]
	public void F10_AchievementsBrowseWithKeysAndSwipes()
	{
		ChooseRobot();
		// One game over achieves entry 2, so its achieved mark can be checked once it is in the
		// middle slot.
		main.UpdateGameOver();
		factory.SetFactoryState(StartFactory.FactoryState.Achievement);
		Engine.Step(Frame);
		Assert.Equal("Mall 3 icon", Shown("AchSlot1"));
		Assert.Equal("Kill 10 icon", Shown("AchSlot2"));
		Assert.Equal("Jungle Sword Boss desc", Shown("AchSlotDesc3"));
		Assert.Null(Shown("AchSlotAchieved2"));

		Press(KeyCode.LeftArrow);
		Press(KeyCode.LeftArrow);
		Assert.Equal("Game Over 1 icon", Shown("AchSlot2"));
		Assert.Equal("AchSlotAchieved2", Shown("AchSlotAchieved2"));
		Press(KeyCode.RightArrow);
		Assert.Equal("Jungle Sword Boss icon", Shown("AchSlot2"));

		// A 150 px drag to the right steps back to Kill 10, and a 150 px drag to the left steps
		// forward again.
		Swipe(500, 300, 650, 300);
		Assert.Equal("Kill 10 icon", Shown("AchSlot2"));
		Swipe(500, 300, 350, 300);
		Assert.Equal("Jungle Sword Boss icon", Shown("AchSlot2"));
	}

	[Fact]
	public void F11_GameCenterButtonsOnIPhoneOnly()
	{
		Load(false, RuntimePlatform.IPhonePlayer);
		Engine.Run(0.5f);
		Tap("GCShowAchievementButton");
		Assert.True(Printed("GameCenter: show achievements"));
		Tap("LeaderboardButton");
		Assert.True(Printed("GameCenter: show leaderboard " + ItemMallManager.productPrefix + "totalscore"));
		Assert.True(Engine.Click("DicussButton"));
		Assert.True(Printed("OpenURL: "));

		Load(false);
		// The buttons are removed on Android; the printed check confirms that no script threw a
		// NullReferenceException, which Messages.Report would print without stopping the frame.
		Assert.False(Printed("NullReferenceException"));
		Engine.Step(Frame);
		Assert.Null(GameObject.Find("GCShowAchievementButton"));
		Assert.Null(GameObject.Find("LeaderboardButton"));
		Assert.Null(GameObject.Find("DicussButton"));
	}

	[Fact]
	public void F12_LabelsFollowTheState()
	{
		// The title shows its logo alone: no stat bar, achievement cost or US$ price.
		Load(false);
		// On the first frame the screen holds exactly one line, the logo.
		Assert.Equal(new List<string> { "TitleLogo: TitleLogo" }, Engine.ScreenLines());
		factory.SetFactoryState(StartFactory.FactoryState.Start);
		Engine.Run(4);
		Assert.NotNull(Shown("ChooseRobotLabel"));
		Assert.NotNull(Shown("ChooseRobotTitleBg"));
		Assert.NotNull(Shown("ChooseRobotBg"));
		Assert.Null(Shown("ChooseMapTitle"));
		Assert.Equal(7, Number("Money").Length);
		Assert.Equal("", Number("BuyCost"));
		OpenPage(null);
		Assert.Null(Shown("ChooseRobotBg"));
		Tap("ChooseBoosterButton");
		Assert.NotNull(Shown("ChooseRobotBg"));
		Select(3);
		Assert.NotNull(Shown("USDLabel"));

		// The page's bars and price go with it.
		factory.SetFactoryState(StartFactory.FactoryState.ChooseMap);
		Engine.Step(Frame);
		Assert.Null(Shown("USDLabel"));
		Assert.Equal(0, Count("HpBarPoints"));
		Assert.Null(Shown("ChooseRobotLabel"));
		// The money digits go away along with the robot page.
		Assert.Equal("", Number("Money"));
		string[] mapLabels = { "ChooseMapTitle", "EarthLight", "EarthIcon", "EarthPoint", "MapLine", "MapSlot1", "MapSlot3", "MapSlotLight" };
		foreach (string label in mapLabels) {
			Assert.NotNull(Shown(label));
		}
		// The earlier map slots are shrunk to 60 %, kept on their bottom edge.
		Rect small = factory.mapSlots[0].pixelInset;
		// 60 % of 300 is the 180 width checked here; the third slot keeps the full 300.
		Assert.Equal(468f, small.y);
		Assert.Equal(180f, small.width);
		Assert.Equal(300f, factory.mapSlots[2].pixelInset.width);

		factory.SetFactoryState(StartFactory.FactoryState.ChooseAutoAim);
		Engine.Step(Frame);
		Assert.NotNull(Shown("ChooseAutoAimTitle"));
		foreach (string label in mapLabels) {
			Assert.Null(Shown(label));
		}
	}

	[Fact]
	public void P3_GameOverUnlocksItsAchievementAndReportsIt()
	{
		ChooseRobot();
		main.UpdateGameOver();
		Assert.True(main.GetAchieved(2));
		Assert.False(main.GetAchieved(3));
		// One game over also pays 300 coins.
		Assert.Equal(300, main.GetMoney());
		Assert.True(Printed("GameCenter: achievement " + ItemMallManager.productPrefix + "gameover1 100%"));
		Assert.True(Printed("GameCenter: achievement " + ItemMallManager.productPrefix + "gameover5 20%"));
	}

	[Fact]
	public void P4_TotalMoneyGoesToTheTotalLeaderboard()
	{
		ChooseRobot();
		main.UpdateMoney(1234);
		main.UpdateStopGame();
		Assert.True(Printed("GameCenter: score 1234 to " + ItemMallManager.productPrefix + "totalscore"));
	}

	[Fact]
	public void TabsOpenOnlyWithTheBoostersSlots()
	{
		ChooseRobot();
		// Booster Single: one slot.
		OpenPage("ChooseSubWeaponBButton");
		// With a one-slot booster the Core tab does not open and the page stays on Body.
		Tap("ChooseCoreButton");
		Assert.Equal(StartFactory.ChooseRobotState.Body, factory.GetChooseRobotState());
		Assert.Equal("ChooseCoreButton", Shown("ChooseCoreButton"));
		Tap("ChooseSubWeaponAButton");
		Assert.Equal(StartFactory.ChooseRobotState.SubWeaponA, factory.GetChooseRobotState());

		selection.SetBoosterId(1);
		OpenPage("ChooseSubWeaponBButton");
		Assert.Equal(StartFactory.ChooseRobotState.SubWeaponB, factory.GetChooseRobotState());
		OpenPage("ChooseCoreButton");
		Assert.Equal(StartFactory.ChooseRobotState.Body, factory.GetChooseRobotState());
		selection.SetBoosterId(2);
		Engine.Step(Frame);
		// After the three-slot booster is set, one frame later the Core button shows its touched
		// face and opens its page.
		Assert.Equal("ChooseCoreButton touched", Shown("ChooseCoreButton"));
		Tap("ChooseCoreButton");
		Assert.Equal(StartFactory.ChooseRobotState.Core, factory.GetChooseRobotState());
	}

	[Fact]
	public void BoosterWithFewerSlotsEmptiesTheSlotsItLacks()
	{
		ChooseRobot();
		// The three-slot booster, equipped without buying it.
		selection.SetBoosterId(2);
		OpenPage("ChooseSubWeaponBButton");
		Tap("EquipButton");
		OpenPage("ChooseCoreButton");
		Tap("EquipButton");
		OpenPage("ChooseSubWeaponAButton");
		Tap("EquipButton");
		Assert.Equal(0, selection.GetSubWeaponBId());
		Assert.Equal(0, selection.GetCoreId());

		OpenPage("ChooseBoosterButton");
		// Starting from the equipped entry 2, two down arrows reach entry 0.
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Assert.Equal(0, factory.GetCurSelectionId());
		Tap("EquipButton");
		// The one-slot booster sets SubWeaponB and Core to -1, while SubWeaponA keeps its 0.
		Assert.Equal(0, selection.GetBoosterId());
		Assert.Equal(0, selection.GetSubWeaponAId());
		Assert.Equal(-1, selection.GetSubWeaponBId());
		Assert.Equal(-1, selection.GetCoreId());
	}

	[Fact]
	public void BuyingIsRefusedWithoutEnoughMoneyAndBuyNoCancels()
	{
		ChooseRobot();
		main.UpdateMoney(1999);
		OpenPage("ChooseBoosterButton");
		Select(2);
		factory.SetBuyState(StartFactory.BuyState.BuyConfirm);
		Engine.Step(Frame);
		// 1999 coins is one short of entry 2's 2000.
		Assert.False(factory.CanBuy());
		Tap("BuyYesButton");
		Assert.Equal(1999, main.GetMoney());
		Assert.False(selection.GetAttrBooster(2).enabled);
		// No scrolling while the dialog is open.
		factory.SetBuyState(StartFactory.BuyState.BuyConfirm);
		// The down arrow is ignored while the dialog is open, so the selection stays on entry 2.
		Press(KeyCode.DownArrow);
		Assert.Equal(2, factory.GetCurSelectionId());

		main.UpdateMoney(1);
		Tap("BuyNoButton");
		Assert.Equal(StartFactory.BuyState.Undefined, factory.GetBuyState());
		// 1999 plus 1 is 2000; BuyNo closes the dialog without spending.
		Assert.Equal(2000, main.GetMoney());
		Assert.False(selection.GetAttrBooster(2).enabled);
		// Taking 2001 from 2000 is refused and the call returns false.
		Assert.False(main.UpdateMoney(-2001));
	}

	[Fact]
	public void MallPurchasePaidBySwitchUnlocksPartAddsMoneyAndCounts()
	{
		// answerPaid is static and shared by every test; finally sets it back to false even if an
		// assert fails.
		try {
			ChooseRobot();
			OpenPage("ChooseBoosterButton");
			Select(3);
			// With answerPaid still false, the first purchase is answered unpaid and the part
			// stays locked.
			factory.BuyItem();
			Engine.Run(1);
			Assert.False(selection.GetAttrBooster(3).enabled);

			IABAndroid.answerPaid = true;
			factory.BuyItem();
			Engine.Run(1);
			Assert.True(selection.GetAttrBooster(3).enabled);
			Assert.Contains(3, main.GetSavedList(IronSlaysMain.SavedType.BoosterList));
			Assert.True(main.GetAchieved(4));
			// The saved IrMain string ends with the count of paid purchases: ";1" here and ";2"
			// after the coin product.
			Assert.EndsWith(";1", PlayerPrefs.GetString("IrMain"));

			factory.requestPurchase(ItemMallManager.productPrefix + selection.itemmallArray[1].requestProductIdentifier);
			Engine.Run(1);
			// The coin product adds 150000 to a balance of 0, shown as "0150000".
			Assert.Equal(150000, main.GetMoney());
			Assert.Equal("0150000", Number("Money"));
			Assert.EndsWith(";2", PlayerPrefs.GetString("IrMain"));
		}
		finally {
			IABAndroid.answerPaid = false;
		}
	}

	[Fact]
	public void MapCycleWrapsAtBothEnds()
	{
		ChooseRobot();
		factory.SetFactoryState(StartFactory.FactoryState.ChooseMap);
		// Down from Jungle wraps to FrontLine, Up from FrontLine wraps to Jungle, and a 50 px fall
		// in y goes back to FrontLine.
		Press(KeyCode.DownArrow);
		Assert.Equal(StartFactory.ChooseMapType.FrontLine, factory.GetMapType());
		Assert.Equal("SeaBase", Shown("MapSlot2"));
		Assert.Equal("Jungle", Shown("MapSlot1"));
		Press(KeyCode.UpArrow);
		Assert.Equal(StartFactory.ChooseMapType.Jungle, factory.GetMapType());
		Assert.Equal("FrontLine", Shown("MapSlot2"));
		Swipe(300, 300, 300, 250);
		Assert.Equal(StartFactory.ChooseMapType.FrontLine, factory.GetMapType());
	}

	[Fact]
	public void KillAchievementUnlocksItsPartPaysAndShowsItsBanner()
	{
		ChooseRobot();
		for (int i = 0; i < 9; ++i) {
			main.UpdateKillRecord(RobotSelection.AchMapType.SeaBase, RobotSelection.AchMethodType.Gun, RobotSelection.AchTargetType.Mob);
		}
		// Nine kills report 90 % but do not achieve it.
		main.UpdateStopGame();
		Assert.False(main.GetAchieved(0));
		Assert.True(Printed("GameCenter: achievement " + ItemMallManager.productPrefix + "kill10 90%"));

		// The tenth kill comes after 18 s: the in-play check unlocks it and reports it at once.
		Engine.Run(15);
		main.UpdateKillRecord(RobotSelection.AchMapType.Jungle, RobotSelection.AchMethodType.Sword, RobotSelection.AchTargetType.Mob);
		Assert.True(Printed("GameCenter: achievement " + ItemMallManager.productPrefix + "kill10 100%"));
		main.UpdateStopGame();
		Assert.True(main.GetAchieved(0));
		Assert.False(main.GetAchieved(1));
		// The reward unlocks body 2, saves it and pays 1000 coins.
		Assert.True(selection.GetAttrBody(2).enabled);
		Assert.Contains(2, main.GetSavedList(IronSlaysMain.SavedType.BodyList));
		Assert.Equal(1000, main.GetMoney());
		// The banner appears one frame later and is gone 3.5 s after that.
		Engine.Step(Frame);
		Assert.Equal("Kill 10 icon", Shown("AchievementBoard(Clone)"));
		Assert.Equal("Kill 10 desc", Shown("AchievementBoardDesc"));
		Engine.Run(3.5f);
		Assert.Null(Shown("AchievementBoard(Clone)"));

		// Achieved once: a later check neither pays nor shows it again.
		main.UpdateStopGame();
		Assert.Equal(1000, main.GetMoney());
	}

	[Theory]
	[InlineData(RobotSelection.AchMapType.Jungle, true)]
	[InlineData(RobotSelection.AchMapType.Jungle, false)]
	[InlineData(RobotSelection.AchMapType.SeaBase, true)]
	[InlineData(RobotSelection.AchMapType.SeaBase, false)]
	[InlineData(RobotSelection.AchMapType.FrontLine, true)]
	[InlineData(RobotSelection.AchMapType.FrontLine, false)]
	public void StageScoreGoesToTheMapsLeaderboardForItsAimMode(RobotSelection.AchMapType map, bool isAuto)
	{
		ChooseRobot();
		// Clearing first means only this call's prints are searched; the loop keeps the last
		// matching line.
		Engine.printed.Clear();
		main.UpdateStageScore(map, isAuto, 4321);
		string line = null;
		foreach (string printed in Engine.printed) {
			if (printed.StartsWith("GameCenter: score 4321 to ")) {
				line = printed;
			}
		}
		Assert.NotNull(line);
		string id = line.Substring("GameCenter: score 4321 to ".Length);
		// The id is the product prefix, "0" and the map's number; it holds the map's lowercase
		// name followed by "score", and ends in ".manual" only when auto aim is off.
		Assert.StartsWith(ItemMallManager.productPrefix + "0" + (int)map, id);
		Assert.Contains(map.ToString().ToLower() + "score", id);
		Assert.Equal(!isAuto, id.EndsWith(".manual"));
	}
}
