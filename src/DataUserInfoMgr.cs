/*
 * Holds the player's progress for the whole app. The first read of Instance builds a persistent
 * object, and its Awake fills new-player defaults from the setitem, character_skin, weapon,
 * subweapon and config tables. Awake then overwrites the fields named in SaveKeys with whatever
 * the save file holds, and SaveUserDataClient writes those same fields back by reflection. Fields
 * above the saved block are rebuilt every run and are never written.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

/// <summary>
/// The user's saved state (coins, gems, owned skins and weapons, levels...). Saved as a
/// Dictionary&lt;string, object&gt; binary file in persistentDataPath, loaded when built.
/// </summary>
public class DataUserInfoMgr : MonoBehaviour
{
	private static DataUserInfoMgr instance = null;

	public static DataUserInfoMgr Instance
	{
		get
		{
			// Unity runs Awake inside AddComponent, so the defaults and the save file are loaded
			// before the first caller gets the instance; DontDestroyOnLoad then keeps the object
			// and its values across scene loads.
			if (instance == null)
			{
				GameObject container = new GameObject();
				container.name = "DataUserInfoMgr";
				instance = container.AddComponent<DataUserInfoMgr>();
				DontDestroyOnLoad(container);
			}

			return instance;
		}
	}

	// run-only (not saved)
	public bool isUserSpecial;
	public bool isFirstLobby = true;
	public bool isXmas;
	public bool isCoinAdShow;
	public bool isMoregameShow;
	public bool isNewItem;
	public bool isWelcomeSurvival;
	public float HolloweenPlayTime;
	public float XmasRudolphPlayTime;
	public int ad_config_active;
	public int ad_config_interad;
	public int ad_config_moregame;
	public int ad_config_review;
	public int ad_config_review_best;

	// saved
	public bool StageDeathSpecial;
	public bool isWelcomeBonus;
	public int UserSkin;
	public int UserUseSkin;
	public int UserWeaponId = 1;
	public int UserUseWeaponId = 1;
	public int StageDeathCnt;
	public int UserMagnet;
	public int UserMagnetType;
	public int StageShadowColorNo;
	public int UserSubWeaponId = 1;
	public int UserSubWeaponPower;
	public int UserCoin;
	public int UserGem;
	public int UserWelcomeSurvival;
	public int UserSurvivalComplete;
	public int UserWelcomeSurvivalState = (int)ClassUserWelcomeSurvivalState.NEW;
	public int NewItemSkinId = -1;
	public int NewItemWeaponId = -1;
	public int UserNoAds;
	public int UpgradeGuide;
	public int UpgradeGuideWeapon = -1;
	public int UserHPLv = 1;
	public int UserSpeedLv = 1;
	public int UserBonusCoinLv = 1;
	public int Log_Play_Cont_PlayMode;

	public Dictionary<string, int> UserSkinList = new Dictionary<string, int>();
	public Dictionary<string, int> UserWeaponList = new Dictionary<string, int>();
	public Dictionary<string, int> UserWeaponUpgradeList = new Dictionary<string, int>();
	public Dictionary<string, int> UserSubWeaponCntList = new Dictionary<string, int>();

	/// <summary>
	/// Each entry must be the exact name of a public field above, because Awake and
	/// SaveUserDataClient look it up with GetField, which returns null for an unknown name and then
	/// fails on the call. A new saved field needs an entry here, and a key missing from an older
	/// file leaves that field at its default.
	/// </summary>
	private static readonly string[] SaveKeys = {
		"StageDeathSpecial", "isWelcomeBonus", "UserSkin", "UserUseSkin", "UserWeaponId", "UserUseWeaponId",
		"StageDeathCnt", "UserMagnet", "UserMagnetType", "StageShadowColorNo", "UserSubWeaponId", "UserSubWeaponPower",
		"UserCoin", "UserGem", "UserWelcomeSurvival", "UserSurvivalComplete", "UserWelcomeSurvivalState",
		"NewItemSkinId", "NewItemWeaponId", "UserNoAds", "UpgradeGuide", "UpgradeGuideWeapon",
		"UserHPLv", "UserSpeedLv", "UserBonusCoinLv", "Log_Play_Cont_PlayMode",
		"UserSkinList", "UserWeaponList", "UserWeaponUpgradeList", "UserSubWeaponCntList",
	};

	private const string SaveFileName = "UserSaveData";

	private void Awake()
	{
		// 신규 유저 기본값: 시작 세트(setitem 0)의 스킨과 무기 보유, 무기 등급 1
		List<Dictionary<string, object>> setitem = CSVReader.Read("setitem");
		UserSkin = (int)setitem[0]["character_skin_id"];
		UserWeaponId = (int)setitem[0]["weapon_id"];

		// string.Format turns the boxed int id from CSVReader into a dictionary key, so id 3
		// becomes "3"; every skin starts unowned and every weapon starts at grade 1.
		foreach (Dictionary<string, object> row in CSVReader.Read("character_skin"))
			UserSkinList[string.Format("{0}", row["skin_id"])] = 0;
		foreach (Dictionary<string, object> row in CSVReader.Read("weapon"))
		{
			UserWeaponList[string.Format("{0}", row["gun_id"])] = 0;
			UserWeaponUpgradeList[string.Format("{0}", row["gun_id"])] = 1;
		}
		foreach (Dictionary<string, object> row in CSVReader.Read("subweapon"))
			UserSubWeaponCntList[string.Format("{0}", row["subweapon_id"])] = 0;

		// Runs after the table loops so the starting set wins: its skin and weapon become owned,
		// and sub weapon 1 (the field's default at this point) starts with 3 bombs.
		UserSkinList[string.Format("{0}", UserSkin)] = 1;
		UserWeaponList[string.Format("{0}", UserWeaponId)] = 1;
		UserSubWeaponCntList[string.Format("{0}", UserSubWeaponId)] = 3;

		// 서버 대신 설정 테이블
		Dictionary<string, object> config = CSVReader.Read("config")[0];
		// Only the first config row is read, and each cast needs an integer cell, since CSVReader
		// boxes other numbers as float and text as string.
		ad_config_active = (int)config["ad_config_active"];
		ad_config_interad = (int)config["ad_config_interad"];
		ad_config_moregame = (int)config["ad_config_moregame"];
		ad_config_review = (int)config["ad_config_review"];
		ad_config_review_best = (int)config["ad_config_review_best"];
		isXmas = (int)config["isXmas"] > 0;

		// Loading comes last so saved values replace the defaults, and a saved dictionary replaces
		// the whole default list rather than merging keys. With no file, or a file that is not a
		// string-keyed dictionary, the defaults stay.
		Dictionary<string, object> data = LoadBinaryData(SaveFileName) as Dictionary<string, object>;
		if (data != null)
		{
			foreach (string key in SaveKeys)
			{
				// SetValue needs the stored object to match the field's type, which holds for what
				// SaveUserDataClient wrote: a boxed int or bool, or a Dictionary<string, int>.
				if (data.ContainsKey(key))
					GetType().GetField(key).SetValue(this, data[key]);
			}
		}
	}

	public void SaveUserDataClient()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		foreach (string key in SaveKeys)
		{
			data[key] = GetType().GetField(key).GetValue(this);
		}
		SaveBinaryFile(SaveFileName, data);
	}

	// 게임 서버가 없으므로 클라이언트 저장과 같다
	public void SaveUserDataServer()
	{
		SaveUserDataClient();
	}

	private void SaveBinaryFile(string _filePath, object _dataObj)
	{
		string _filename = string.Format("{0}/{1}.bytes", Application.persistentDataPath, _filePath);

		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(_filename);
		bf.Serialize(file, _dataObj);
		file.Close();
	}

	private object LoadBinaryData(string _path)
	{
		object _data = null;
		string _filePath = string.Format("{0}/{1}.bytes", Application.persistentDataPath, _path);

		if (File.Exists(_filePath))
		{
			byte[] bytesData = File.ReadAllBytes(_filePath);
			MemoryStream stream = new MemoryStream(bytesData);
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			_data = bf.Deserialize(stream);
		}
		return _data;
	}

	// Only lets the save file's own types (dictionary, primitives) be deserialized
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// A type passes only if it comes from the core library and is a primitive, string,
			// object or a System.Collections.Generic type. Anything else, or a name that does not
			// resolve, throws SerializationException out of Deserialize and so out of Awake.
			Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
			if (type != null && type.Assembly == typeof(object).Assembly &&
				(type.IsPrimitive || type == typeof(string) || type == typeof(object) ||
				 type.Namespace == "System.Collections.Generic"))
			{
				return type;
			}
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}
}
