/*
 * Holds one mission's definition (id, prerequisite id, target value, texts and reward), filled
 * from a JSON hashtable or a comma-separated string, and keeps its progress in KGameState under a
 * key built from the id. Progress and the claimed flag share one stored int: the low 31 bits hold
 * the count and bit 31 marks the reward as taken. Setting currValue clamps and saves, and setting
 * rewarded to true pays out the reward once, saves, then notifies KMissionManager. Load, Save and
 * Reset use the id, so they belong after FromJson or FromString.
 */
using UnityEngine;
using System.Collections;

public class KMission:MonoBehaviour
{
	public struct Bonus
	{
		public int coin;
		public int stone;
		public int exp;
		public int propID;
		public int propCount;
	}

	bool _rewarded = false;
	int _myID = 0;
	int _prevID = 0;
	int _maxValue = 0;
	int _currValue = 0;
	string _category, _description, _bonusIconName, _bonusDescription;
	Bonus _bonusItem;
	Hashtable _userDataTable;
	
	public bool done {
		// With a maxValue of 0 the mission counts as done at once.
		get { return _currValue >= _maxValue; }
	}

	public bool rewarded {
		get { return _rewarded;}
		set {
			// Rewards are paid only on a false-to-true change, so assigning true again pays
			// nothing and assigning false is ignored; only Reset clears the flag.
			if (value && !_rewarded) {
				if (_bonusItem.coin != 0)
					KGameState.Coin += _bonusItem.coin;
				if (_bonusItem.stone != 0)
					KGameState.Stone += _bonusItem.stone;
				if (_bonusItem.exp != 0)
					KUser.AddUserLevel(_bonusItem.exp);
				if (_bonusItem.propID != 0) {
					KShopProduct product = KShop.Instance.GetProductByID(_bonusItem.propID);
					// When the product ID is unknown, the error is logged but the mission is still
					// marked rewarded below.
					if (product)
						product.Buy(_bonusItem.propCount);
					else
						KLog.LogError(string.Format("任务({0}):赠送道具ID({1})错误,检查任务奖励", _myID, _bonusItem.propID));
				}
					
				_rewarded = true;
				Save();
				KMissionManager.Instance.CompleteReward(this);
			}
		}
	}

	public int id { get { return _myID;}}

	public int prevID { get { return _prevID;}}

	public int maxValue { get { return _maxValue;}}

	public int currValue {
		get { return _currValue; }
		// Clamped only from above, for example maxValue 10 and value 15 stores 10, and every
		// assignment writes to KGameState.
		set { _currValue = Mathf.Min(value, _maxValue); Save();}
	}

	public string category { get { return _category;}}

	public string description { get { return _description;}}

	public string bonusIconName { get { return _bonusIconName;}}

	public string bonusDescription { get { return _bonusDescription;}}

	public string[] bonusIconNames {
		get {
			// Entries are added in the same order as bonusDescriptions, with the same skips, so
			// the two arrays pair up by index.
			ArrayList list = new ArrayList();
			if (_bonusItem.coin != 0)
				list.Add("coinPack2");
			if (_bonusItem.stone != 0)
				list.Add("stonePack2");
			if (_bonusItem.exp != 0)
				list.Add("xp");
			if (_bonusItem.propID != 0) {
				KShopProduct product = KShop.Instance.GetProductByID(_bonusItem.propID);
				if (product)
					list.Add(product.iconName);
			}
			return list.ToArray(typeof(string)) as string[]; 
		}
	}

	public string[] bonusDescriptions {
		get {
			ArrayList list = new ArrayList();
			if (_bonusItem.coin != 0)
				list.Add("x" + _bonusItem.coin);
			if (_bonusItem.stone != 0)
				list.Add("x" + _bonusItem.stone);
			if (_bonusItem.exp != 0)
					list.Add("x" + _bonusItem.exp);
			if (_bonusItem.propID != 0) {
				KShopProduct product = KShop.Instance.GetProductByID(_bonusItem.propID);
				if (product)
					list.Add(product.itemDisplayName + "x" + _bonusItem.propCount);
			}
			return list.ToArray(typeof(string)) as string[]; 
		}
	}

	public string progressDescription {
		get { return string.Format("{0}/{1} {2}",currValue, maxValue, done ? "完成" : "未完成");}
	}

	string missionKey {
		get { return "ms_" + _myID;}
	}

	public object GetUserData(string key)
	{
		if (_userDataTable != null && _userDataTable.ContainsKey(key))
			return _userDataTable[key];
		return null;
	}

	public void Reset()
	{
		_currValue = 0;
		_rewarded = false;
		KGameState.SetInt(missionKey, 0);
		KGameState.SetString(missionKey, bool.FalseString);
	}

	public void Load()
	{
		// Masking drops the sign bit: a stored -2147483643 (bit 31 plus 5) gives currValue 5, and
		// the negative value gives rewarded true.
		_currValue = KGameState.GetInt(missionKey) & int.MaxValue;
		_rewarded = KGameState.GetInt(missionKey) < 0;
	}

	public void Save()
	{
		int num = _currValue;
		// Setting bit 31 for a claimed reward makes the stored int negative, which Load reads back
		// as the flag.
		KUtils.SetBit(num, 31, _rewarded, out num);
		KGameState.SetInt(missionKey, num);
	}

	public void FromJson(Hashtable table)
	{
		_myID = (int)table["id"];
		_prevID = (int)table["prevID"];
		_maxValue = (int)table["maxValue"];
		_category = (string)table["category"];
		_description = (string)table["description"]; 
		_bonusIconName = (string)table["bonusIcon"];
		_bonusDescription = (string)table["bonusDescription"];
		_bonusItem.coin = (int)table["bonusCoin"];
		_bonusItem.stone = (int)table["bonusStone"];
		_bonusItem.exp = (int)table["bonusExp"];
		// bonusProp is read as a two-element list of product ID then count.
		_bonusItem.propID = (int)((ArrayList)table["bonusProp"])[0];
		_bonusItem.propCount = (int)((ArrayList)table["bonusProp"])[1];

		_userDataTable = table["userData"] as Hashtable;

		gameObject.name = "mission";
	}

	public void FromString(string value)
	{
		// At least ten fields are needed; prevID is left unchanged and propCount is always 1.
		string[] data = value.Split(',');
		_myID = KUtils.ToInt(data[0]);
		_maxValue = KUtils.ToInt(data[1]);
		_category = data[2];
		_description = data[3];
		_bonusIconName = data[4];
		_bonusDescription = data[5];
		_bonusItem.coin = KUtils.ToInt(data[6]);
		_bonusItem.stone = KUtils.ToInt(data[7]);
		_bonusItem.exp = KUtils.ToInt(data[8]);
		_bonusItem.propID = KUtils.ToInt(data[9]);
		_bonusItem.propCount = 1;

		gameObject.name = data[0];
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	
}
