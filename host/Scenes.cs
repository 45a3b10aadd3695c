// The levels, built in code as the engine would load them from scene files: 0 is the factory, 1-3 the stages.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		// Level 0 builds the factory and levels 1 to 3 build stages, each through a delegate run
		// when that level loads.
		Engine.RegisterLevel(0, BuildFactory);
		for (int level = 1; level <= 3; level++) {
			// The copy gives each delegate its own variable. A C# for loop shares one variable
			// across iterations, so without the copy all three delegates would see 4 after the
			// loop ends.
			int stage = level;
			Engine.RegisterLevel(stage, delegate { BuildStage(stage); });
		}
	}

	/// Level 0: the title, the part pages, the map and auto-aim choice, the achievements screen and the item mall.
	private static void BuildFactory()
	{
		// IronSlaysMain and the catalog are built first. The catalog object is then handed to the
		// factory as robotSelection.
		BuildMain(new GameObject("IronSlaysMain"));
		GameObject catalog = new GameObject("RobotSelection");
		BuildCatalog(catalog);

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Animation camAnimation = camera.AddComponent<Animation>();
		// These clip lengths of 2 and 1 are the same values given to camPlayTime and camWaitTime
		// below.
		camAnimation.AddClip("startcam", 2f);
		camAnimation.AddClip("startcam_still", 1f);

		GameObject stage = new GameObject("Map_Factory_Stage");
		Animation stageAnimation = stage.AddComponent<Animation>();
		stageAnimation.AddClip("map_factory_stage@rise", 2f);
		stageAnimation.AddClip("map_factory_stage@bottom", 1f);
		stageAnimation.AddClip("map_factory_stage", 1f);

		// Pixel rects assume a 960 by 640 layout; BgScreen spans all of it.
		GameObject logo = Gui("TitleLogo", 180, 240, 600, 200);
		GameObject bgScreen = Gui("BgScreen", 0, 0, 960, 640);

		GameObject go = new GameObject("StartFactory");
		StartFactory factory = go.AddComponent<StartFactory>();
		go.AddComponent<ItemMallManager>();
		go.AddComponent<AudioSource>();
		factory.guiLogo = logo;
		factory.guiBgScreen = bgScreen;
		// camWaitTime 1 and camPlayTime 2 equal the lengths given to startcam_still and startcam.
		factory.camWaitTime = 1f;
		factory.camPlayTime = 2f;
		factory.scrollLength = 40f;
		factory.stageRotateAngle = 5f;
		factory.robotSelection = catalog;
		factory.factoryStage = stage.transform;
		factory.tmpMapType = StartFactory.ChooseMapType.Jungle;
		factory.audioMap = new AudioClip("map");
		factory.audioGear = new AudioClip("gear");
		factory.audioMovingCam = new AudioClip("moving cam");

		// The part list: previous, current and next slot, the subtitle and the two spec rows.
		factory.selectionSlots = new GUITexture[3];
		// The three slots stack at y 420, 310 and 200. Each is 100 high, leaving a 10-pixel gap,
		// with the previous slot on top.
		string[] slotNames = { "SlotPrevious", "SlotCurrent", "SlotNext" };
		for (int i = 0; i < 3; ++i) {
			factory.selectionSlots[i] = Selection(slotNames[i], SelectionSlot.SelectionType.Slot, 560, 420 - i * 110, 360, 100);
		}
		factory.selectionSubTitle = Selection("SubTitle", SelectionSlot.SelectionType.SubTitle, 560, 540, 360, 60);
		factory.selectionSpecTitle1 = Selection("SpecTitle1", SelectionSlot.SelectionType.SpecTitle, 20, 470, 160, 40);
		factory.selectinoSpecTitle2 = Selection("SpecTitle2", SelectionSlot.SelectionType.SpecTitle, 20, 420, 160, 40);
		factory.selectionSpecIcon1 = new GUITexture[3];
		factory.selectionSpecIcon2 = new GUITexture[3];
		for (int i = 0; i < 3; ++i) {
			// Three icons per row at x 190, 250 and 310, each on the same y as its spec title: 470
			// for row 1 and 420 for row 2.
			factory.selectionSpecIcon1[i] = Selection("SpecIcon1" + (i + 1), SelectionSlot.SelectionType.Slot, 190 + i * 60, 470, 50, 40);
			factory.selectionSpecIcon2[i] = Selection("SpecIcon2" + (i + 1), SelectionSlot.SelectionType.Slot, 190 + i * 60, 420, 50, 40);
		}
		// The three bars sit at y 360, 330 and 300.
		Bar("HpBarPoints", 360);
		Bar("SpeedBarPoints", 330);
		Bar("PowerBarPoints", 300);

		// Both displays start at x 600 and span 7 × 40 = 280 pixels: the balance at the top, and
		// the cost, flagged isCost, at the bottom.
		Numbers("Money", 600, 600).gameObject.AddComponent<Money>();
		Numbers("BuyCost", 600, 20).gameObject.AddComponent<Money>().isCost = true;
		GameObject usd = new GameObject("USDLabel");
		usd.AddComponent<GUIText>();
		usd.AddComponent<USDLabel>();
		// AchievementCost takes the same spot as BuyCost. Both it and its description start with
		// their textures disabled, and the description is parented under the cost object.
		GameObject achCost = Gui("AchievementCost", 600, 20, 64, 64);
		achCost.guiTexture.enabled = false;
		GameObject achCostDesc = Gui("AchievementCostDesc", 670, 20, 260, 64);
		achCostDesc.guiTexture.enabled = false;
		achCostDesc.transform.parent = achCost.transform;
		achCost.AddComponent<AchievementCost>().descLabel = achCostDesc.guiTexture;
		achCost.AddComponent<Money>().isCost = true;
		Gui("RotateLabel", 400, 60, 160, 40).AddComponent<RotateLabel>();
		Gui("ScrollLabel", 760, 60, 160, 40).AddComponent<ScrollLabel>();
		// Two Loading objects: a full-screen background and a title near the middle.
		Gui("LoadingBg", 0, 0, 960, 640).AddComponent<Loading>();
		Gui("LoadingTitle", 330, 280, 300, 80).AddComponent<Loading>();

		// The buttons: the tab row of the Body page, equip, the purchase dialog and Game Center.
		Button<ChooseBodyButton>("ChooseBodyButton", 20, 560, 140, 60);
		Button<ChooseBoosterButton>("ChooseBoosterButton", 170, 560, 140, 60);
		Button<ChooseMainWeaponButton>("ChooseMainWeaponButton", 320, 560, 140, 60);
		Button<ChooseSubWeaponAButton>("ChooseSubWeaponAButton", 20, 490, 140, 60);
		Button<ChooseSubWeaponBButton>("ChooseSubWeaponBButton", 170, 490, 140, 60);
		Button<ChooseCoreButton>("ChooseCoreButton", 320, 490, 140, 60);
		// The equip button alone gets a third texture, for its equipped state.
		Button<EquipButton>("EquipButton", 20, 280, 160, 60).equippedTexture = new Texture("EquipButton equipped", 160, 60);
		// Yes and No share the row at y 280 with the equip button, to its right.
		Button<BuyYesButton>("BuyYesButton", 200, 280, 120, 60);
		Button<BuyNoButton>("BuyNoButton", 340, 280, 120, 60);
		// These three buttons sit 100 pixels apart along the bottom right, at x 660, 760 and 860.
		Button<DicussButton>("DicussButton", 660, 20, 80, 80);
		Button<LeaderboardButton>("LeaderboardButton", 760, 20, 80, 80);
		Button<GCShowAchievementButton>("GCShowAchievementButton", 860, 20, 80, 80);

		// The map page: three slots (the last is the chosen map), the globe, its light, line and point.
		factory.mapTextures = new Texture[] { new Texture("Jungle", 300, 120), new Texture("SeaBase", 300, 120), new Texture("FrontLine", 300, 120) };
		factory.mapSlots = new GUITexture[3];
		for (int i = 0; i < 3; ++i) {
			// The map slots sit at y 420, 280 and 140. The first two get resizePercent 60 and the
			// third keeps the component's default.
			GameObject slot = Gui("MapSlot" + (i + 1), 120, 420 - i * 140, 300, 120);
			MapSlot mapSlot = slot.AddComponent<MapSlot>();
			if (i < 2) {
				mapSlot.resizePercent = 60f;
			}
			factory.mapSlots[i] = slot.guiTexture;
		}
		// The light's rect, 110,130 sized 320 by 140, frames the third slot, 120,140 sized 300 by
		// 120, with a 10-pixel margin on every side.
		Gui("MapSlotLight", 110, 130, 320, 140).AddComponent<MapSlotLight>();
		GameObject earth = Gui("EarthIcon", 560, 160, 360, 360);
		EarthIcon earthIcon = earth.AddComponent<EarthIcon>();
		// The globe textures, the line textures below and the three point positions all follow the
		// same order as mapTextures: Jungle, SeaBase, FrontLine.
		earthIcon.earthTextures = new Texture[] { new Texture("Earth Jungle", 360, 360), new Texture("Earth SeaBase", 360, 360), new Texture("Earth FrontLine", 360, 360) };
		factory.earthIcon = earth.guiTexture;
		// The light's rect is the globe's rect grown by 20 pixels on each side.
		Gui("EarthLight", 540, 140, 400, 400).AddComponent<EarthLight>();
		// The line and the point hang from the globe's top-left corner, their insets measured downward.
		GameObject line = Gui("MapLine", 0, 0, 100, 20);
		// 560/960 and 520/640 are the globe's left edge (x 560) and top edge (160 + 360 = 520) as
		// screen fractions.
		line.transform.position = new Vector3(560f / 960, 520f / 640, 0);
		MapLine mapLine = line.AddComponent<MapLine>();
		mapLine.lineTextures = new Texture[] { new Texture("Line Jungle", 120, 20), new Texture("Line SeaBase", 160, 20), new Texture("Line FrontLine", 200, 20) };
		mapLine.linePos = new Vector2(-100, 180);
		line.AddComponent<CustomGUITexture>();
		factory.mapLine = line.guiTexture;
		GameObject point = Gui("EarthPoint", 0, 0, 32, 32);
		// The point shares the line's anchor at the globe's corner. Its per-map offsets come from
		// pos.
		point.transform.position = line.transform.position;
		EarthPoint earthPoint = point.AddComponent<EarthPoint>();
		earthPoint.pos = new Vector2[] { new Vector2(100, 200), new Vector2(200, 120), new Vector2(280, 160) };
		point.AddComponent<CustomGUITexture>();
		factory.earthPoint = point.guiTexture;

		// The labels that follow the factory state.
		Label<ChooseRobotLabel>("ChooseRobotLabel", 20, 600, 300, 40);
		// The title background is a full-width strip from y 590 to the top. The second background
		// covers the right panel from x 540, behind the selection slots that start at x 560.
		Label<ChooseRobotBg>("ChooseRobotTitleBg", 0, 590, 960, 50).isTitle = true;
		Label<ChooseRobotBg>("ChooseRobotBg", 540, 0, 420, 590);
		// The map and auto-aim titles use exactly the same rect as ChooseRobotLabel.
		Label<ChooseMapTitle>("ChooseMapTitle", 20, 600, 300, 40);
		Label<ChooseAutoAimTitle>("ChooseAutoAimTitle", 20, 600, 300, 40);

		// The achievements screen: previous, current and next.
		factory.achDisplaySlots = new GameObject[3];
		for (int i = 0; i < 3; ++i) {
			// Each entry is 300 pixels apart, at x 40, 340 and 640. The description sits below the
			// icon, and the achieved mark sits 70 pixels to its right.
			GameObject slot = Gui("AchSlot" + (i + 1), 40 + i * 300, 260, 64, 64);
			GameObject desc = Gui("AchSlotDesc" + (i + 1), 40 + i * 300, 180, 280, 64);
			GameObject mark = Gui("AchSlotAchieved" + (i + 1), 110 + i * 300, 260, 64, 64);
			// The description and the mark are parented under the slot object, which holds the
			// AchDisplaySlot that references both.
			desc.transform.parent = slot.transform;
			mark.transform.parent = slot.transform;
			AchDisplaySlot achSlot = slot.AddComponent<AchDisplaySlot>();
			achSlot.descLabel = desc.guiTexture;
			achSlot.achievedMark = mark.guiTexture;
			factory.achDisplaySlots[i] = slot;
		}
	}

	/// The progress object: IronSlaysMain with its DisplayBoard prefab (the banner of an achievement).
	public static IronSlaysMain BuildMain(GameObject go)
	{
		go.tag = "IronSlaysMain";
		IronSlaysMain main = go.AddComponent<IronSlaysMain>();
		// Both flags are on, so the same object is told to load and to save.
		main.loadData = true;
		main.saveData = true;

		GameObject board = Engine.Prefab("AchievementBoard");
		GUITexture icon = board.AddComponent<GUITexture>();
		// The icon's rect, 280,500 sized 64 by 64, ends at x 344. The description therefore starts
		// 6 pixels to its right, at x 350.
		icon.pixelInset = new Rect(280, 500, 64, 64);
		GameObject desc = new GameObject("AchievementBoardDesc");
		desc.transform.parent = board.transform;
		GUITexture descLabel = desc.AddComponent<GUITexture>();
		descLabel.pixelInset = new Rect(350, 500, 320, 64);
		board.AddComponent<DisplayBoard>().descLabel = descLabel;
		// The board built here becomes the main object's displayObject.
		main.displayObject = board;
		return main;
	}

	/// The part catalog: RobotSelection with every part, spec icon, achievement and mall product.
	/// Bodies: free, bought with money, unlocked by achievement 0. Boosters: 1, 2 and 3 slots free or
	/// bought, and a 3-slot one sold in the item mall (product 0; product 1 is a money pack).
	public static RobotSelection BuildCatalog(GameObject go)
	{
		go.tag = "RobotSelection";
		RobotSelection selection = go.AddComponent<RobotSelection>();

		// The arguments are name, armor, speed, power, buyMoney and achievementId. Only Standard
		// starts enabled: Heavy costs 5000 and Light waits on achievement 0, "Kill 10".
		selection.attrBodyArray = new RobotSelection.AttrBody[] {
			BodyPart("Body Standard", 3, 2, 2, 0, -1),
			BodyPart("Body Heavy", 5, 1, 2, 5000, -1),
			BodyPart("Body Light", 2, 4, 3, 0, 0),
		};
		// The arguments are name, slot, speed, type, buyMoney and itemMallId. Single and Twin
		// start enabled, Triple costs 2000, and Mall points at product 0, "equip3", titled
		// "Booster Mall".
		selection.attrBoosterArray = new RobotSelection.AttrBooster[] {
			BoosterPart("Booster Single", 1, 1, Booster.BoosterType.TypeA, 0, -1),
			BoosterPart("Booster Twin", 2, 1, Booster.BoosterType.TypeB, 0, -1),
			BoosterPart("Booster Triple", 3, 2, Booster.BoosterType.TypeC, 2000, -1),
			BoosterPart("Booster Mall", 3, 3, Booster.BoosterType.TypeA, 0, 0),
		};
		// Gun power and sword stats are computed from these enum values in MainWeaponPart. Only
		// the Cannon, at 3000, starts locked.
		selection.attrMainWeaponArray = new RobotSelection.AttrMainWeapon[] {
			MainWeaponPart("Rifle", Gun.GunType.TypeA, RobotSelection.SwordType.ShortSword, 0),
			MainWeaponPart("Blaster", Gun.GunType.TypeB, RobotSelection.SwordType.MediumSword, 0),
			MainWeaponPart("Cannon", Gun.GunType.TypeC, RobotSelection.SwordType.LongSword, 3000),
		};
		// The blaster fires three bullets 30 degrees wide.
		selection.attrMainWeaponArray[1].gunProperty.bulletNum = 3;
		// This overrides GunAttr's defaults of 1 bullet and an angle of 10.
		selection.attrMainWeaponArray[1].gunProperty.angle = 30;
		// The sub-weapons take no price, and the part builders enable each of them.
		selection.attrSubWeaponAArray = new RobotSelection.AttrSubWeaponA[] {
			SubWeaponAPart("Left Pod", Gun.GunType.TypeA, Gun.GunDir.DirA),
			SubWeaponAPart("Left Missile", Gun.GunType.TypeB, Gun.GunDir.DirB),
		};
		selection.attrSubWeaponBArray = new RobotSelection.AttrSubWeaponB[] {
			SubWeaponBPart("Right Pod", Gun.GunType.TypeA, Gun.GunDir.DirA),
			SubWeaponBPart("Right Missile", Gun.GunType.TypeB, Gun.GunDir.DirC),
		};
		// The CorePart argument order is armor, power, speed, unlike BodyPart's armor, speed,
		// power. Basic is free and Power costs 1500.
		selection.attrCoreArray = new RobotSelection.AttrCore[] {
			CorePart("Core Basic", 1, 1, 1, 0),
			CorePart("Core Power", 1, 3, 0, 1500),
		};

		// Each category lists two spec icon types, one for each of the two spec title rows.
		selection.bodySpecIcons = new RobotSelection.SpecIconType[] { RobotSelection.SpecIconType.NA, RobotSelection.SpecIconType.NA };
		selection.boosterSpecIcons = new RobotSelection.SpecIconType[] { RobotSelection.SpecIconType.Slot, RobotSelection.SpecIconType.Terrain };
		selection.mainWeaponSpecIcons = new RobotSelection.SpecIconType[] { RobotSelection.SpecIconType.Bullet, RobotSelection.SpecIconType.Sword };
		selection.subWeaponASpecIcons = new RobotSelection.SpecIconType[] { RobotSelection.SpecIconType.Bullet, RobotSelection.SpecIconType.Direction };
		selection.subWeaponBSpecIcons = new RobotSelection.SpecIconType[] { RobotSelection.SpecIconType.Bullet, RobotSelection.SpecIconType.Direction };
		selection.coreSpecIcons = new RobotSelection.SpecIconType[] { RobotSelection.SpecIconType.NA, RobotSelection.SpecIconType.NA };
		// This list covers every spec icon type the category lists above use.
		RobotSelection.SpecIconType[] specTypes = {
			RobotSelection.SpecIconType.Bullet, RobotSelection.SpecIconType.Direction, RobotSelection.SpecIconType.NA,
			RobotSelection.SpecIconType.Slot, RobotSelection.SpecIconType.Sword, RobotSelection.SpecIconType.Terrain
		};
		selection.specIconArray = new RobotSelection.SpecIcon[specTypes.Length];
		for (int i = 0; i < specTypes.Length; ++i) {
			RobotSelection.SpecIcon icon = new RobotSelection.SpecIcon();
			icon.specIconType = specTypes[i];
			// Texture 0 is 160 by 40, the size of a spec title slot. Textures 1 to 3 are 50 by 40,
			// the size of a spec icon slot.
			icon.textures = new Texture[] {
				new Texture("Spec " + specTypes[i], 160, 40), new Texture(specTypes[i] + " 1", 50, 40),
				new Texture(specTypes[i] + " 2", 50, 40), new Texture(specTypes[i] + " 3", 50, 40)
			};
			selection.specIconArray[i] = icon;
		}

		// counter is the count to reach; for example, "Game Over 5" needs 5 game overs for 1000
		// money. Entry 0 is the achievement Body Light's achievementId points to.
		selection.achievementArray = new RobotSelection.AchievementProperty[] {
			Achievement("Kill 10", RobotSelection.AchType.KillCount, RobotSelection.AchMapType.Undefined, RobotSelection.AchMethodType.Undefined, RobotSelection.AchTargetType.Undefined, 10, 1000, "kill10"),
			Achievement("Jungle Sword Boss", RobotSelection.AchType.KillCount, RobotSelection.AchMapType.Jungle, RobotSelection.AchMethodType.Sword, RobotSelection.AchTargetType.Boss, 1, 500, "jungleswordboss"),
			Achievement("Game Over 1", RobotSelection.AchType.GameOver, RobotSelection.AchMapType.Undefined, RobotSelection.AchMethodType.Undefined, RobotSelection.AchTargetType.Undefined, 1, 300, "gameover1"),
			Achievement("Game Over 5", RobotSelection.AchType.GameOver, RobotSelection.AchMapType.Undefined, RobotSelection.AchMethodType.Undefined, RobotSelection.AchTargetType.Undefined, 5, 1000, "gameover5"),
			Achievement("Mall 1", RobotSelection.AchType.PurchaseItemMall, RobotSelection.AchMapType.Undefined, RobotSelection.AchMethodType.Undefined, RobotSelection.AchTargetType.Undefined, 1, 0, "mall1"),
			Achievement("Mall 3", RobotSelection.AchType.PurchaseItemMall, RobotSelection.AchMapType.Undefined, RobotSelection.AchMethodType.Undefined, RobotSelection.AchTargetType.Undefined, 3, 2000, "mall3"),
		};

		// Each identifier is the part after ItemMallManager.productPrefix of one of its products.
		selection.itemmallArray = new RobotSelection.ItemMallProductProperty[] {
			MallProduct("equip3", "Booster Mall", false, 0.99f),
			MallProduct("money150000", "Money pack", true, 1.99f),
		};
		return selection;
	}

	private static Texture[] SlotTextures(string name)
	{
		// A single texture sized like a selection slot, 360 by 100.
		return new Texture[] { new Texture(name, 360, 100) };
	}

	private static RobotSelection.AttrBody BodyPart(string name, int armor, int speed, int power, int buyMoney, int achievementId)
	{
		RobotSelection.AttrBody attr = new RobotSelection.AttrBody();
		attr.textures = SlotTextures(name);
		attr.subTitleTexture = new Texture(name + " title", 360, 60);
		// Each body has two prefabs: displayBody, the bare display model, and body, the playable
		// one.
		attr.displayBody = BodyPrefab(name, false);
		attr.body = BodyPrefab(name, true);
		attr.armor = armor;
		attr.speed = speed;
		attr.power = power;
		attr.buyMoney = buyMoney;
		attr.achievementId = achievementId;
		// A part is enabled only if it is free and needs no achievement. Standard (0, -1) gives
		// true, Heavy (5000, -1) gives false, and Light (0, 0) gives false.
		attr.enabled = (buyMoney == 0 && achievementId < 0);
		return attr;
	}

	private static RobotSelection.AttrBooster BoosterPart(string name, int slot, int speed, Booster.BoosterType type, int buyMoney, int itemMallId)
	{
		RobotSelection.AttrBooster attr = new RobotSelection.AttrBooster();
		attr.textures = SlotTextures(name);
		attr.subTitleTexture = new Texture(name + " title", 360, 60);
		attr.booster = BoosterPrefab(name);
		attr.slot = slot;
		attr.speed = speed;
		attr.type = type;
		attr.buyMoney = buyMoney;
		attr.itemMallId = itemMallId;
		// The same rule as for bodies, with the item mall id taking the achievement's place.
		// Booster Mall (0, 0) therefore starts disabled.
		attr.enabled = (buyMoney == 0 && itemMallId < 0);
		return attr;
	}

	private static RobotSelection.GunAttrProperty GunAttr(int power, float freq)
	{
		// All guns share these defaults: cooldown increase 10, cooldown use 25, angle 10 and a
		// single bullet. Only power and freq vary.
		RobotSelection.GunAttrProperty gun = new RobotSelection.GunAttrProperty();
		gun.power = power;
		gun.freq = freq;
		gun.coolDownInc = 10f;
		gun.coolDownUsage = 25f;
		gun.angle = 10f;
		gun.bulletNum = 1;
		return gun;
	}

	private static RobotSelection.AttrMainWeapon MainWeaponPart(string name, Gun.GunType type, RobotSelection.SwordType sword, int buyMoney)
	{
		RobotSelection.AttrMainWeapon attr = new RobotSelection.AttrMainWeapon();
		attr.textures = SlotTextures(name);
		attr.subTitleTexture = new Texture(name + " title", 360, 60);
		attr.gun = GunPrefab(name, false);
		// Gun power is the gun type's underlying enum value, and every main weapon fires with freq
		// 0.2.
		attr.gunProperty = GunAttr((int)type, 0.2f);
		attr.swordProperty = new RobotSelection.SwordProperty();
		attr.swordProperty.sword = SwordPrefab(name + " Sword");
		// Sword power is twice, and attack range four times, the sword type's underlying value.
		attr.swordProperty.power = 2 * (int)sword;
		attr.swordProperty.attackRange = 4f * (int)sword;
		attr.type1 = type;
		attr.type2 = sword;
		attr.buyMoney = buyMoney;
		// Main weapons have no unlock rule beyond price.
		attr.enabled = (buyMoney == 0);
		return attr;
	}

	private static RobotSelection.AttrSubWeaponA SubWeaponAPart(string name, Gun.GunType type, Gun.GunDir dir)
	{
		RobotSelection.AttrSubWeaponA attr = new RobotSelection.AttrSubWeaponA();
		attr.textures = SlotTextures(name);
		attr.subTitleTexture = new Texture(name + " title", 360, 60);
		// Sub-weapons use shoulder gun prefabs, fire with power 1 and freq 1, and are always
		// enabled. The A and B builders differ only in the type they fill.
		attr.subWeapon = GunPrefab(name, true);
		attr.gunProperty = GunAttr(1, 1f);
		attr.type1 = type;
		attr.type2 = dir;
		attr.enabled = true;
		return attr;
	}

	private static RobotSelection.AttrSubWeaponB SubWeaponBPart(string name, Gun.GunType type, Gun.GunDir dir)
	{
		RobotSelection.AttrSubWeaponB attr = new RobotSelection.AttrSubWeaponB();
		attr.textures = SlotTextures(name);
		attr.subTitleTexture = new Texture(name + " title", 360, 60);
		attr.subWeapon = GunPrefab(name, true);
		attr.gunProperty = GunAttr(1, 1f);
		attr.type1 = type;
		attr.type2 = dir;
		attr.enabled = true;
		return attr;
	}

	private static RobotSelection.AttrCore CorePart(string name, int armor, int power, int speed, int buyMoney)
	{
		RobotSelection.AttrCore attr = new RobotSelection.AttrCore();
		attr.textures = SlotTextures(name);
		attr.subTitleTexture = new Texture(name + " title", 360, 60);
		attr.armor = armor;
		attr.power = power;
		attr.speed = speed;
		attr.buyMoney = buyMoney;
		// Cores, like main weapons, are locked only by price.
		attr.enabled = (buyMoney == 0);
		return attr;
	}

	private static RobotSelection.AchievementProperty Achievement(string name, RobotSelection.AchType type, RobotSelection.AchMapType map, RobotSelection.AchMethodType method, RobotSelection.AchTargetType target, int counter, int rewardMoney, string gameCenterId)
	{
		RobotSelection.AchievementProperty ach = new RobotSelection.AchievementProperty();
		ach.type = type;
		ach.map = map;
		ach.method = method;
		ach.target = target;
		ach.counter = counter;
		// The icon is 64 by 64, the size of the achievement slots and the board icon. The
		// description is 280 by 64, the size of AchSlotDesc.
		ach.icon = new Texture(name + " icon", 64, 64);
		ach.desc = new Texture(name + " desc", 280, 64);
		ach.rewardMoney = rewardMoney;
		ach.gameCenterAchievementIdentifier = gameCenterId;
		return ach;
	}

	private static RobotSelection.ItemMallProductProperty MallProduct(string identifier, string title, bool consumable, float price)
	{
		RobotSelection.ItemMallProductProperty product = new RobotSelection.ItemMallProductProperty();
		// The identifier is the product name without ItemMallManager.productPrefix, as the catalog
		// comment above notes.
		product.requestProductIdentifier = identifier;
		product.requestProductTitle = title;
		product.requestProductIsConsumable = consumable;
		product.requestProductPrice = price;
		return product;
	}

	/// A GUITexture object with a blank texture of its own name, at a rect in screen pixels.
	private static GameObject Gui(string name, float x, float y, float width, float height)
	{
		GameObject go = new GameObject(name);
		GUITexture gui = go.AddComponent<GUITexture>();
		// The texture is named after the object and sized to the rect, with the float sizes
		// truncated to int.
		gui.texture = new Texture(name, (int)width, (int)height);
		gui.pixelInset = new Rect(x, y, width, height);
		return go;
	}

	private static GUITexture Selection(string name, SelectionSlot.SelectionType type, float x, float y, float width, float height)
	{
		GameObject go = Gui(name, x, y, width, height);
		// The returned GUITexture is what the factory's slot and spec arrays hold.
		go.AddComponent<SelectionSlot>().selectionType = type;
		return go.guiTexture;
	}

	private static T Label<T>(string name, float x, float y, float width, float height) where T : CustomLabel
	{
		return Gui(name, x, y, width, height).AddComponent<T>();
	}

	private static T Button<T>(string name, float x, float y, float width, float height) where T : CustomButtonTextures
	{
		GameObject go = Gui(name, x, y, width, height);
		T button = go.AddComponent<T>();
		// The blank texture Gui made becomes the normal state. A second texture named "<name>
		// touched" is added for the pressed state.
		button.normalTexture = go.guiTexture.texture;
		button.touchedTexture = new Texture(name + " touched", (int)width, (int)height);
		// Every button gets its own AudioSource with the "button" clip.
		go.AddComponent<AudioSource>().clip = new AudioClip("button");
		return button;
	}

	/// A stat bar of ten points, hidden off the part pages as the costs are.
	private static void Bar(string name, float y)
	{
		GameObject bar = new GameObject(name);
		// The bar is flagged as a cost through Money, which is how it is hidden off the part pages
		// along with the costs.
		bar.AddComponent<Money>().isCost = true;
		BarPoints points = bar.AddComponent<BarPoints>();
		points.points = new GUITexture[10];
		for (int i = 0; i < 10; ++i) {
			// The ten points, each 12 wide, step by 16 from x 20, leaving a 4-pixel gap. They are
			// parented under the bar.
			GameObject point = Gui(name + (i + 1), 20 + i * 16, y, 12, 20);
			point.transform.parent = bar.transform;
			points.points[i] = point.guiTexture;
		}
	}

	/// A number of seven digits (MAX_MONEY has seven), hidden until its first UpdateNumber.
	public static DisplayNumbers Numbers(string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		DisplayNumbers numbers = go.AddComponent<DisplayNumbers>();
		numbers.numberTextures = new Texture[10];
		for (int i = 0; i < 10; ++i) {
			// Texture i is named for digit i, so the array index equals the digit value.
			numbers.numberTextures[i] = new Texture(i.ToString(), 40, 40);
		}
		numbers.digits = new GUITexture[7];
		for (int i = 0; i < 7; ++i) {
			// The seven digit objects step by 40 pixels and all share the name "<name> digit".
			// Each is disabled and parented under the number object.
			GameObject digit = Gui(name + " digit", x + i * 40, y, 40, 40);
			digit.guiTexture.enabled = false;
			digit.transform.parent = go.transform;
			numbers.digits[i] = digit.guiTexture;
		}
		return numbers;
	}

	// The stage levels 1-3 (Jungle, SeaBase, FrontLine) and the robot part prefabs the catalog holds.

	/// A stage: the robot spawns at the origin, mobs come from six spawn points 14 units around it.
	private static void BuildStage(int level)
	{
		GameObject go = new GameObject("StartStage");
		StartStage stage = go.AddComponent<StartStage>();
		// The map type is the enum member whose value is the level number.
		stage.mapType = (RobotSelection.AchMapType)level;
		// Levels 1, 2 and 3 allow 5, 6 and 7 mobs at once.
		stage.maxMobCount = 4 + level;
		// Each stage builds its own catalog and progress object from Engine prefabs instead of
		// using the factory's scene objects.
		stage.robotSelection = BuildCatalog(Engine.Prefab("RobotSelection")).gameObject;
		stage.ironSlaysMain = BuildMain(Engine.Prefab("IronSlaysMain")).gameObject;

		GameObject pivot = new GameObject("CameraPivot");
		pivot.AddComponent<FollowTransform>();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// The camera is a child of the pivot, 14 up and 10 back, pitched 55 degrees down. The
		// pivot carries FollowTransform.
		camera.transform.position = new Vector3(0, 14, -10);
		camera.transform.rotation = Quaternion.Euler(55, 0, 0);
		camera.transform.parent = pivot.transform;

		// The HUD: sticks at the bottom corners, HP cells and the scores at the top, slots beside the right stick.
		GameObject sticks = new GameObject("DualJoysticks");
		// StageGui anchors at a screen fraction. The left stick sits at the bottom-left corner, 40
		// pixels in.
		GameObject leftStick = StageGui("LeftJoystick", 0, 0, new Rect(40, 40, 160, 160), true);
		leftStick.AddComponent<Joystick>();
		leftStick.transform.parent = sticks.transform;
		// Anchored at the bottom-right, the inset x of -200 plus the width of 160 puts the right
		// stick's edge 40 pixels from the screen edge.
		GameObject rightStick = StageGui("RightJoystick", 1, 0, new Rect(-200, 40, 160, 160), true);
		rightStick.AddComponent<Joystick>();
		rightStick.transform.parent = sticks.transform;

		GameObject hpBar = new GameObject("HpBar");
		Texture hpFull = new Texture("HpFull", 24, 24);
		Texture hpEmpty = new Texture("HpEmpty", 24, 24);
		for (int i = 0; i < 10; ++i) {
			// Anchored at the top-left, each cell is 24 pixels at y -50, ending 26 below the top.
			// The cells step by 28 from x 20, and all start with the empty texture.
			GameObject cell = StageGui("HpCell" + (i + 1), 0, 1, new Rect(20 + i * 28, -50, 24, 24), true);
			HpCell hpCell = cell.AddComponent<HpCell>();
			hpCell.index = i;
			hpCell.fullTexture = hpFull;
			hpCell.emptyTexture = hpEmpty;
			cell.guiTexture.texture = hpEmpty;
			cell.transform.parent = hpBar.transform;
		}

		// The score uses Gui's plain pixel rects rather than a screen-fraction anchor.
		stage.displayScore = Numbers("Score", 660, 580).gameObject;
		GameObject scores = new GameObject("PlayerScores");
		scores.tag = "PlayerScores";
		scores.AddComponent<GUIText>();
		scores.AddComponent<PlayerScores>();
		// Both slots start disabled, at x -300 to -220 from the right edge, just left of the right
		// stick at -200, on rows y 40 and 130.
		stage.slot1 = StageGui("slot1", 1, 0, new Rect(-300, 40, 80, 80), false);
		stage.slot2 = StageGui("slot2", 1, 0, new Rect(-300, 130, 80, 80), false);

		GameObject battleStart = new GameObject("BattleStartScene");
		// Anchored at the center, an inset of -240,-60 with a size of 480 by 120 centers the
		// banner exactly. It starts disabled.
		StageGui("BattleStart", 0.5f, 0.5f, new Rect(-240, -60, 480, 120), false).transform.parent = battleStart.transform;
		// Unlike the banner, both loading images start enabled.
		StageGui("LoadingBg", 0, 0, new Rect(0, 0, 960, 640), true).AddComponent<Loading>();
		StageGui("LoadingTitle", 0.5f, 0.5f, new Rect(-200, -40, 400, 80), true).AddComponent<Loading>();

		// The arena: bounds, spawn points (one with a handle), pickups and a prop.
		// Two rings of four that touch neither each other nor the arena; the outer closes the inner's gaps.
		for (int i = 0; i < 8; ++i) {
			GameObject bound = new GameObject("OutOfBoundBox");
			// Even i gives the inner ring at 150 and odd i the outer ring at 350, 45 degrees
			// apart. With radius 100, the inner spheres keep from 50 units of the center outward.
			// The closest pair of centers, one inner and one outer, is about 266 apart, more than
			// the 200 at which they would touch.
			bound.transform.position = Quaternion.Euler(0, 45 * i, 0) * new Vector3(0, 0, i % 2 == 0 ? 150 : 350);
			StageCollider(bound, 100, true);
			bound.AddComponent<OutOfBoundBox>();
		}

		// Each spawn point has a handle whose marker shows while the point's mob lives.
		GameObject spawnEffect = StageEffect("SpawnEffect");
		for (int i = 0; i < 6; ++i) {
			GameObject point = new GameObject("SpawnPoint" + (i + 1));
			point.tag = "SpawnPoint";
			// The points sit 60 degrees apart on a circle of 14. The extra 180 degrees turns each
			// one to face the origin.
			point.transform.position = Quaternion.Euler(0, 60 * i, 0) * new Vector3(0, 0, 14);
			point.transform.rotation = Quaternion.Euler(0, 60 * i + 180, 0);
			SpawnPoint spawnPoint = point.AddComponent<SpawnPoint>();
			spawnPoint.spawnEffect = spawnEffect;
			spawnPoint.mobHandle = new GameObject("MobHandle" + (i + 1));
			GameObject marker = new GameObject("MobMarker" + (i + 1));
			marker.AddComponent<MeshRenderer>();
			marker.transform.parent = spawnPoint.mobHandle.transform;
			spawnPoint.mobHandle.AddComponent<MobHandle>();
		}

		GameObject waves = new GameObject("SpawnWave");
		SpawnWave spawnWave = waves.AddComponent<SpawnWave>();
		// Two Mob prefabs and one Boss prefab make up the list.
		spawnWave.mobs = new GameObject[] { MobPrefab("Mob", false), MobPrefab("Mob", false), MobPrefab("Boss", true) };
		spawnWave.waves = new SpawnWave.WaveProperty[] { new SpawnWave.WaveProperty(), new SpawnWave.WaveProperty() };
		// Wave 0 brings 2 mobs at time 4. Wave 1 brings 2 + level mobs at time 10: 3, 4 or 5 for
		// levels 1 to 3.
		spawnWave.waves[0].timeToSpawn = 4;
		spawnWave.waves[0].numOfMob = 2;
		spawnWave.waves[1].timeToSpawn = 10;
		spawnWave.waves[1].numOfMob = 2 + level;

		// The arguments are value, value2 and time. For example, Explode has value 12, value2 10
		// and time 1, while the other two have value 1, value2 0 and time 10.
		StageItem("ItemCoolDown", new Vector3(6, 0, 6), StartStage.BuffType.CoolDown, 1, 0, 10);
		StageItem("ItemExplode", new Vector3(-6, 0, 6), StartStage.BuffType.Explode, 12, 10, 1);
		StageItem("ItemFirePower", new Vector3(0, 0, -7), StartStage.BuffType.FirePower, 1, 0, 10);

		GameObject props = new GameObject("Props");
		GameObject crate = new GameObject("Crate");
		// A crate two units high, its collider at its middle.
		crate.transform.position = new Vector3(7, 1, -5);
		crate.transform.parent = props.transform;
		crate.AddComponent<MeshRenderer>();
		crate.AddComponent<Animation>().AddClip("broken", 1);
		StageCollider(crate, 1, true);
		crate.AddComponent<Props>();
	}

	/// The robot body with the bones the scripts attach parts to: with stage true the playable prefab
	/// (Player and its controls), else the factory's display model.
	public static GameObject BodyPrefab(string name, bool stage)
	{
		GameObject body = Engine.Prefab(name);
		// The spine ends 1 + 0 + 0.2 = 1.2 above the root, so the booster bone at +0.2 sits at
		// 1.4. That is the height the booster collider's -1.4 offset brings back to the root's
		// height.
		Transform spine = StageBone(StageBone(StageBone(body.transform, "Bip001", new Vector3(0, 1, 0)), "Bip001 Pelvis", Vector3.zero), "Bip001 Spine", new Vector3(0, 0.2f, 0));
		StageBone(spine, "Bip001 Z Booster", new Vector3(0, 0.2f, -0.5f));
		StageBone(spine, "ShouldergunL", new Vector3(-0.5f, 0.5f, 0));
		StageBone(spine, "ShouldergunR", new Vector3(0.5f, 0.5f, 0));
		Transform neck = StageBone(spine, "Bip001 Neck", new Vector3(0, 0.4f, 0));
		// The right arm runs clavicle, upper arm, forearm, hand, with GunTip01 0.5 in front of the
		// hand. The left arm has no hand bone.
		Transform hand = StageBone(StageBone(StageBone(StageBone(neck, "Bip001 R Clavicle", new Vector3(0.3f, 0, 0)), "Bip001 R UpperArm", new Vector3(0.2f, -0.2f, 0)), "Bip001 R Forearm", new Vector3(0, -0.3f, 0.2f)), "Bip001 R Hand", new Vector3(0, 0, 0.2f));
		StageBone(hand, "GunTip01", new Vector3(0, 0, 0.5f));
		StageBone(StageBone(StageBone(neck, "Bip001 L Clavicle", new Vector3(-0.3f, 0, 0)), "Bip001 L UpperArm", new Vector3(-0.2f, -0.2f, 0)), "Bip001 L Forearm", new Vector3(0, -0.3f, 0.2f));
		StageBone(body.transform, "Mesh", Vector3.zero).gameObject.AddComponent<MeshRenderer>();
		// The display model returns here with bones and mesh only: no tag, animation, collider or
		// scripts.
		if (!stage) {
			return body;
		}

		// The tag must be set before StageCollider, which picks a CharacterController only for the
		// Player, Mob and Boss tags.
		body.tag = "Player";
		StageBone(body.transform, "Shadow", Vector3.zero).gameObject.AddComponent<Projector>();
		Animation animation = body.AddComponent<Animation>();
		animation.AddClip("idle", 1);
		animation.AddClip("run", 1);
		animation.AddClip("hit", 0.5f);
		// The attack clip takes its name from Player.attack_anim, the same field Player itself
		// holds.
		animation.AddClip(Player.attack_anim, 0.5f);
		StageCollider(body, 1, false);
		body.AddComponent<CameraRelativeControl>();
		body.AddComponent<AnimationController>();
		Player player = body.AddComponent<Player>();
		// The player's effects stay parked inactive until a hit or the explosion.
		player.hitEffect = StageEffect(name + " Hit");
		// Both effects are prefab objects set inactive straight after creation.
		player.hitEffect.active = false;
		player.DestroyEffect = StageEffect(name + " Explode");
		player.DestroyEffect.active = false;
		return body;
	}

	/// A booster; its collider sits on a child tagged "Booster", low behind the back (the booster hangs
	/// 1.4 up), so a mob coming from behind touches it before the body.
	public static GameObject BoosterPrefab(string name)
	{
		GameObject booster = Engine.Prefab(name);
		booster.AddComponent<MeshRenderer>();
		booster.AddComponent<Booster>();
		// The collider child sits 1.4 down and 0.7 back from the booster's origin, where the
		// trigger has a radius of 0.8.
		GameObject hit = StageBone(booster.transform, "BoosterCollider", new Vector3(0, -1.4f, -0.7f)).gameObject;
		hit.tag = "Booster";
		StageCollider(hit, 0.8f, true);
		return booster;
	}

	/// A main gun (child "Fire") or, with shoulder true, a shoulder gun (child "GunFire"), with its
	/// bullet and the bursting super bullet.
	public static GameObject GunPrefab(string name, bool shoulder)
	{
		GameObject gun = Engine.Prefab(name);
		gun.AddComponent<MeshRenderer>();
		// The muzzle child is "GunFire" for shoulder guns and "Fire" for main guns, 0.5 in front
		// of the gun's origin in both cases.
		StageBone(gun.transform, shoulder ? "GunFire" : "Fire", new Vector3(0, 0, 0.5f)).gameObject.AddComponent<MeshRenderer>();
		Gun gunScript = gun.AddComponent<Gun>();
		// The plain bullet has an effect range of 0, while the super bullet has 3.
		gunScript.gunProperty.bullet = StageBullet(name + " Bullet", 0);
		gunScript.gunProperty.bullet_super = StageBullet(name + " Super Bullet", 3);
		return gun;
	}

	/// A sword with its trail and swing sound.
	public static GameObject SwordPrefab(string name)
	{
		GameObject sword = Engine.Prefab(name);
		sword.tag = "Sword";
		sword.AddComponent<MeshRenderer>();
		sword.AddComponent<AudioSource>().clip = new AudioClip("swing");
		sword.AddComponent<Sword>();
		// The trail child sits one unit along the blade's forward axis. The sword gets no collider
		// here.
		StageBone(sword.transform, "TrailRender", new Vector3(0, 0, 1)).gameObject.AddComponent<TrailRenderer>();
		return sword;
	}

	private static GameObject MobPrefab(string name, bool boss)
	{
		GameObject mob = Engine.Prefab(name);
		// As in BodyPrefab, the tag comes before StageCollider so the mob gets a
		// CharacterController.
		mob.tag = boss ? "Boss" : "Mob";
		StageBone(mob.transform, "Mesh", Vector3.zero).gameObject.AddComponent<MeshRenderer>();
		Animation animation = mob.AddComponent<Animation>();
		animation.AddClip("run", 1);
		animation.AddClip("hitted", 0.3f);
		animation.AddClip("idle", 1);
		animation.AddClip("die", 0.5f);
		StageCollider(mob, boss ? 1.5f : 0.8f, false);
		Mob01 mobScript = mob.AddComponent<Mob01>();
		mobScript.gravity = -1;
		// The boss is slower (1.5 against 2.5), takes 20 lives instead of 3, and scores 100
		// instead of 10.
		mobScript.speed = boss ? 1.5f : 2.5f;
		mobScript.rotationSpeed = 5;
		mobScript.lives = boss ? 20 : 3;
		mobScript.score = boss ? 100 : 10;
		mobScript.icon = new Texture(name + " icon", 32, 32);
		mobScript.hitEffect = StageEffect(name + " Hit");
		mobScript.explodeEffect = StageEffect(name + " Explode");
		return mob;
	}

	/// A bullet: Bullet on the root, the hit collider on a child tagged "Bullet".
	private static GameObject StageBullet(string name, float effectRange)
	{
		GameObject bullet = Engine.Prefab(name);
		bullet.AddComponent<Bullet>().effectRange = effectRange;
		GameObject hit = StageBone(bullet.transform, "Sphere00", Vector3.zero).gameObject;
		// "Bullet" is not a character tag, so StageCollider gives this child a plain trigger
		// collider.
		hit.tag = "Bullet";
		hit.AddComponent<MeshRenderer>();
		StageCollider(hit, 0.3f, true);
		return bullet;
	}

	private static void StageItem(string name, Vector3 position, StartStage.BuffType type, float value, int value2, float time)
	{
		GameObject go = new GameObject(name);
		// The tag is set before the collider. Like "Bullet", it is not a character tag, so the
		// item gets a plain trigger collider of radius 1.
		go.tag = "DropDownItem";
		go.transform.position = position;
		go.AddComponent<MeshRenderer>();
		StageCollider(go, 1, true);
		Item item = go.AddComponent<Item>();
		item.buffType = type;
		item.buffValue = value;
		item.buffValue2 = value2;
		item.buffTime = time;
		// The buff effect prefab is named after the buff type, for example "CoolDownEffect".
		item.playerBuffEffect = StageEffect(type + "Effect");
	}

	private static GameObject StageEffect(string name)
	{
		return Engine.Prefab(name);
	}

	private static Transform StageBone(Transform parent, string name, Vector3 localPosition)
	{
		GameObject bone = new GameObject(name);
		bone.transform.parent = parent;
		// The local position is set after parenting, so it is measured from the parent bone.
		bone.transform.localPosition = localPosition;
		return bone.transform;
	}

	private static void StageCollider(GameObject go, float radius, bool trigger)
	{
		Collider collider;
		// The collider kind follows the tag at the time of the call, so callers set the tag first.
		// An untagged crate gets a Collider, while a "Mob" gets a CharacterController. Either way
		// it receives the radius and trigger flag.
		if (go.tag == "Player" || go.tag == "Mob" || go.tag == "Boss") {
			collider = go.AddComponent<CharacterController>();
		}
		else {
			collider = go.AddComponent<Collider>();
		}
		collider.radius = radius;
		collider.isTrigger = trigger;
	}

	/// A GUITexture at a screen fraction plus an inset in pixels, with a blank texture of its name.
	private static GameObject StageGui(string name, float x, float y, Rect inset, bool enabled)
	{
		GameObject go = new GameObject(name);
		// x and y are screen fractions set as the position, and the inset adds pixel offsets from
		// that point. For example, (1, 0) is the bottom-right corner.
		go.transform.position = new Vector3(x, y, 0);
		GUITexture gui = go.AddComponent<GUITexture>();
		gui.texture = new Texture(name, (int)inset.width, (int)inset.height);
		gui.pixelInset = inset;
		gui.enabled = enabled;
		return go;
	}
}
