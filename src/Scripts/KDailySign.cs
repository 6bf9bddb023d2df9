/*
 * Runs a seven-step daily sign-in cycle that pays the current step's award once per day. Start
 * restores the step index and last sign date from KGameState and sets status 3 if that date is
 * today. Sign repeats the date check, credits the award, advances the index modulo 7 and saves
 * both.
 */
using UnityEngine;
using Debug = KDebug;

/// <summary>
/// daily sign
/// </summary>
public class KDailySign : MonoBehaviour
{
    public static KDailySign Instance;
    public Award[] andAwards;
    public Award[] iosAwards;

    /// <summary>
    /// The getter and the setter both use andAwards; iosAwards is not read here.
    /// </summary>
    public Award[] awards
    {
        get
        {
            return andAwards;
        }
        set
        {
            andAwards = value;
        }
    }

    int _currDay = 1;
    public int currDay
    {
        get
        {
            return _currDay;
        }
        set
        {
            // Stores one more than the value given, e.g. setting 3 stores 4, while Sign and Start
            // write _currDay directly.
            _currDay = value + 1;
        }
    }

    int _currStatus = 1;
    public int currStatus
    {
        get
        {
            return _currStatus;
        }
        set
        {
            _currStatus = value;
        }
    }

    string signKey
    {
        get
        {
            return "day_sign";
        }
    }

    public void Sign()
    {
        System.DateTime temp = KGameState.GetDateTime(signKey);
        System.DateTime now = System.DateTime.Now.Date;
        // Compares whole days against the saved date, so a second call on the same day does
        // nothing.
        if((now - temp).Days > 0)
        {
            _currStatus = 3;
            Award award = awards[_currDay];
            if (award.coin != 0)
            {
                KGameState.Coin += award.coin;
            }
            if (award.stone != 0)
            {
                KGameState.Stone += award.stone;
            }
			if(award.shopProp != null)
			{
				award.shopProp.Buy(1);
			}
            // Wraps after index 6, e.g. 6 becomes 0, so awards needs at least seven entries.
            _currDay = (_currDay + 1) % 7;
            KGameState.SetInt("day_sign_index", _currDay);
            KGameState.SetDateTime(signKey, now);
        }
    }

	// Use this for initialization
	void Awake ()
    {
        Instance = this;
	}

    void Start()
    {
        _currDay = KGameState.GetInt("day_sign_index");
        System.DateTime temp = KGameState.GetDateTime("day_sign");
        System.DateTime now = System.DateTime.Now.Date;
        if ((now - temp).Days < 1)
        {
            _currStatus = 3;
        }
    }

    [System.Serializable]
    public class Award
    {
        public int coin;
        public int stone;
		public KShopProp shopProp;
    }
}
