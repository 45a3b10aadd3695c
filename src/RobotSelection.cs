/*
 * Holds the inspector-set catalog of robot parts (bodies, boosters, main weapons, two sub-weapon
 * kinds, cores), plus spec icons, achievements and item-mall products, and tracks the chosen index
 * for each part slot. Slot indices are written one at a time through the setters or
 * SetSelectionId, or all at once by LoadSavedEquip, with -1 meaning an empty slot. Choosing a
 * booster clears the sub-weapon and core choices its slot count cannot hold. On Start it scans the
 * part arrays and builds two SpecialItem lists that map achievement ids and item-mall ids back to
 * a part index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RobotSelection : MonoBehaviour
{
	public bool isTest = false;
	
#region AttrData
	/// <summary>
	/// Numbering starts at 1, so ShortSword is 1, MediumSword 2 and LongSword 3; a default (zero)
	/// value matches none of these names.
	/// </summary>
	public enum SwordType
	{
		ShortSword = 1,
		MediumSword,
		LongSword,
	};
	
	[Serializable]
	public class SwordProperty
	{
		public GameObject sword;
		public int power;
		public float attackRange;
	}
	
	[Serializable]
	public class GunAttrProperty
	{
		public int power;
		public float freq;
		public float coolDownInc;
		public float coolDownUsage;
		public float angle;
		public int bulletNum;
	}
	
	/// <summary>
	/// One selectable body entry; the entries for the other part categories follow the same pattern
	/// of lock ids, textures, price and an enabled flag that starts false.
	/// </summary>
	[Serializable]
	public class AttrBody
	{
		/// <summary>
		/// The default -1 keeps the entry out of the lists built by SetSpecialItemList, which only
		/// registers ids of 0 or more.
		/// </summary>
		public int achievementId = -1;
		public int itemMallId = -1;
		
		public Texture[] textures;
		public Texture subTitleTexture;
		public GameObject displayBody, body;
		public int power, armor, speed;
		public bool enabled = false;
		public int buyMoney;
		/// <summary>
		/// Returns displayBody, not body, so callers that show a preview get the display object.
		/// </summary>
		public GameObject GetDisplay()
		{ return displayBody; }
		public void SetEnabled()
		{ enabled = true; }
	}
	
	[Serializable]
	public class AttrBooster
	{
		public int achievementId = -1;
		public int itemMallId = -1;
		
		public Texture[] textures;
		public Texture subTitleTexture;
		public GameObject booster;
		public int speed;
		/// <summary>
		/// Number of extra slots this booster opens; SetBoosterId uses it to decide which of
		/// sub-weapon A, sub-weapon B and core may stay equipped.
		/// </summary>
		public int slot;
		public Booster.BoosterType type;
		public bool enabled = false;
		public int buyMoney;
		public GameObject GetDisplay()
		{ return booster; }
		public void SetEnabled()
		{ enabled = true; }
	}
	
	[Serializable]
	public class AttrMainWeapon
	{
		public int achievementId = -1;
		public int itemMallId = -1;
		
		public Texture[] textures;
		public Texture subTitleTexture;
		public GameObject gun;
		/// <summary>
		/// A main weapon carries both gun and sword properties and types; nothing in this class
		/// chooses between them.
		/// </summary>
		public GunAttrProperty gunProperty;
		public SwordProperty swordProperty;
		public Gun.GunType type1;
		public SwordType type2;
		public bool enabled = false;
		public int buyMoney;
		public GameObject GetDisplay()
		{ return gun; }
		public void SetEnabled()
		{ enabled = true; }
	}
	
	[Serializable]
	public class AttrSubWeaponA
	{
		public int achievementId = -1;
		public int itemMallId = -1;
		
		public Texture[] textures;
		public Texture subTitleTexture;
		public GameObject subWeapon;
		public GunAttrProperty gunProperty;
		public Gun.GunType type1;
		public Gun.GunDir type2;
		public bool enabled = false;
		public int buyMoney;
		public GameObject GetDisplay()
		{ return subWeapon; }
		public void SetEnabled()
		{ enabled = true; }
	}
	
	[Serializable]
	public class AttrSubWeaponB
	{
		public int achievementId = -1;
		public int itemMallId = -1;
		
		public Texture[] textures;
		public Texture subTitleTexture;
		public GameObject subWeapon;
		public GunAttrProperty gunProperty;
		public Gun.GunType type1;
		public Gun.GunDir type2;
		public bool enabled = false;
		public int buyMoney;
		public GameObject GetDisplay()
		{ return subWeapon; }
		public void SetEnabled()
		{ enabled = true; }
	}
	
	[Serializable]
	public class AttrCore
	{
		public int achievementId = -1;
		public int itemMallId = -1;
		
		public Texture[] textures;
		public Texture subTitleTexture;
		public int power, armor, speed;
		public bool enabled = false;
		public int buyMoney;
		/// <summary>
		/// Cores have no display object, so callers must handle a null result.
		/// </summary>
		public GameObject GetDisplay()
		{ return null; }
		public void SetEnabled()
		{ enabled = true; }
	}
#endregion
	
#region SpecIcon
	public enum SpecIconType
	{
		Bullet,
		Direction,
		NA,
		Slot,
		Sword,
		Terrain,
	};
	
	[Serializable]
	public class SpecIcon
	{
		public SpecIconType specIconType;
		public Texture[] textures;
	}
	
	/// <summary>
	/// Per-category lists of icon types; each type is matched to its textures through GetSpecIcon.
	/// </summary>
	public SpecIconType[] bodySpecIcons, boosterSpecIcons, mainWeaponSpecIcons, subWeaponASpecIcons, subWeaponBSpecIcons, coreSpecIcons;
	public SpecIcon[] specIconArray;
#endregion
	
#region Achievement
	public enum AchType
	{
		KillCount,
		GameOver,
		PurchaseItemMall,
	};
	
	public enum AchMapType
	{
		Undefined,
		Jungle,
		SeaBase,
		FrontLine,
		/// <summary>
		/// Count is the last member, so its value (4 here) equals the number of members before it;
		/// the same holds for the next two enums.
		/// </summary>
		Count,
	};
	
	public enum AchMethodType
	{
		Undefined,
		Gun,
		Sword,
		Bomb,
		Count,
	};
	
	public enum AchTargetType
	{
		Undefined,
		Mob,
		Boss,
		Count,
	};
	
	[Serializable]
	public class AchievementProperty
	{
		public AchType type;
		public AchMapType map;
		public AchMethodType method;
		public AchTargetType target;
		public int counter;
		public int timer;
		public Texture icon;
		public Texture desc, descPara;
		public int rewardMoney;
		public string gameCenterAchievementIdentifier;
	}
	
#endregion
	
#region ItemMallProduct
	[Serializable]
	public class ItemMallProductProperty
	{
		public string requestProductIdentifier;
		public string requestProductTitle;
		public bool requestProductIsConsumable;
		/// <summary>
		/// Default price for a product whose price is not set in the inspector.
		/// </summary>
		public float requestProductPrice = 0.99f;
	}
	
#endregion
	
	public AttrBody[] attrBodyArray;
	public AttrBooster[] attrBoosterArray;
	public AttrMainWeapon[] attrMainWeaponArray;
	public AttrSubWeaponA[] attrSubWeaponAArray;
	public AttrSubWeaponB[] attrSubWeaponBArray;
	public AttrCore[] attrCoreArray;
	public AchievementProperty[] achievementArray;
	public ItemMallProductProperty[] itemmallArray;
	
	/// <summary>
	/// Selected index per slot; 0 picks the first entry, and -1, written by SetBoosterId, marks an
	/// empty slot.
	/// </summary>
	private int bodyId = 0;
	private int boosterId = 0;
	private int mainWeaponId = 0;
	private int subWeaponAId = 0;
	private int subWeaponBId = 0;
	private int coreId = 0;
	private bool autoAim = true;
	private StartFactory.ChooseMapType mapType;
	/// <summary>
	/// Both lists stay null until Start runs SetSpecialItemList, so their getters return null
	/// before then.
	/// </summary>
	private List<SpecialItem> achItemList, mallItemList;
	
	void Awake()
	{
	}
	
	void Start () {
		SetSpecialItemList();
	}
	
	void Update () {
	}
	
	#region SET/GET
	
	public RobotSelection.AttrBooster[] GetAttrBoosters()
	{
		return attrBoosterArray;
	}
	/// <summary>
	/// The bounds check turns a bad id into null instead of an exception; with three boosters, ids
	/// 0 to 2 return entries and 3 or -1 return null.
	/// </summary>
	public RobotSelection.AttrBooster GetAttrBooster(int id)
	{
		if (id >= 0 && attrBoosterArray.Length > id)
			return attrBoosterArray[id];
		return null;
	}
	
	public RobotSelection.AttrBody[] GetAttrBodies()
	{
		return attrBodyArray;
	}
	
	public RobotSelection.AttrBody GetAttrBody(int id)
	{
		if (id >= 0 && attrBodyArray.Length > id)
			return attrBodyArray[id];
		return null;
	}
	
	public RobotSelection.AttrMainWeapon[] GetAttrMainWeapons()
	{
		return attrMainWeaponArray;
	}
	
	public RobotSelection.AttrMainWeapon GetAttrMainWeapon(int id)
	{
		if (id >= 0 && attrMainWeaponArray.Length > id)
			return attrMainWeaponArray[id];
		return null;
	}
	
	public RobotSelection.AttrSubWeaponA[] GetAttrSubWeaponAs()
	{
		return attrSubWeaponAArray;
	}
	
	public RobotSelection.AttrSubWeaponA GetAttrSubWeaponA(int id)
	{
		if (id >= 0 && attrSubWeaponAArray.Length > id)
			return attrSubWeaponAArray[id];
		return null;
	}
	
	public RobotSelection.AttrSubWeaponB[] GetAttrSubWeaponBs()
	{
		return attrSubWeaponBArray;
	}
	
	public RobotSelection.AttrSubWeaponB GetAttrSubWeaponB(int id)
	{
		if (id >= 0 && attrSubWeaponBArray.Length > id)
			return attrSubWeaponBArray[id];
		return null;
	}
	
	public RobotSelection.AttrCore[] GetAttrCores()
	{
		return attrCoreArray;
	}
	
	public RobotSelection.AttrCore GetAttrCore(int id)
	{
		if (id >= 0 && attrCoreArray.Length > id)
			return attrCoreArray[id];
		return null;
	}
	
	public RobotSelection.SpecIcon[] GetSpecIcons()
	{
		return specIconArray;
	}
	
	public int GetBodyId() {
		return bodyId;
	}
	public void SetBodyId(int id)
	{
		bodyId = id;
	}
	
	public int GetBoosterId() {
		return boosterId;
	}
	/// <summary>
	/// Stores the id first and then applies the booster's slot rule: slot 0 or less clears
	/// sub-weapon A, sub-weapon B and core; slot 1 keeps A and clears B and core; slot 2 keeps A
	/// and B and clears core; slot 3 or more keeps everything.
	/// </summary>
	public void SetBoosterId(int id)
	{
		boosterId = id;
		AttrBooster b = GetAttrBooster(boosterId);
		if (b != null) {
			// Each slot is only written when it currently holds an index, so an already empty slot
			// stays at -1.
			if (b.slot <= 0) {
				if (GetSubWeaponAId() >= 0)
					SetSubWeaponAId(-1);
				if (GetSubWeaponBId() >= 0)
					SetSubWeaponBId(-1);
				if (GetCoreId() >= 0)
					SetCoreId(-1);
			}
			else if (b.slot == 1) {
				if (GetSubWeaponBId() >= 0)
					SetSubWeaponBId(-1);
				if (GetCoreId() >= 0)
				    SetCoreId(-1);
			}
			else if (b.slot == 2) {
				if (GetCoreId() >= 0)
					SetCoreId(-1);
			}
		}
		else {
			// An id with no booster, such as -1, clears all three dependent slots without checking
			// them.
			SetSubWeaponAId(-1);
			SetSubWeaponBId(-1);
			SetCoreId(-1);
		}
	}
	
	public int GetMainWeaponId() {
		return mainWeaponId;
	}
	/// <summary>
	/// No range check here, and unlike SetBoosterId this does not touch any other slot.
	/// </summary>
	public void SetMainWeaponId(int id)
	{
		mainWeaponId = id;
	}
	
	public int GetSubWeaponAId() {
		return subWeaponAId;
	}
	public void SetSubWeaponAId(int id)
	{
		subWeaponAId = id;
	}
	
	public int GetSubWeaponBId() {
		return subWeaponBId;
	}
	public void SetSubWeaponBId(int id)
	{
		subWeaponBId = id;
	}
	
	public int GetCoreId() {
		return coreId;
	}
	public void SetCoreId(int id)
	{
		coreId = id;
	}
	
	/// <summary>
	/// Routing through the setters means a booster change still applies the slot-clearing rule;
	/// states not listed are ignored.
	/// </summary>
	public void SetSelectionId(StartFactory.ChooseRobotState chooseRobotState, int id) {
		switch (chooseRobotState) {
		case StartFactory.ChooseRobotState.Body:
			SetBodyId(id);
			break;
		case StartFactory.ChooseRobotState.Booster:
			SetBoosterId(id);
			break;
		case StartFactory.ChooseRobotState.MainWeapon:
			SetMainWeaponId(id);
			break;
		case StartFactory.ChooseRobotState.SubWeaponA:
			SetSubWeaponAId(id);
			break;
		case StartFactory.ChooseRobotState.SubWeaponB:
			SetSubWeaponBId(id);
			break;
		case StartFactory.ChooseRobotState.Core:
			SetCoreId(id);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Other states return -1, the same value as an empty slot, so callers cannot tell the two
	/// apart from the result.
	/// </summary>
	public int GetSelectionId(StartFactory.ChooseRobotState chooseRobotState) {
		switch (chooseRobotState) {
		case StartFactory.ChooseRobotState.Body:
			return bodyId;
		case StartFactory.ChooseRobotState.Booster:
			return boosterId;
		case StartFactory.ChooseRobotState.MainWeapon:
			return mainWeaponId;
		case StartFactory.ChooseRobotState.SubWeaponA:
			return subWeaponAId;
		case StartFactory.ChooseRobotState.SubWeaponB:
			return subWeaponBId;
		case StartFactory.ChooseRobotState.Core:
			return coreId;
		default:
			return -1;
		}
	}
	
	/// <summary>
	/// Linear scan that returns the first entry with the requested type, or null when none matches.
	/// </summary>
	public SpecIcon GetSpecIcon(SpecIconType type)
	{
		foreach (SpecIcon si in specIconArray) {
			if (si.specIconType == type)
				return si;
		}
		return null;
	}
	
	public RobotSelection.AchievementProperty GetAchievement(int id)
	{
		if (id >= 0 && achievementArray.Length > id)
			return achievementArray[id];
		return null;
	}
	
	public bool GetAutoAim() {
		return autoAim;
	}
	public void SetAutoAim(bool value)
	{
		autoAim = value;
	}
	
	public StartFactory.ChooseMapType GetMapType() {
		return mapType;
	}
	public void SetMapType(StartFactory.ChooseMapType type)
	{
		mapType = type;
	}
	
	public RobotSelection.AchievementProperty[] GetAchievementArray()
	{
		return achievementArray;
	}
	
	/// <summary>
	/// Negative ids, ids past the end of the category's array and unknown states are ignored; after
	/// the length check, the getter cannot return null.
	/// </summary>
	public void SetItemEnabled(StartFactory.ChooseRobotState state, int id) {
		if (id >= 0) {
			switch (state) {
			case StartFactory.ChooseRobotState.Body:
				if (id < GetAttrBodies().Length)
					GetAttrBody(id).SetEnabled();
				break;
			case StartFactory.ChooseRobotState.Booster:
				if (id < GetAttrBoosters().Length)
					GetAttrBooster(id).SetEnabled();
				break;
			case StartFactory.ChooseRobotState.MainWeapon:
				if (id < GetAttrMainWeapons().Length)
					GetAttrMainWeapon(id).SetEnabled();
				break;
			case StartFactory.ChooseRobotState.SubWeaponA:
				if (id < GetAttrSubWeaponAs().Length)
					GetAttrSubWeaponA(id).SetEnabled();
				break;
			case StartFactory.ChooseRobotState.SubWeaponB:
				if (id < GetAttrSubWeaponBs().Length)
					GetAttrSubWeaponB(id).SetEnabled();
				break;
			case StartFactory.ChooseRobotState.Core:
				if (id < GetAttrCores().Length)
					GetAttrCore(id).SetEnabled();
				break;
			}
		}
	}
	
	/// <summary>
	/// Builds the lists in category order (bodies, boosters, main weapons, sub-weapons A and B,
	/// cores) and ascending index within each. One part can appear in both lists: a body at index 2
	/// with achievementId 5 and itemMallId 1 yields SpecialItem(5, BodyList, 2) in the achievement
	/// list and SpecialItem(1, BodyList, 2) in the mall list. Calling it again replaces both lists
	/// with new ones.
	/// </summary>
	private void SetSpecialItemList()
	{
		achItemList = new List<SpecialItem>();
		mallItemList = new List<SpecialItem>();
		for (int i = 0; i < attrBodyArray.Length; i++) {
			if (attrBodyArray[i].achievementId >= 0) {
				SpecialItem s = new SpecialItem(attrBodyArray[i].achievementId, IronSlaysMain.SavedType.BodyList, i);
				achItemList.Add(s);
			}
			if (attrBodyArray[i].itemMallId >= 0) {
				SpecialItem s = new SpecialItem(attrBodyArray[i].itemMallId, IronSlaysMain.SavedType.BodyList, i);
				mallItemList.Add(s);
			}
		}
		for (int i = 0; i < attrBoosterArray.Length; i++) {
			if (attrBoosterArray[i].achievementId >= 0) {
				SpecialItem s = new SpecialItem(attrBoosterArray[i].achievementId, IronSlaysMain.SavedType.BoosterList, i);
				achItemList.Add(s);
			}
			if (attrBoosterArray[i].itemMallId >= 0) {
				SpecialItem s = new SpecialItem(attrBoosterArray[i].itemMallId, IronSlaysMain.SavedType.BoosterList, i);
				mallItemList.Add(s);
			}
		}
		for (int i = 0; i < attrMainWeaponArray.Length; i++) {
			if (attrMainWeaponArray[i].achievementId >= 0) {
				SpecialItem s = new SpecialItem(attrMainWeaponArray[i].achievementId, IronSlaysMain.SavedType.MainWeaponList, i);
				achItemList.Add(s);
			}
			if (attrMainWeaponArray[i].itemMallId >= 0) {
				SpecialItem s = new SpecialItem(attrMainWeaponArray[i].itemMallId, IronSlaysMain.SavedType.MainWeaponList, i);
				mallItemList.Add(s);
			}
		}
		for (int i = 0; i < attrSubWeaponAArray.Length; i++) {
			if (attrSubWeaponAArray[i].achievementId >= 0) {
				SpecialItem s = new SpecialItem(attrSubWeaponAArray[i].achievementId, IronSlaysMain.SavedType.SubWeaponAList, i);
				achItemList.Add(s);
			}
			if (attrSubWeaponAArray[i].itemMallId >= 0) {
				SpecialItem s = new SpecialItem(attrSubWeaponAArray[i].itemMallId, IronSlaysMain.SavedType.SubWeaponAList, i);
				mallItemList.Add(s);
			}
		}
		for (int i = 0; i < attrSubWeaponBArray.Length; i++) {
			if (attrSubWeaponBArray[i].achievementId >= 0) {
				SpecialItem s = new SpecialItem(attrSubWeaponBArray[i].achievementId, IronSlaysMain.SavedType.SubWeaponBList, i);
				achItemList.Add(s);
			}
			if (attrSubWeaponBArray[i].itemMallId >= 0) {
				SpecialItem s = new SpecialItem(attrSubWeaponBArray[i].itemMallId, IronSlaysMain.SavedType.SubWeaponBList, i);
				mallItemList.Add(s);
			}
		}
		for (int i = 0; i < attrCoreArray.Length; i++) {
			if (attrCoreArray[i].achievementId >= 0) {
				SpecialItem s = new SpecialItem(attrCoreArray[i].achievementId, IronSlaysMain.SavedType.CoreList, i);
				achItemList.Add(s);
			}
			if (attrCoreArray[i].itemMallId >= 0) {
				SpecialItem s = new SpecialItem(attrCoreArray[i].itemMallId, IronSlaysMain.SavedType.CoreList, i);
				mallItemList.Add(s);
			}
		}
	}
	/// <summary>
	/// Returns the list itself, so changes a caller makes are seen by every other caller.
	/// </summary>
	public List<SpecialItem> GetAchItemList()
	{
		return achItemList;
	}

	public List<SpecialItem> GetMallItemList()
	{
		return mallItemList;
	}

	/// <summary>
	/// Reverses the SavedType tags written by SetSpecialItemList; any other value gives Undefined.
	/// </summary>
	public StartFactory.ChooseRobotState GetRobotState(IronSlaysMain.SavedType type)
	{
		switch (type) {
		case IronSlaysMain.SavedType.BodyList:
			return StartFactory.ChooseRobotState.Body;
		case IronSlaysMain.SavedType.BoosterList:
			return StartFactory.ChooseRobotState.Booster;
		case IronSlaysMain.SavedType.MainWeaponList:
			return StartFactory.ChooseRobotState.MainWeapon;
		case IronSlaysMain.SavedType.SubWeaponAList:
			return StartFactory.ChooseRobotState.SubWeaponA;
		case IronSlaysMain.SavedType.SubWeaponBList:
			return StartFactory.ChooseRobotState.SubWeaponB;
		case IronSlaysMain.SavedType.CoreList:
			return StartFactory.ChooseRobotState.Core;
		}
		return StartFactory.ChooseRobotState.Undefined;
	}
	
	/// <summary>
	/// Writes the fields directly, skipping SetBoosterId's slot rule, so the saved combination is
	/// kept as given.
	/// </summary>
	public void LoadSavedEquip(int sBodyId, int sBoosterId, int sMainWeaponId, int sSubWeaponAId, int sSubWeaponBId, int sCoreId)
	{
		bodyId = sBodyId;
		boosterId = sBoosterId;
		mainWeaponId = sMainWeaponId;
		subWeaponAId = sSubWeaponAId;
		subWeaponBId = sSubWeaponBId;
		coreId = sCoreId;
	}
	#endregion
	
	/// <summary>
	/// Marks every entry in the six part arrays as enabled; the check before each write gives the
	/// same result as assigning true directly.
	/// </summary>
	private void SetAllItemEnabled()
	{
		foreach (AttrBody ab in attrBodyArray) {
			if (!ab.enabled)
				ab.enabled = true;
		}
		foreach (AttrBooster ab in attrBoosterArray) {
			if (!ab.enabled)
				ab.enabled = true;
		}
		foreach (AttrMainWeapon ab in attrMainWeaponArray) {
			if (!ab.enabled)
				ab.enabled = true;
		}
		foreach (AttrSubWeaponA ab in attrSubWeaponAArray) {
			if (!ab.enabled)
				ab.enabled = true;
		}
		foreach (AttrSubWeaponB ab in attrSubWeaponBArray) {
			if (!ab.enabled)
				ab.enabled = true;
		}
		foreach (AttrCore ab in attrCoreArray) {
			if (!ab.enabled)
				ab.enabled = true;
		}
	}
	
	/// <summary>
	/// id is an achievement id or an item-mall id depending on which list holds the item, state
	/// names the part category, and itemId is the index into that category's array.
	/// </summary>
	public class SpecialItem
	{
		public int id;
		public IronSlaysMain.SavedType state;
		public int itemId;
		public SpecialItem(int sId, IronSlaysMain.SavedType sState, int sItemId) {
			id = sId;
			state = sState;
			itemId = sItemId;
		}
	}
}
