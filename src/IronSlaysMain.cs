/*
 * Keeps the player's lasting progress and stores it in PlayerPrefs as two text records, each
 * paired with an HMAC-MD5 hex checksum. The progress covers money, per-map kill tallies, game-over
 * and item-mall counters, owned item lists, unlocked achievements and the equipped loadout. On
 * Awake the component loads both records (LoadGame pulls in LoadItems); if that fails it starts a
 * fresh game identity and writes both records. After that, gameplay code calls the Update*
 * methods, which change counters, run achievement checks and save. Achievement checks read
 * definitions and item data from the object tagged RobotSelection and push unlocked items and
 * loaded equipment back to it. Game Center reporting is skipped whenever isLite is set or the
 * player is not authenticated.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class IronSlaysMain : MonoBehaviour 
{
	/// <summary>
	/// Stays empty until Awake either loads a save or assigns a new Guid. SaveGame refuses to write
	/// while it is empty, so nothing reaches the main record before Awake has set it.
	/// </summary>
	private	Guid			gameUid = Guid.Empty;
	/// <summary>
	/// When false, Awake skips LoadGame and overwrites both stored records with a fresh game.
	/// </summary>
	public	bool			loadData;
	/// <summary>
	/// Turns on only the periodic autosave in Update; the explicit saves inside the Update* methods
	/// run whatever this is set to.
	/// </summary>
	public	bool			saveData;
	/// <summary>
	/// Static, so the balance is shared by every instance and outlives scene loads. UpdateScore and
	/// UpdateMoney keep it at or below MAX_MONEY.
	/// </summary>
	public	static int		money = 0;
	/// <summary>
	/// Written into both record headers and used to choose the key derivation. LoadGame accepts
	/// only versions from 1 up to this value.
	/// </summary>
	private static int		SAVE_VERSION = 2;
	/// <summary>
	/// Not readonly: Awake lowers it to 20000 in the lite build, and because it is static the lower
	/// cap then applies to every instance.
	/// </summary>
	public static int 		MAX_MONEY = 9999999;
	/// <summary>
	/// Cap for gameOverCount and itemmallCount, checked before each increment.
	/// </summary>
	public static int		MAX_COUNTER = 9999999;
	private	bool[]			achievements;
	/// <summary>
	/// Owned-id lists, one per SavedType. SaveItems writes them sorted and LoadItems appends to
	/// them rather than replacing them, so they must be empty before a load.
	/// </summary>
	private	List<int>		bodySavedList;
	private	List<int>		boosterSavedList;
	private	List<int>		mainWeaponSavedList;
	private	List<int>		subWeaponASavedList;
	private	List<int>		subWeaponBSavedList;
	private	List<int>		coreSavedList;
	private	List<int>		achievementSavedList;
	/// <summary>
	/// Index 0 is the overall board that receives money. Indexes 1 to 3 take automatic-play stage
	/// scores and 4 to 6 take manual-play scores, in the map order Jungle, SeaBase, FrontLine, as
	/// UpdateStageScore selects them.
	/// </summary>
	private string[]		leaderboardIdentifiers = { ItemMallManager.productPrefix + "totalscore", ItemMallManager.productPrefix + "01junglescore", ItemMallManager.productPrefix + "02seabasescore", ItemMallManager.productPrefix + "03frontlinescore", ItemMallManager.productPrefix + "01junglescore.manual", ItemMallManager.productPrefix + "02seabasescore.manual", ItemMallManager.productPrefix + "03frontlinescore.manual" };
	/// <summary>
	/// Prefab cloned by DisplayAchievement for each unlock; when it is unset, unlocks show nothing.
	/// </summary>
	public GameObject		displayObject;
	private bool			gameCenterAvailable;
	private bool			initTest;
	/// <summary>
	/// Process-wide copy of the authentication result. A later instance's Start does not ask Game
	/// Center to authenticate again once one attempt has reported success.
	/// </summary>
	private static bool		gInitTest = false;
	public static bool		isLite = false;
	public static bool		isGameOvered = false;
	/// <summary>
	/// Kill tallies indexed [map - 1, method - 1, target - 1]. UpdateKillRecord increments a cell,
	/// CheckAchievement sums cells, and SaveGame and LoadGame move them in and out of the main
	/// record.
	/// </summary>
	private int[,,]			killCount;
	private int				gameOverCount;
	private int				itemmallCount;
	private float			lastSaveTime;
	/// <summary>
	/// True only when Awake restored an existing save; read through GetLoaded.
	/// </summary>
	private bool			loaded;
	private bool			loadedItem;
	private float			displayStartTime = 0f;
	/// <summary>
	/// Time of the last throttled in-game achievement check started by UpdateKillRecord.
	/// </summary>
	private float			lastCheckAchievementTime;
	private GameObject		displayAchDesc;
	private GameObject		displayAchIcon;
	private GameObject		displayAchBg;
	/// <summary>
	/// Equipped ids, stored in the last field of the item record. The sub-weapons and core start at
	/// -1, which LoadItems skips as a negative, so a fresh save reloads them still at -1.
	/// </summary>
	private int				bodyId;
	private int				boosterId;
	private int				mainWeaponId;
	private int				subWeaponAId = -1;
	private int				subWeaponBId = -1;
	private int				coreId = -1;

	void Awake () 
	{
		if(isLite)
		{
			MAX_MONEY = 20000;
		}
		// The lists are created before LoadGame runs because LoadItems adds to whatever the lists
		// already hold.
		bodySavedList = new List<int>();
		boosterSavedList = new List<int>();
		mainWeaponSavedList = new List<int>();
		subWeaponASavedList = new List<int>();
		subWeaponBSavedList = new List<int>();
		coreSavedList = new List<int>();
		achievementSavedList = new List<int>();
		
		// Keeps this object, and with it the in-memory progress, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		// Each enum's last member before Count is the dimension size, and values are indexed as
		// value - 1. The members counted must therefore run from 1 up to that member.
		int maps = (int)RobotSelection.AchMapType.FrontLine;
		int methods = (int)RobotSelection.AchMethodType.Bomb;
		int targets = (int)RobotSelection.AchTargetType.Boss;
		killCount = new int[maps, methods, targets];
		
		// LoadGame commits values only when the main record parses and verifies. Any failure falls
		// through to a new game, which overwrites both stored records.
		if(loadData == true && LoadGame() == true)
		{
			loaded = true;
		}
		else
		{
			// The new identity is what allows SaveGame to run. Money is reset explicitly because
			// the static field may still hold a balance from an earlier instance.
			gameUid = Guid.NewGuid();
			money = 0;
			GameObject robotSelect = GameObject.FindWithTag("RobotSelection");
			if(robotSelect)
			{
				RobotSelection selectScript = robotSelect.GetComponent("RobotSelection") as RobotSelection;
				if(selectScript)
				{
					// Pushes the default loadout (0, 0, 0, -1, -1, -1) to the selection screen
					// when one is present in the scene.
					selectScript.LoadSavedEquip(bodyId, boosterId, mainWeaponId, subWeaponAId, subWeaponBId, coreId);
				}
			}
			// Writes both records together so the next launch finds a save it can verify.
			SaveGame();
			SaveItems();
		}
	}
	
	void Start () 
	{
		initTest = gInitTest;
		
		if(isLite)
		{
			gameCenterAvailable = false;
		}
		else
		{
			gameCenterAvailable = GameCenterBinding.isGameCenterAvailable();
			if(gameCenterAvailable == true && initTest == false)
			{
				GameCenterBinding.authenticateLocalPlayer();
				// Reads the state right after the request. If authentication has not completed by
				// then, this stays false and the next instance tries again.
				initTest = GameCenterBinding.isPlayerAuthenticated();
				gInitTest = initTest;
			}
		}
		// Both timers count from here: the first autosave waits 20 seconds and the first throttled
		// achievement check waits 18 seconds.
		lastSaveTime = Time.time;
		lastCheckAchievementTime = Time.time;
	}
	
	void Update () 
	{
		if(loadedItem == false)
		{
			loadedItem = true;
		}
		if(saveData == true)
		{
			// Saves every 20 seconds; a lastSaveTime of exactly 0 also forces a save.
			if(Time.time >= lastSaveTime + 20 || lastSaveTime == 0)
			{
				SaveGame();
				lastSaveTime = Time.time;
			}
		}
	}
	
	/// <summary>
	/// Builds the 64-byte HMAC key from a save version, so each record is verified with the key of
	/// the version named in its own header. Version 1 fills only every eighth byte, each from the
	/// byte eight places earlier. Version 2 fills every byte past the first eight and also mixes in
	/// the byte seven places earlier. Changing any step changes every checksum and makes stored
	/// saves fail to load.
	/// </summary>
	private byte[] GenerateHmacKey(int saveVersion)
	{
		byte[] key = new byte[64];
		key[0] = 0x00;key[1] = 0x00;key[2] = 0x00;key[3] = 0x00;key[4] = 0x00;key[5] = 0x00;key[6] = 0x00;key[7] = 0x00;
		if(saveVersion <= 1)
		{
			for(int i = 8; i < 64; i += 8)
			{
				if(key[i - 8] < 0xEE)
				{
					key[i] = (byte)(key[i - 8] + 0x12);
				}
				else
				{
					key[i] = (byte)(key[i - 8] - 0xEE);
				}
			}
		}
		else
		{
			for(int i = 8; i < 64; i++)
			{
				if(key[i - 8] < 0xEE)
				{
					key[i] = (byte)(key[i - 8] + 0x12);
				}
				else
				{
					key[i] = (byte)(key[i - 8] - 0xEE);
				}
				// key[i - 7] is always a byte already finished in this pass, so the loop must run
				// in ascending order.
				key[i] = (byte)(key[i] ^ key[i - 7] ^ 0xC);
			}
			//to ensure key[] is an odd number
			key[63] |= 1;
		}
		return key;
	}

	/// <summary>
	/// Serializes the main record as semicolon-separated fields: header "irver,&lt;version&gt;",
	/// game Guid, money, one comma group of six kill counts per map, the game-over count and the
	/// item-mall count. LoadGame reads the same positions, so field order must change in both
	/// methods together. Returns false only when no game identity exists yet.
	/// </summary>
	private bool SaveGame()
	{	
		if(gameUid.Equals(Guid.Empty))
		{
			Debug.Log("save game ignored on unitialized game");
			return false;
		}

		StringBuilder sb = new StringBuilder(512);
		sb.Append("irver,");
		sb.Append(SAVE_VERSION);
		sb.Append(";");
		
		byte[] key = GenerateHmacKey(SAVE_VERSION);
		sb.Append(gameUid);
		sb.Append(";");
		sb.Append(money);
		sb.Append(";");
		
		// Per-map order is gun-mob, gun-boss, sword-mob, sword-boss, bomb-mob, bomb-boss, matching
		// the args[0] to args[5] reads in LoadGame.
		for(int i = 0; i < (int)RobotSelection.AchMapType.FrontLine; i++)
		{
			sb.Append(killCount[i, (int)RobotSelection.AchMethodType.Gun - 1, (int)RobotSelection.AchTargetType.Mob - 1]);
			sb.Append(",");
			sb.Append(killCount[i, (int)RobotSelection.AchMethodType.Gun - 1, (int)RobotSelection.AchTargetType.Boss - 1]);
			sb.Append(",");
			sb.Append(killCount[i, (int)RobotSelection.AchMethodType.Sword - 1, (int)RobotSelection.AchTargetType.Mob - 1]);
			sb.Append(",");
			sb.Append(killCount[i, (int)RobotSelection.AchMethodType.Sword - 1, (int)RobotSelection.AchTargetType.Boss - 1]);
			sb.Append(",");
			sb.Append(killCount[i, (int)RobotSelection.AchMethodType.Bomb - 1, (int)RobotSelection.AchTargetType.Mob - 1]);
			sb.Append(",");
			sb.Append(killCount[i, (int)RobotSelection.AchMethodType.Bomb - 1, (int)RobotSelection.AchTargetType.Boss - 1]);
			sb.Append(";");
		}
		sb.Append(gameOverCount);
		sb.Append(";");
		sb.Append(itemmallCount);
		string newSaveBody = sb.ToString();

		// The checksum is the HMAC of this exact body string, stored under its own key. Any change
		// to the text, header included, makes LoadGame reject the record.
		PlayerPrefs.SetString("IrMain", newSaveBody);
		HMACMD5 hmac = new HMACMD5(key);
		ASCIIEncoding ascii = new ASCIIEncoding();
		byte[] hash = hmac.ComputeHash(ascii.GetBytes(newSaveBody));
		
		// Formats the 16 hash bytes as 32 lowercase hex characters; LoadGame compares them with an
		// exact, case-sensitive Equals.
		string checksum = string.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}{8:x2}{9:x2}{10:x2}{11:x2}{12:x2}{13:x2}{14:x2}{15:x2}",
			hash[0], hash[1], hash[2], hash[3], hash[4], hash[5], hash[6], hash[7], hash[8], hash[9],
			hash[10], hash[11], hash[12], hash[13], hash[14], hash[15]);
		PlayerPrefs.SetString("IrMainChecksum", checksum);
		
		return true;
	}
	
	private bool SaveShop()
	{
		return false;
	}
	
	/// <summary>
	/// Parses into local staging variables and copies them into the fields only after every step
	/// succeeds, so a failed load returns false and leaves in-memory state untouched. It rejects a
	/// missing body or checksum, a header not starting with "irver", a version outside 1 to
	/// SAVE_VERSION, a checksum mismatch, too few fields, or a Guid that cannot be parsed.
	/// </summary>
	private bool LoadGame()
	{
		string saveBody = PlayerPrefs.GetString("IrMain");
		string saveChecksum = PlayerPrefs.GetString("IrMainChecksum");
		if(string.IsNullOrEmpty(saveBody) || string.IsNullOrEmpty(saveChecksum))
		{
			//no save found
 			Debug.Log ("no save");
			return false;
		}
		
		if(!saveBody.StartsWith("irver"))
		{
			Debug.Log ("loadgame fail bad header:" + saveBody);
			return false;
		}
		
		char[] HEAD_DELIMITER = ";".ToCharArray();
		char[] DELIMITER = ",".ToCharArray();
		// With a limit of 14, any surplus text stays in the last token. The parser requires only
		// as many tokens as the fields it reads.
		string[] tokens = saveBody.Split(HEAD_DELIMITER, 14);
		int p = 0;
		string[] args;
		
		int maps = (int)RobotSelection.AchMapType.FrontLine;
		int methods = (int)RobotSelection.AchMethodType.Bomb;
		int targets = (int)RobotSelection.AchTargetType.Boss;
		
		int saveVer = 0;
		Guid loadUid = Guid.Empty;
		int loadMoney = 0;
		int[,,] loadKillCount = new int[maps, methods, targets];
		int loadGameOverCount = 0;
		int loadItemmallCount = 0;
		
		try
		{
			// Each missing field throws with a message naming it; the catch below logs the message
			// and fails the load.
			if(p >= tokens.Length) {throw new IndexOutOfRangeException("missing version");}
			args = tokens[p].Split(DELIMITER);
			if(args.Length < 2){throw new IndexOutOfRangeException("incomplete version");}
			// A non-numeric version leaves saveVer at 0, which the range check rejects.
			int.TryParse(args[1], out saveVer);
			if(saveVer < 1 || saveVer > SAVE_VERSION)
			{
				return false;
			}
			p++;
			// The version is parsed before verification because the key depends on it, while the
			// hash still covers the whole body.
			byte[] key = GenerateHmacKey(saveVer);
			HMACMD5 hmac = new HMACMD5(key);
			ASCIIEncoding ascii = new ASCIIEncoding();
			byte[] hash = hmac.ComputeHash(ascii.GetBytes(saveBody));
			string checksum = string.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}{8:x2}{9:x2}{10:x2}{11:x2}{12:x2}{13:x2}{14:x2}{15:x2}",
				hash[0], hash[1], hash[2], hash[3], hash[4], hash[5], hash[6], hash[7], hash[8], hash[9],
				hash[10], hash[11], hash[12], hash[13], hash[14], hash[15]);
			
			if(!saveChecksum.Equals(checksum))
			{
				return false;
			}
			if(p >= tokens.Length) {throw new IndexOutOfRangeException("missing gameuid");}
			// Malformed Guid text throws a format exception, which the general catch turns into a
			// failed load.
			loadUid = new Guid(tokens[p]);
			p++;
			if(p >= tokens.Length) {throw new IndexOutOfRangeException("missing money");}
			int.TryParse(tokens[p], out loadMoney);
			p++;
			for(int i = 0; i < (int)RobotSelection.AchMapType.FrontLine; i ++)
			{
				if(p >= tokens.Length) {throw new IndexOutOfRangeException("missing " + ((RobotSelection.AchMapType)i).ToString() + " record");}
				args = tokens[p].Split(DELIMITER);
				if(args.Length < 6) {throw new IndexOutOfRangeException("miss " + ((RobotSelection.AchMapType)i).ToString() + " killing record");}
				int tmpcount = 0;
				int.TryParse(args[0], out tmpcount);
				loadKillCount[i, (int)RobotSelection.AchMethodType.Gun - 1, (int)RobotSelection.AchTargetType.Mob - 1] = tmpcount;
				int.TryParse(args[1], out tmpcount);
				loadKillCount[i, (int)RobotSelection.AchMethodType.Gun - 1, (int)RobotSelection.AchTargetType.Boss - 1] = tmpcount;
				int.TryParse(args[2], out tmpcount);
				loadKillCount[i, (int)RobotSelection.AchMethodType.Sword - 1, (int)RobotSelection.AchTargetType.Mob - 1] = tmpcount;
				int.TryParse(args[3], out tmpcount);
				loadKillCount[i, (int)RobotSelection.AchMethodType.Sword - 1, (int)RobotSelection.AchTargetType.Boss - 1] = tmpcount;
				int.TryParse(args[4], out tmpcount);
				loadKillCount[i, (int)RobotSelection.AchMethodType.Bomb - 1, (int)RobotSelection.AchTargetType.Mob - 1] = tmpcount;
				int.TryParse(args[5], out tmpcount);
				loadKillCount[i, (int)RobotSelection.AchMethodType.Bomb - 1, (int)RobotSelection.AchTargetType.Boss - 1] = tmpcount;
				p++;
				
			}
			if(p >= tokens.Length) {throw new IndexOutOfRangeException("missing gameOverCount");}
			int.TryParse(tokens[p], out loadGameOverCount);
			p++;
			if(p >= tokens.Length) {throw new IndexOutOfRangeException("missing itemmallCount");}
			int.TryParse(tokens[p], out loadItemmallCount);
		}
		catch(IndexOutOfRangeException e)
		{
			if(!string.IsNullOrEmpty(e.Message))
			{
				Debug.Log("loadgame fail IndexOutOfRangeException:" + e.Message);
			}
			else
			{
				Debug.Log ("loadgame fail IndexOutOfRangeException2:" + e.ToString());
			}
			return false;
		}
		catch(Exception e)
		{
			if(!string.IsNullOrEmpty(e.Message))
			{
				Debug.Log ("loadgame fail Exception:" + e.Message);
			}
			else
			{
				Debug.Log ("loadgame fail Exception2:" + e.ToString());
			}
			return false;
		}
		// The item record is loaded before the main fields are committed, and its result is
		// ignored. A missing or rejected item record therefore does not make LoadGame fail.
		LoadItems();
		//valid loaded so save into game
		gameUid = loadUid;
		money = loadMoney;
		killCount = loadKillCount;
		gameOverCount = loadGameOverCount;
		itemmallCount = loadItemmallCount;
		
		return true;
	}
	
	/// <summary>
	/// Restores the item record: header "itemver,&lt;version&gt;", then seven comma-separated id
	/// lists in SavedType order from body to achievements, then the six equipped ids. Ids are
	/// appended to the existing lists, entries below zero are skipped and empty fields leave a list
	/// empty. Returns false only for a missing body, a wrong header or a checksum mismatch. Errors
	/// after verification are logged and still return true, keeping whatever was read before the
	/// error.
	/// </summary>
	private bool LoadItems()
	{
		string saveBody = PlayerPrefs.GetString("IrItems");
		string saveChecksum = PlayerPrefs.GetString("IrItemsChecksum");
		
		if(string.IsNullOrEmpty(saveBody))
		{
			return false;
		}
		
		if(!saveBody.StartsWith("itemver"))
		{
			return false;
		}
		
		char[] HEAD_DELIMITER = ";".ToCharArray();
		char[] DELIMITER = ",".ToCharArray();
		// A limit of 9 matches the header, the seven lists and the equip field.
		string[] tokens = saveBody.Split(HEAD_DELIMITER, 9);
		int p = 0;
		string[] args;
		int saveVer = 0;
		
		try
		{
			if(p >= tokens.Length) {throw new IndexOutOfRangeException("missing version");}
			args = tokens[p].Split(DELIMITER);
			if(args.Length < 2){throw new IndexOutOfRangeException("incomplete version");}
			int.TryParse(args[1], out saveVer);
			if(saveVer < 1 || saveVer > SAVE_VERSION)
			{
				Debug.Log ("loadgame fail incompatible version : " + saveVer);
			}
			p++;
			byte[] key = GenerateHmacKey(saveVer);
			HMACMD5 hmac = new HMACMD5(key);
			ASCIIEncoding ascii = new ASCIIEncoding();
			byte[] hash = hmac.ComputeHash(ascii.GetBytes(saveBody));
			string checksum = string.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}{8:x2}{9:x2}{10:x2}{11:x2}{12:x2}{13:x2}{14:x2}{15:x2}",
				hash[0], hash[1], hash[2], hash[3], hash[4], hash[5], hash[6], hash[7], hash[8], hash[9],
				hash[10], hash[11], hash[12], hash[13], hash[14], hash[15]);
			if(!saveChecksum.Equals(checksum))
			{
				return false;
			}
			
			// SaveItems writes an empty field for an empty list, so only a missing token is an
			// error, not an empty one.
			if(p >= tokens.Length)
			{
				throw new IndexOutOfRangeException("missing body");
			}
			else if(tokens[p].Length > 0)
			{
				args = tokens[p].Split(DELIMITER);
				foreach(string arg in args)
				{
					int lid = -1;
					int.TryParse(arg, out lid);
					if(lid >= 0)
					{
						bodySavedList.Add(lid);
					}
				}
			}
			p++;
			if(p >= tokens.Length)
			{
				throw new IndexOutOfRangeException("missing booster");
			}
			else if(tokens[p].Length > 0)
			{
				args = tokens[p].Split(DELIMITER);
				foreach(string arg in args)
				{
					int lid = -1;
					int.TryParse(arg, out lid);
					if(lid >= 0)
					{
						boosterSavedList.Add(lid);
					}
				}
			}
			p++;
			if(p >= tokens.Length)
			{
				throw new IndexOutOfRangeException("missing mainWeapon");
			}
			else if(tokens[p].Length > 0)
			{
				args = tokens[p].Split(DELIMITER);
				foreach(string arg in args)
				{
					int lid = -1;
					int.TryParse(arg, out lid);
					if(lid >= 0)
					{
						mainWeaponSavedList.Add(lid);
					}
				}
			}
			p++;
			if(p >= tokens.Length)
			{
				throw new IndexOutOfRangeException("missing subWeaponA");
			}
			else if(tokens[p].Length > 0)
			{
				args = tokens[p].Split(DELIMITER);
				foreach(string arg in args)
				{
					int lid = -1;
					int.TryParse(arg, out lid);
					if(lid >= 0)
					{
						subWeaponASavedList.Add(lid);
					}
				}
			}
			p++;
			if(p >= tokens.Length)
			{
				throw new IndexOutOfRangeException("missing subWeaponB");
			}
			else if(tokens[p].Length > 0)
			{
				args = tokens[p].Split(DELIMITER);
				foreach(string arg in args)
				{
					int lid = -1;
					int.TryParse(arg, out lid);
					if(lid >= 0)
					{
						subWeaponBSavedList.Add(lid);
					}
				}
			}
			p++;
			if(p >= tokens.Length)
			{
				throw new IndexOutOfRangeException("missing core");
			}
			else if(tokens[p].Length > 0)
			{
				args = tokens[p].Split(DELIMITER);
				foreach(string arg in args)
				{
					int lid = -1;
					int.TryParse(arg, out lid);
					if(lid >= 0)
					{
						coreSavedList.Add(lid);
					}
				}
			}
			p++;
			if(p >= tokens.Length)
			{
				throw new IndexOutOfRangeException("missing ach");
			}
			else if(tokens[p].Length > 0)
			{
				args = tokens[p].Split(DELIMITER);
				foreach(string arg in args)
				{
					int aid = -1;
					int.TryParse(arg, out aid);
					if(aid >= 0)
					{
						achievementSavedList.Add(aid);
					}
				}
			}
			p++;
			if(p >= tokens.Length)
			{
				throw new IndexOutOfRangeException("missing equip");
			}
			else if(tokens[p].Length > 0)
			{
				args = tokens[p].Split(DELIMITER);
				// The equip field is read only when a RobotSelection object is in the scene;
				// otherwise the equipped-id fields keep their current values.
				GameObject robotSelect = GameObject.FindWithTag("RobotSelection");
				if(robotSelect)
				{
					RobotSelection selectScript = robotSelect.GetComponent("RobotSelection") as RobotSelection;
					if(selectScript)
					{
						// Position decides the slot: 0 body, 1 booster, 2 main weapon, 3
						// sub-weapon A, 4 sub-weapon B, 5 core. Extra positions are ignored, and a
						// negative value keeps the slot's current id. Example: "3,1,0,-1,-1,2"
						// sets body 3, booster 1, main weapon 0 and core 2, and leaves both
						// sub-weapons at their current ids.
						for(int i = 0; i < args.Length; i ++)
						{
							int lid = -1;
							int.TryParse(args[i], out lid);
							if(lid >= 0)
							{
								if(i == 0)
								{
									bodyId = lid;
								}
								else if(i == 1)
								{
									boosterId = lid;
								}
								else if(i == 2)
								{
									mainWeaponId = lid;
								}
								else if(i == 3)
								{
									subWeaponAId = lid;
								}
								else if(i == 4)
								{
									subWeaponBId = lid;
								}
								else if(i == 5)
								{
									coreId = lid;
								}
							}
						}
						selectScript.LoadSavedEquip(bodyId, boosterId, mainWeaponId, subWeaponAId, subWeaponBId, coreId);
					}
				}
			}
		}
		catch(IndexOutOfRangeException e)
		{
			if(!string.IsNullOrEmpty(e.Message))
			{
				Debug.Log ("load items fail IndexOutOfRangeException:" + e.Message);
			}
			else
			{
				Debug.Log ("load items fail IndexOutOfRangeException2:" + e.ToString());
			}
		}
		catch(Exception e)
		{
			if(!string.IsNullOrEmpty(e.Message))
			{
				Debug.Log ("load items fail Exception:" + e.Message);
			}
			else
			{
				Debug.Log ("load items fail Exception2:" + e.ToString());
			}
		}
		return true;
	}
	
	/// <summary>
	/// Writes the item record and its checksum after sorting every list; LoadItems expects the
	/// field order used here. Unlike SaveGame it does not require a game identity, and it returns
	/// true in every case.
	/// </summary>
	public bool SaveItems()
	{
		StringBuilder sb = new StringBuilder(512);
		sb.Append("itemver,");
		sb.Append(SAVE_VERSION);
		sb.Append(";");
		
		byte[] key = GenerateHmacKey(SAVE_VERSION);
		
		bodySavedList.Sort();
		boosterSavedList.Sort();
		mainWeaponSavedList.Sort();
		subWeaponASavedList.Sort();
		subWeaponBSavedList.Sort();
		coreSavedList.Sort();
		achievementSavedList.Sort();
		
		// Each list becomes text such as "2,5,9" and an empty list gives an empty field. The
		// record therefore always splits into nine semicolon-separated fields.
		if(bodySavedList.Count > 0)
		{
			for(int i = 0; i < bodySavedList.Count; i++)
			{
				sb.Append(bodySavedList[i]);
				if(i < bodySavedList.Count - 1)
				{
					sb.Append(",");
				}
			}
		}
		sb.Append(";");
		if(boosterSavedList.Count > 0)
		{
			for(int i = 0; i < boosterSavedList.Count; i++)
			{
				sb.Append(boosterSavedList[i]);
				if(i < boosterSavedList.Count - 1)
				{
					sb.Append(",");
				}
			}
		}
		sb.Append(";");
		if(mainWeaponSavedList.Count > 0)
		{
			for(int i = 0; i < mainWeaponSavedList.Count; i++)
			{
				sb.Append(mainWeaponSavedList[i]);
				if(i < mainWeaponSavedList.Count - 1)
				{
					sb.Append(",");
				}
			}
		}
		sb.Append(";");
		if(subWeaponASavedList.Count > 0)
		{
			for(int i = 0; i < subWeaponASavedList.Count; i++)
			{
				sb.Append(subWeaponASavedList[i]);
				if(i < subWeaponASavedList.Count - 1)
				{
					sb.Append(",");
				}
			}
		}
		sb.Append(";");
		if(subWeaponBSavedList.Count > 0)
		{
			for(int i = 0; i < subWeaponBSavedList.Count; i++)
			{
				sb.Append(subWeaponBSavedList[i]);
				if(i < subWeaponBSavedList.Count - 1)
				{
					sb.Append(",");
				}
			}
		}
		sb.Append(";");
		if(coreSavedList.Count > 0)
		{
			for(int i = 0; i < coreSavedList.Count; i++)
			{
				sb.Append(coreSavedList[i]);
				if(i < coreSavedList.Count - 1)
				{
					sb.Append(",");
				}
			}
		}
		sb.Append(";");
		if(achievementSavedList.Count > 0)
		{
			for(int i = 0; i < achievementSavedList.Count; i++)
			{
				sb.Append(achievementSavedList[i]);
				if(i < achievementSavedList.Count - 1)
				{
					sb.Append(",");
				}
			}
		}
		sb.Append(";");
		// Equipped ids are written even when -1; LoadItems skips those negatives on read.
		sb.Append(bodyId);
		sb.Append(",");
		sb.Append(boosterId);
		sb.Append(",");
		sb.Append(mainWeaponId);
		sb.Append(",");
		sb.Append(subWeaponAId);
		sb.Append(",");
		sb.Append(subWeaponBId);
		sb.Append(",");
		sb.Append(coreId);
		string newSaveBody = sb.ToString();

		PlayerPrefs.SetString("IrItems", newSaveBody);
		HMACMD5 hmac = new HMACMD5(key);
		ASCIIEncoding ascii = new ASCIIEncoding();
		byte[] hash = hmac.ComputeHash(ascii.GetBytes(newSaveBody));
		
		string checksum = string.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}{8:x2}{9:x2}{10:x2}{11:x2}{12:x2}{13:x2}{14:x2}{15:x2}",
			hash[0], hash[1], hash[2], hash[3], hash[4], hash[5], hash[6], hash[7], hash[8], hash[9],
			hash[10], hash[11], hash[12], hash[13], hash[14], hash[15]);
		PlayerPrefs.SetString("IrItemsChecksum", checksum);
		
		return true;
	}
	
	/// <summary>
	/// Counts one kill. Each argument must be one of the counted enum members or the index falls
	/// outside killCount. The tally has no cap and is persisted only by a later SaveGame.
	/// </summary>
	public void UpdateKillRecord(RobotSelection.AchMapType mapType, RobotSelection.AchMethodType methodType, RobotSelection.AchTargetType targetType)
	{
		killCount[(int)mapType - 1, (int)methodType - 1, (int)targetType - 1]++;
		// The check runs at most once per 18 seconds of kills, with fullCheck false. Unlocks are
		// reported to Game Center at once; progress waits for a full check.
		if(lastCheckAchievementTime + 18f < Time.time)
		{
			// StartCoroutine runs the coroutine up to its first yield at once, so the partial
			// check happens during this call.
			StartCoroutine(InGameCheckAchievement());
			lastCheckAchievementTime = Time.time;
		}
	}
	
	/// <summary>
	/// Records a game over up to MAX_COUNTER and reports money to the overall leaderboard. It then
	/// runs a full achievement check, which also sends progress percentages, and saves the main
	/// record.
	/// </summary>
	public void UpdateGameOver()
	{
		if(gameOverCount < MAX_COUNTER)
		{
			gameOverCount ++;
		}
		if(!isLite && GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.reportScore(money, leaderboardIdentifiers[0]);
		}
		CheckAchievement(true);
		SaveGame();
	}

	/// <summary>
	/// Does the same reporting, full check and save as UpdateGameOver, without counting a game
	/// over.
	/// </summary>
	public void UpdateStopGame()
	{
		if(!isLite && GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.reportScore(money, leaderboardIdentifiers[0]);
		}
		CheckAchievement(true);
		SaveGame();
	}
	
	/// <summary>
	/// Reports a stage score to the leaderboard for its map and play mode. A map other than the
	/// three listed leaves tagName empty, and nothing is sent. Example: SeaBase with isAuto false
	/// selects identifier 5.
	/// </summary>
	public void UpdateStageScore(RobotSelection.AchMapType mapType, bool isAuto, int score)
	{
		if(isLite)
		{
			return;
		}
		string tagName = string.Empty;
		switch(mapType)
		{
		case RobotSelection.AchMapType.Jungle:
			if(isAuto)
			{
				tagName = leaderboardIdentifiers[1];
			}
			else
			{
				tagName = leaderboardIdentifiers[4];
			}
			break;
		case RobotSelection.AchMapType.SeaBase:
			if(isAuto)
			{
				tagName = leaderboardIdentifiers[2];
			}
			else
			{
				tagName = leaderboardIdentifiers[5];
			}
			break;
		case RobotSelection.AchMapType.FrontLine:
			if(isAuto)
			{
				tagName = leaderboardIdentifiers[3];
			}
			else
			{
				tagName = leaderboardIdentifiers[6];
			}
			break;
		}
		if(!string.IsNullOrEmpty(tagName))
		{
			Debug.Log("update stageScore: " + tagName + " [" + score.ToString() + "]");
			if(!isLite && GameCenterBinding.isPlayerAuthenticated())
			{
				GameCenterBinding.reportScore(score, tagName);
			}
		}
	}
	
	/// <summary>
	/// Counts an item-mall purchase up to MAX_COUNTER, then runs a full achievement check and
	/// saves.
	/// </summary>
	public void UpdateItemmallCount()
	{
		if(itemmallCount < MAX_COUNTER)
		{
			itemmallCount ++;
		}
		CheckAchievement(true);
		SaveGame ();
	}
	
	/// <summary>
	/// Adds the score and clamps at MAX_MONEY without saving, leaving persistence to the autosave
	/// or a later save. Example: with the cap at 9999999 and money at 9999990, a score of 20 leaves
	/// 9999999.
	/// </summary>
	public void UpdateScore(int score)
	{
		if(money + score > MAX_MONEY)
		{
			money = MAX_MONEY;
		}
		else
		{
			money += score;
		}
	}
	
	public int GetMoney()
	{
		return money;
	}
	
	/// <summary>
	/// Returns false and leaves money unchanged when the result would fall below zero. Otherwise it
	/// clamps at MAX_MONEY and saves at once. Example: with money at 100, a change of -150 returns
	/// false, while -60 leaves 40.
	/// </summary>
	public bool UpdateMoney(int change)
	{
		if(money + change < 0)
		{
			return false;
		}
		if(money + change > MAX_MONEY)
		{
			money = MAX_MONEY;
		}
		else
		{
			money += change;
		}
		SaveGame();
		return true;
	}				  
	
	IEnumerator InGameCheckAchievement()
	{
		CheckAchievement(false);
		yield return null;
	}
	
	/// <summary>
	/// Tests every achievement whose array index is not yet in achievementSavedList. That index is
	/// the id stored on unlock, so reordering the definitions array changes which achievements a
	/// save counts as done. On unlock it records the id (which saves the item record), grants
	/// linked items, pays rewardMoney through UpdateMoney (which saves the main record), shows the
	/// display and reports 100 percent. Below the threshold it reports progress only when fullCheck
	/// is true.
	/// </summary>
	private void CheckAchievement(bool fullCheck)
	{
		if(isLite)
		{
			return;
		}
		GameObject robotSelect = GameObject.FindWithTag("RobotSelection");
		if(robotSelect)
		{
			RobotSelection selectScript = robotSelect.GetComponent("RobotSelection") as RobotSelection;
			if(selectScript)
			{
				RobotSelection.AchievementProperty[] achArray = selectScript.GetAchievementArray();
				if(achArray.Length > 0)
				{
					for(int i = 0; i < achArray.Length; i++)
					{
						if(!achievementSavedList.Contains(i))
						{
							switch(achArray[i].type)
							{
							case RobotSelection.AchType.KillCount:
								int killings = 0;
								// Adds every killCount cell where each of map, method and target
								// is either Undefined, meaning any, or equal to the cell's
								// position plus one. Example: map Undefined, method Sword and
								// target Boss add the sword-boss cell of every map.
								for(int j = 0; j < (int)RobotSelection.AchMapType.FrontLine; j ++)
								{
									for(int k = 0; k < (int)RobotSelection.AchMethodType.Bomb; k ++)
									{
										for(int l = 0; l < (int)RobotSelection.AchTargetType.Boss; l ++)
										{
											if(achArray[i].map == RobotSelection.AchMapType.Undefined || (achArray[i].map == RobotSelection.AchMapType.Jungle && j + 1 == (int)RobotSelection.AchMapType.Jungle || achArray[i].map == RobotSelection.AchMapType.SeaBase && j + 1 == (int)RobotSelection.AchMapType.SeaBase || achArray[i].map == RobotSelection.AchMapType.FrontLine && j + 1 == (int)RobotSelection.AchMapType.FrontLine))
											{
												if(achArray[i].method == RobotSelection.AchMethodType.Undefined || (achArray[i].method == RobotSelection.AchMethodType.Gun && k + 1 == (int)RobotSelection.AchMethodType.Gun || achArray[i].method == RobotSelection.AchMethodType.Sword && k + 1 == (int)RobotSelection.AchMethodType.Sword || achArray[i].method == RobotSelection.AchMethodType.Bomb && k + 1 == (int)RobotSelection.AchMethodType.Bomb))
												{
													if(achArray[i].target == RobotSelection.AchTargetType.Undefined || (achArray[i].target == RobotSelection.AchTargetType.Mob && l + 1 == (int)RobotSelection.AchTargetType.Mob || achArray[i].target == RobotSelection.AchTargetType.Boss && l + 1 == (int)RobotSelection.AchTargetType.Boss))
													{
														killings += killCount[j, k, l];
													}
												}
											}
										}
									}
								}
								if(achArray[i].counter <= killings)
								{
									AddToList(SavedType.AchievementList, i);
									UnlockAchievementItem(i);
									if(achArray[i].rewardMoney > 0)
									{
										UpdateMoney(achArray[i].rewardMoney);
									}
									DisplayAchievement(achArray[i]);
									if(achArray[i].gameCenterAchievementIdentifier.Length > 0 && GameCenterBinding.isPlayerAuthenticated())
									{
										GameCenterBinding.reportAchievement(ItemMallManager.productPrefix + achArray[i].gameCenterAchievementIdentifier, 100.0f);
									}
								}
								else if(achArray[i].gameCenterAchievementIdentifier.Length > 0 && achArray[i].counter > 0 && killings > 0)
								{
									// Progress as a percentage: a counter of 50 with 20 kills
									// reports 40.
									float percent = killings * 100.0f / achArray[i].counter;
									if(GameCenterBinding.isPlayerAuthenticated() && fullCheck)
									{
										GameCenterBinding.reportAchievement(ItemMallManager.productPrefix + achArray[i].gameCenterAchievementIdentifier, percent);
									}
								}
								break;
							case RobotSelection.AchType.GameOver:
								if(achArray[i].counter <= gameOverCount)
								{
									AddToList(SavedType.AchievementList, i);
									UnlockAchievementItem(i);
									if(achArray[i].rewardMoney > 0)
									{
										UpdateMoney(achArray[i].rewardMoney);
									}
									DisplayAchievement(achArray[i]);
									if(achArray[i].gameCenterAchievementIdentifier.Length > 0 && GameCenterBinding.isPlayerAuthenticated())
									{
										GameCenterBinding.reportAchievement(ItemMallManager.productPrefix + achArray[i].gameCenterAchievementIdentifier, 100.0f);
									}
								}
								else if(achArray[i].gameCenterAchievementIdentifier.Length > 0 && achArray[i].counter > 0 && gameOverCount > 0)
								{
									float percent = gameOverCount * 100.0f / achArray[i].counter;
									if(GameCenterBinding.isPlayerAuthenticated() && fullCheck)
									{
										GameCenterBinding.reportAchievement(ItemMallManager.productPrefix + achArray[i].gameCenterAchievementIdentifier, percent);
									}
								}
								break;
							case RobotSelection.AchType.PurchaseItemMall:
								// A zero counter is rebuilt from owned items that carry an
								// item-mall id, so purchases are still counted when the stored
								// counter is zero.
								if(itemmallCount == 0)
								{
									int tmpCount = GetPurchaseItemCount(selectScript);
									if(tmpCount > 0)
									{
										itemmallCount = tmpCount;
									}
								}
								if(achArray[i].counter <= itemmallCount)
								{
									AddToList(SavedType.AchievementList, i);
									UnlockAchievementItem(i);
									if(achArray[i].rewardMoney > 0)
									{
										UpdateMoney(achArray[i].rewardMoney);
									}
									DisplayAchievement(achArray[i]);
									if(achArray[i].gameCenterAchievementIdentifier.Length > 0 && GameCenterBinding.isPlayerAuthenticated())
									{
										GameCenterBinding.reportAchievement(ItemMallManager.productPrefix + achArray[i].gameCenterAchievementIdentifier, 100.0f);
									}
								}
								else if(achArray[i].gameCenterAchievementIdentifier.Length > 0 && achArray[i].counter > 0 && itemmallCount > 0)
								{
									float percent = itemmallCount * 100.0f / achArray[i].counter;
									if(GameCenterBinding.isPlayerAuthenticated() && fullCheck)
									{
										GameCenterBinding.reportAchievement(ItemMallManager.productPrefix + achArray[i].gameCenterAchievementIdentifier, percent);
									}
								}
								break;
							default:
								break;
							}
						}
					}//for
				}
			}
		}
	}
	
	public bool GetLoaded()
	{
		return loaded;
	}
	
	/// <summary>
	/// Returns the live list rather than a copy, so a caller's changes reach the next SaveItems. A
	/// type not listed returns null.
	/// </summary>
	public List<int> GetSavedList(SavedType type)
	{
		switch(type)
		{
		case SavedType.BodyList:
			return bodySavedList;
		case SavedType.BoosterList:
			return boosterSavedList;
		case SavedType.MainWeaponList:
			return mainWeaponSavedList;
		case SavedType.SubWeaponAList:
			return subWeaponASavedList;
		case SavedType.SubWeaponBList:
			return subWeaponBSavedList;
		case SavedType.CoreList:
			return coreSavedList;
		case SavedType.AchievementList:
			return achievementSavedList;
		}
		return null;
	}
	
	/// <summary>
	/// Adds an id once and keeps the list sorted. The item record is rewritten for every listed
	/// type, even when the id was already present. Undefined or any other value returns without
	/// saving.
	/// </summary>
	public void AddToList(SavedType type, int id)
	{
		switch(type)
		{
		case SavedType.BodyList:
			if(!bodySavedList.Contains(id))
			{
				bodySavedList.Add(id);
				bodySavedList.Sort();
			}
			break;
		case SavedType.BoosterList:
			if(!boosterSavedList.Contains(id))
			{
				boosterSavedList.Add(id);
				boosterSavedList.Sort();
			}
			break;
		case SavedType.MainWeaponList:
			if(!mainWeaponSavedList.Contains(id))
			{
				mainWeaponSavedList.Add(id);
				mainWeaponSavedList.Sort();
			}
			break;
		case SavedType.SubWeaponAList:
			if(!subWeaponASavedList.Contains(id))
			{
				subWeaponASavedList.Add(id);
				subWeaponASavedList.Sort();
			}
			break;
		case SavedType.SubWeaponBList:
			if(!subWeaponBSavedList.Contains(id))
			{
				subWeaponBSavedList.Add(id);
				subWeaponBSavedList.Sort();
			}
			break;
		case SavedType.CoreList:
			if(!coreSavedList.Contains(id))
			{
				coreSavedList.Add(id);
				coreSavedList.Sort();
			}
			break;
		case SavedType.AchievementList:
			if(!achievementSavedList.Contains(id))
			{
				achievementSavedList.Add(id);
				achievementSavedList.Sort();
			}
			break;
		default:
			return;
		}
		SaveItems();
	}
	
	/// <summary>
	/// Grants every achievement-linked item whose id matches, adding it to the list named by its
	/// state and enabling it on the selection screen. The loop does not stop at the first match, so
	/// several items can share one achievement id.
	/// </summary>
	private void UnlockAchievementItem(int id)
	{
		GameObject robotSelect = GameObject.FindWithTag("RobotSelection");
		if(robotSelect)
		{
			RobotSelection selectScript = robotSelect.GetComponent("RobotSelection") as RobotSelection;
			if(selectScript)
			{
				List<RobotSelection.SpecialItem> achItemList = selectScript.GetAchItemList();
				for(int i = 0; i < achItemList.Count; i++)
				{
					if(achItemList[i].id == id)
					{
						AddToList(achItemList[i].state, achItemList[i].itemId);
						selectScript.SetItemEnabled(selectScript.GetRobotState(achItemList[i].state), achItemList[i].itemId);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Clones the display prefab at the origin and passes it the achievement's icon and description
	/// through its DisplayBoard component.
	/// </summary>
	public void DisplayAchievement(RobotSelection.AchievementProperty achItem)
	{
		if(displayObject)
		{
			GameObject newObject = Instantiate(displayObject, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
			if(achItem != null && newObject)
			{
				DisplayBoard displayBoard = newObject.GetComponent("DisplayBoard") as DisplayBoard;
				displayBoard.SetAchItem(achItem.icon, achItem.desc);
			}
		}
	}
	
	public int GetSavedBodyId()
	{
		return bodyId;
	}
	
	public int GetSavedBoosterId()
	{
		return boosterId;
	}
	
	public int GetSavedMainWeaponId()
	{
		return mainWeaponId;
	}
	
	public int GetSavedSubWeaponAId()
	{
		return subWeaponAId;
	}
	
	public int GetSavedSubWeaponBId()
	{
		return subWeaponBId;
	}
	
	public int GetSavedCoreId()
	{
		return coreId;
	}
	
	/// <summary>
	/// Stores the whole loadout at once and rewrites the item record immediately.
	/// </summary>
	public void SetSavedEquip(int sBodyId, int sBoosterId, int sMainWeaponId, int sSubWeaponAId, int sSubWeaponBId, int sCoreId)
	{
		bodyId = sBodyId;
		boosterId = sBoosterId;
		mainWeaponId = sMainWeaponId;
		subWeaponAId = sSubWeaponAId;
		subWeaponBId = sSubWeaponBId;
		coreId = sCoreId;
		SaveItems();
	}
	
	public bool GetAchieved(int id)
	{
		if(achievementSavedList.Contains(id))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Values 0 to 6 fix the order of the lists in the item record, and they also serve as each
	/// achievement item's state.
	/// </summary>
	public enum SavedType
	{
		Undefined = -1,
		BodyList,
		BoosterList,
		MainWeaponList,
		SubWeaponAList,
		SubWeaponBList,
		CoreList,
		AchievementList
	}
	
	/// <summary>
	/// Counts owned items whose attribute entry has an itemMallId of 0 or more, across the six item
	/// lists; achievements are not counted.
	/// </summary>
	public int GetPurchaseItemCount(RobotSelection selectScript)
	{
		int result = 0;
		for(int i = 0; i < bodySavedList.Count; i++)
		{
			if(selectScript.GetAttrBody(bodySavedList[i]).itemMallId >= 0)
			{
				result ++;
			}
		}
		for(int i = 0; i < boosterSavedList.Count; i++)
		{
			if(selectScript.GetAttrBooster(boosterSavedList[i]).itemMallId >= 0)
			{
				result ++;
			}
		}
		for(int i = 0; i < mainWeaponSavedList.Count; i++)
		{
			if(selectScript.GetAttrMainWeapon(mainWeaponSavedList[i]).itemMallId >= 0)
			{
				result ++;
			}
		}		
		for(int i = 0; i < subWeaponASavedList.Count; i++)
		{
			if(selectScript.GetAttrSubWeaponA(subWeaponASavedList[i]).itemMallId >= 0)
			{
				result ++;
			}
		}
		for(int i = 0; i < subWeaponBSavedList.Count; i++)
		{
			if(selectScript.GetAttrSubWeaponB(subWeaponBSavedList[i]).itemMallId >= 0)
			{
				result ++;
			}
		}
		for(int i = 0; i < coreSavedList.Count; i++)
		{
			if(selectScript.GetAttrCore(coreSavedList[i]).itemMallId >= 0)
			{
				result ++;
			}
		}
		return result;
	}
}
