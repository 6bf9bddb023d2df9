/*
 * Holds game-wide configuration: online parameters fetched through KPlatform, the server URL, and
 * the payment and version settings of the build's distribution channel. Awake publishes the
 * singleton and reads the selected channel from AndroidBuildingConfig. Start requests each online
 * parameter with a default, then setParametersByChannel copies the matching inspector Channels
 * entry into the private payment fields, and the resulting version decides isShowActivityCode.
 * Values reported back through ConfigOnlineParameters land in a hashtable read by GetValue and
 * GetOnlineConfig. GetConnectUrl and SetConnectUrl wrap KPlatform's URL lookup as a request and
 * reply that share one stored callback.
 */
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// 配置信息
/// </summary>
public class KConfig : MonoBehaviour {
	/// <summary>
	/// 解决方案
	/// </summary>
	public enum Solution{
		/// <summary>
		/// The solution parameter requested in Start is stored by ConfigOnlineParameters in the
		/// value table; that method does not change _solution, which comes from the inspector.
		/// </summary>
		LocalA = 0,		//本地解决方案A			
		LocalB = 1,		//本地解决方案B			
		Online = 2		//线上解决方案			
	}

	/// <summary>
	/// Chosen through the platform field; only the non-android members override _version.
	/// </summary>
	public enum GamePlatform
	{
		android = 0,
		ios91 = 1,
		ios = 2,
		wp8 = 3
	}

	private string configUrl = "http://";

	/// <summary>
	/// Set to the last instance whose Awake ran.
	/// </summary>
	public static KConfig Instance;
    //服务器URL
    public string connectUrl;

	public Solution _solution;
	public Solution solution{get{return _solution;}}
    
	//连接网络判断
	public bool isMobileBase;

	/// <summary>
	/// Filled by ConfigOnlineParameters with string values; each key is stored once and later
	/// reports overwrite it.
	/// </summary>
	private System.Collections.Hashtable _valueTable = new System.Collections.Hashtable();

	//回调
	private Action<int,string> _callback;
	
	public string versionName;

	/// <summary>
	/// Hashtable indexing returns null for an absent key instead of throwing.
	/// </summary>
	public object GetValue(object key){return _valueTable[key];}

	/// <summary>
	/// 获取BaseURL 信息
	/// </summary>
	public void SetConnectUrl(string url)
	{
        connectUrl = url;
        // Status is 0 in both cases; an empty or null url is signalled only by the non-empty
        // message.
        if (_callback != null) _callback(0, string.IsNullOrEmpty(url) ? "获取服务器失败,请检查网络设置" : string.Empty);
	}

	/// <summary>
	/// 获取BaseURL 信息
	/// </summary>
	public void GetConnectUrl(Action<int,string> callback)
	{
		// Only one pending request is tracked, so a second call before the reply replaces the
		// first callback; SetConnectUrl is what invokes it.
		_callback = callback;
		KPlatform.Instance.GetAvailableUrl();
	}

    public string GetOnlineConfig(string key)
	{
		// A missing key gives null here.
		return (string)_valueTable[key];
	}

    public string GetOnlineConfig(string key, string defaultValue)
    {
        // Unlike the one-argument overload, an absent key yields defaultValue rather than null.
        if (_valueTable.ContainsKey(key)) {
            return (string)_valueTable[key];
        } else {
            return defaultValue;
        }
    }
	
	/// <summary>
	/// 通过值获取配置信息
	/// </summary>
	/// <param name="key"></param>
	/// <param name="value"></param>
    public void ConfigOnlineParameters(string key, string value)
    {
		// Upserts so repeated reports for one key keep only the latest value.
		if(_valueTable.ContainsKey(key))
		{
			_valueTable[key] = value;
		}
		else
		{
			_valueTable.Add(key , value);
		}
        // endlessLife is also pushed into KLife unless it converts to 600, the default requested
        // in Start; e.g. "900" sets KLife.endlessLife to 900.
        if (key == "endlessLife") {
            int life = KUtils.ToInt(value);
            if (life != 600) {
                KLife.endlessLife = life;
            }
        }
	}

    /// <summary>
    /// Decided in Start from the channel's version: false only for androidYidong.
    /// </summary>
    public static bool isShowActivityCode;



    void Awake()
    {
        Instance = this;
        // Must happen before Start, because setParametersByChannel reads androidChannelSelected to
        // find the channel entry.
        androidChannelSelected = AndroidBuildingConfig.channelID;
    }


    void Start()
	{
        //解决方案
        KPlatform.Instance.GetOnlineParameters("solution", "LocalA", null);
        //开启网络数据开关
        KPlatform.Instance.GetOnlineParameters("use_net_data", "false", null);
        //有米插屏广告的几率
        KPlatform.Instance.GetOnlineParameters("youmi_plaque_rate", "0", null);
        // Like the calls above, each request passes a key, a default string and a third argument
        // that is null except for isOpenMidAutumn.
        KPlatform.Instance.GetOnlineParameters("show_youmi_videoad", "false", null);
        KPlatform.Instance.GetOnlineParameters("show_youmi_videoad1", "false", null);
        KPlatform.Instance.GetOnlineParameters("show_exchange_code", "false", null);
        KPlatform.Instance.GetOnlineParameters("miaosha", "5", null);
        KPlatform.Instance.GetOnlineParameters("game_difficulty", "1,1.0,50,1.0,100,1.0,200,1.05,300,1.1,1500,1.3,3000,1.3,3400,1.3,3800,1.3,4400,1.3,5000,1.5,6000,1.5,7000,1.5,999999,1.5", null);
        KPlatform.Instance.GetOnlineParameters("worldCupTS", "1405267199", null);
        KPlatform.Instance.GetOnlineParameters("probabilityForActivityEvent", "0.1", null);
        KPlatform.Instance.GetOnlineParameters("suning1", "false", null);
        KPlatform.Instance.GetOnlineParameters("suning2", "false", null);
        KPlatform.Instance.GetOnlineParameters("egg1Interval", "21600", null);
        KPlatform.Instance.GetOnlineParameters("suning2Random", "0", null);
        // This 600 default is the value ConfigOnlineParameters skips when updating KLife.
        KPlatform.Instance.GetOnlineParameters("endlessLife", "600", null);
		KPlatform.Instance.GetOnlineParameters("level_difficulty", "", null);  
		KPlatform.Instance.GetOnlineParameters("Activity_MultipleExp", "0", null);
		KPlatform.Instance.GetOnlineParameters("Activity_MultipleCoin", "0", null);
        KPlatform.Instance.GetOnlineParameters("playerPackageRate", "0", null);
        KPlatform.Instance.GetOnlineParameters("childPackageRate", "0", null);
        KPlatform.Instance.GetOnlineParameters("playerPackageRateIOS", "0", null);
        KPlatform.Instance.GetOnlineParameters("isOpenMidAutumn", "false", "true");
        KPlatform.Instance.GetOnlineParameters("monthPackageRate", "0", null);
        KPlatform.Instance.GetOnlineParameters("weixinEgg", "false", null);
        KPlatform.Instance.GetOnlineParameters("mmFreeGiftPackage", "false", null);
        KPlatform.Instance.GetOnlineParameters("openFirstBuy", "false", null);
		// Runs after the requests are issued and before the version check below, which depends on
		// the _version it sets.
		setParametersByChannel();

        // Reads the version through the static Instance, which Awake set to this object.
        if (Instance.version == versionEnum.androidYidong) {
            isShowActivityCode = false;
        } else {
            isShowActivityCode = true;
        }

        // Unlike the calls above, this one checks KPlatform.Instance for null first.
        if (KPlatform.Instance) {
            KPlatform.Instance.SetSmsEnabled();
        }
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
	
	
	/// <summary>
	/// Static, so it is shared by all KConfig instances; Awake copies it from
	/// AndroidBuildingConfig.
	/// </summary>
	public static ChannelName androidChannelSelected;
	/// <summary>
	/// Searched by channelName in setParametersByChannel; a channel with no entry gets the fallback
	/// values there.
	/// </summary>
	public Channels[] allAndroidChannels;
	
	/// <summary>
	/// One channel's payment switches, payment channel selections and version; channelName must
	/// equal the string getChannelNameBySelectedEnum produces, which is the enum member's own name.
	/// </summary>
	[System.Serializable]
	public class Channels
	{
		public string channelName;
		public bool useAlipayChannel;
		public bool useMobileMM;
		public bool useCmccPay;
		public bool useUnicomPay;
		public bool useTelePay;
		public ChannelAlipayEnum alipayChannel;
		public ChannelTeleEnum teleChannel;
		public versionEnum theVersion;
	}
	
	/// <summary>
	/// Each member's name doubles as the string matched against Channels.channelName.
	/// </summary>
	public enum ChannelName{
		channel_91 				= 0,
		channel_360 			= 1,
		channel_duoku 			= 2,
		channel_Tele			= 3,
		channel_Unicom 			= 4,
		channel_Cmcc 			= 5,
		channel_MobileMM 		= 6,
		channel_WanDouJia 		= 7,
		channel_UC 				= 8,
		channel_SougouGame 		= 9,
		channel_SougouInput 	= 10,
		channel_Xiaomi			= 11,
		channel_JinShan			= 12,
		channel_Oppo			= 13,
		channel_DangLe			= 14,
		channel_AnZhi			= 15,
		channel_YingYongHui		= 16,
		channel_BuBuGao			= 17,
		channel_KuPai			= 18,
		channel_LianXiang		= 19,
		channel_JinLi			= 20,
		channel_DiXinTong		= 21,
		channel_SuZhouRuiYi		= 22,
		channel_Samsung			= 23,
		channel_TV			    = 24,
		channel_HuaWei			= 25,
		channel_YouYouCun		= 26,
		channel_YingYongBao		= 27,
		channel_4399		    = 28,
		channel_YouKuTuDou		= 29,
		channel_PPS				= 30,
		channel_SuNing			= 31,		
        channel_BaiDuShouJiZhuShou = 32,
        channel_MengChengHuDong    = 33,
	}
	
	/// <summary>
	/// Selected per channel and turned into a text suffix by GetAlipayChannel; alipay_none gives an
	/// empty string.
	/// </summary>
	public enum ChannelAlipayEnum{
		alipay_none 			= 0,
		alipay_91 				= 1,
		alipay_duoku 			= 2,
		alipay_360				= 3,
		alipay_samsung			= 4,
		alipay_wandoujia 		= 5,
		alipay_uc 				= 6,
		alipay_sougouGame 		= 7,
		alipay_sougouInput 		= 8,
		alipay_xiaomi			= 9,
		alipay_jinshan			= 10,
		alipay_oppo				= 11,
		alipay_dangle			= 12,
		alipay_anzhi			= 13,
		alipay_yingyonghui		= 14,
		alipay_lianxiang		= 15,
		alipay_bubugao			= 16,
		alipay_kupai			= 17,
		alipay_jinli			= 18,
		alipay_dixintong		= 19,
		alipay_suzhouruiyi		= 20,
		alipay_TV			    = 21,
		alipay_HuaWei			= 22,
		alipay_YouYouCun		= 23,
		alipay_YingYongBao		= 24,
		alipay_4399		    	= 25,
		alipay_YouKuTuDou		= 26,
		alipay_PPS				= 27,
		alipay_SuNing			= 28
	}
		
	/// <summary>
	/// Selected per channel and turned into a numeric code string by GetTeleChannel; several
	/// members give an empty string.
	/// </summary>
	public enum ChannelTeleEnum{
		tele_none 				= 0,
		tele_360 				= 1,
		tele_duoku 				= 2,
		tele_91					= 3,
		tele_kupai				= 4,
		tele_samsung			= 5,
		tele_wandoujia 			= 6,
		tele_uc					= 7,
		tele_sougouGame			= 8,
		tele_sougouInput		= 9,
		tele_xiaomi				= 10,
		tele_jinshan			= 11,
		tele_oppo				= 12,
		tele_dangle				= 13,
		tele_anzhi				= 14,
		tele_yingyonghui		= 15,
		tele_lianxiang			= 16,
		tele_bubugao			= 17,
		tele_jinli				= 18,
		tele_dixintong			= 19,
		tele_suzhouruiyi		= 20,
		tele_TV			        = 21,
		tele_HuaWei				= 22,
		tele_YouYouCun			= 23,
		tele_YingYongBao		= 24,
		tele_4399		    	= 25,
		tele_YouKuTuDou			= 26,
		tele_PPS				= 27,
		tele_SuNing				= 28
	}
	
	/// <summary>
	/// Set by setParametersByChannel from the channel entry, then overridden for the ios, ios91 and
	/// wp8 platforms.
	/// </summary>
	public enum versionEnum{
		android91 = 0,
		androidLiantong = 1,
		androidYidong = 2,
		androidDianxin  = 3,
		android360 = 4,
		android_channel = 5,
		android_mobileMM = 6,
		android_YingYongBao = 7,
		ios91 = 8,
		ios = 9,
		wp8 = 10,
		android_wandoujia = 11
	}
	
	/// <summary>
	/// These initial values match the fallback for an unlisted channel, except _version, which
	/// starts as android91 but falls back to android_channel.
	/// </summary>
	private bool _bUseAlipayChannel = false;
	
	private bool _bUseMobileMM = false;

	private bool _bUseCmccPay = true;
	
	private bool _bUseUnicomPay = true;
	
	private bool _bUseTelePay = true;
	
	/// <summary>
	/// Read-only views of the flags chosen by setParametersByChannel; they hold the initial values
	/// until Start has run.
	/// </summary>
	public bool m_bUseAlipayChannel{
		get{
			return _bUseAlipayChannel;
		}
	}
	
	public bool m_bUseMobileMM{
		get{
			return _bUseMobileMM;
		}
	}
	
	public bool m_bUseCmccPay{
		get{
			return _bUseCmccPay;
		}
	}
	
	public bool m_bUseUnicomPay{
		get{
			return _bUseUnicomPay;
		}
	}
	
	public bool m_bUseTelePay{
		get{
			return _bUseTelePay;
		}
	}
	
	private ChannelAlipayEnum _alipayChannel = ChannelAlipayEnum.alipay_none;
	
	private ChannelTeleEnum _teleChannel = ChannelTeleEnum.tele_none;
	
	private versionEnum _version = versionEnum.android91;
	
	/// <summary>
	/// Report the selections made by setParametersByChannel and drive GetAlipayChannel and
	/// GetTeleChannel.
	/// </summary>
	public ChannelAlipayEnum m_alipayChannel{
		get{
			return _alipayChannel;
		}
	}
	
	public ChannelTeleEnum m_teleChannel{
		get{
			return _teleChannel;
		}
	}
	
	/// <summary>
	/// Read in Start to decide isShowActivityCode, after any platform override has been applied.
	/// </summary>
	public versionEnum version{
		get{
			return _version;
		}
	}

	/// <summary>
	/// Inspector setting; ios, ios91 and wp8 replace the channel's version, while android keeps it.
	/// </summary>
	public GamePlatform platform;
	
	/// <summary>
	/// Every entry with a matching name is applied in array order, so with duplicates the last one
	/// wins. Example: if channel_Cmcc is selected and no entry has that name, the fallback turns
	/// the Cmcc, Unicom and Tele pay flags on and the others off, clears both channel selections
	/// and sets version android_channel. The platform switch runs afterwards whether or not a match
	/// was found.
	/// </summary>
	void setParametersByChannel()
	{
		string channelName = getChannelNameBySelectedEnum();
		
		bool isContain = false;
		
		for(int i = 0;i < allAndroidChannels.Length;i++)
		{
			Channels channel = allAndroidChannels[i];
			// The comparison is exact and case-sensitive.
			if(channel.channelName.Equals(channelName))
			{
				isContain = true;
				
				_bUseAlipayChannel = channel.useAlipayChannel;
				
				_bUseMobileMM = channel.useMobileMM;
				
				_bUseCmccPay = channel.useCmccPay;
					
				_bUseUnicomPay = channel.useUnicomPay;
					
				_bUseTelePay = channel.useTelePay;
					
				_alipayChannel = channel.alipayChannel;
					
				_teleChannel = channel.teleChannel;
				
				_version = channel.theVersion;
				
				
			}
		}
		
		if(!isContain)
		{
			_bUseAlipayChannel = false;
				
			_bUseMobileMM = false;
			
			_bUseCmccPay = true;
				
			_bUseUnicomPay = true;
				
			_bUseTelePay = true;
				
			_alipayChannel = ChannelAlipayEnum.alipay_none;
				
			_teleChannel = ChannelTeleEnum.tele_none;
				
			_version = versionEnum.android_channel;
		}

		// Overrides only the version; the payment flags chosen above stay in effect on every
		// platform.
		switch (platform)
		{
		case GamePlatform.ios:
			_version = versionEnum.ios;
			break;
		case GamePlatform.ios91:
			_version = versionEnum.ios91;
			break;
		case GamePlatform.wp8:
			_version = versionEnum.wp8;
			break;
		}
	}
	
	/// <summary>
	/// Returns the member's own name, e.g. channel_TV gives "channel_TV"; a value outside the enum
	/// falls back to "channel_91".
	/// </summary>
	string getChannelNameBySelectedEnum()
	{
		string channelName = string.Empty;
		switch (androidChannelSelected)
		{
		case ChannelName.channel_91:
			channelName = "channel_91";
			break;
		case ChannelName.channel_360:
			channelName = "channel_360";
			break;
		case ChannelName.channel_duoku:
			channelName = "channel_duoku";
			break;
		case ChannelName.channel_Tele:
			channelName = "channel_Tele";
			break;
		case ChannelName.channel_Unicom:
			channelName = "channel_Unicom";
			break;
		case ChannelName.channel_Cmcc:
			channelName = "channel_Cmcc";
			break;
		case ChannelName.channel_MobileMM:
			channelName = "channel_MobileMM";
			break;
		case ChannelName.channel_WanDouJia:
			channelName = "channel_WanDouJia";
			break;
		case ChannelName.channel_UC:
			channelName = "channel_UC";
			break;
		case ChannelName.channel_SougouGame:
			channelName = "channel_SougouGame";
			break;
		case ChannelName.channel_SougouInput:
			channelName = "channel_SougouInput";
			break;
		case ChannelName.channel_Xiaomi:
			channelName = "channel_Xiaomi";
			break;
		case ChannelName.channel_JinShan:
			channelName = "channel_JinShan";
			break;
		case ChannelName.channel_Oppo:
			channelName = "channel_Oppo";
			break;
		case ChannelName.channel_DangLe:
			channelName = "channel_DangLe";
			break;
		case ChannelName.channel_AnZhi:
			channelName = "channel_AnZhi";
			break;
		case ChannelName.channel_YingYongHui:
			channelName = "channel_YingYongHui";
			break;
		case ChannelName.channel_BuBuGao:
			channelName = "channel_BuBuGao";
			break;
		case ChannelName.channel_KuPai:
			channelName = "channel_KuPai";
			break;
		case ChannelName.channel_LianXiang:
			channelName = "channel_LianXiang";
			break;
		case ChannelName.channel_JinLi:
			channelName = "channel_JinLi";
			break;
		case ChannelName.channel_DiXinTong:
			channelName = "channel_DiXinTong";
			break;
		case ChannelName.channel_SuZhouRuiYi:
			channelName = "channel_SuZhouRuiYi";
			break;
		case ChannelName.channel_Samsung:
			channelName = "channel_Samsung";
			break;
		case ChannelName.channel_TV:
			channelName = "channel_TV";
			break;
		case ChannelName.channel_HuaWei:
			channelName = "channel_HuaWei";
			break;
		case ChannelName.channel_YouYouCun:
			channelName = "channel_YouYouCun";
			break;
		case ChannelName.channel_YingYongBao:
			channelName = "channel_YingYongBao";
			break;
		case ChannelName.channel_4399:
			channelName = "channel_4399";
			break;
		case ChannelName.channel_YouKuTuDou:
			channelName = "channel_YouKuTuDou";
			break;
		case ChannelName.channel_PPS:
			channelName = "channel_PPS";
			break;
		case ChannelName.channel_SuNing:
			channelName = "channel_SuNing";
			break;	
        case ChannelName.channel_BaiDuShouJiZhuShou:
                channelName = "channel_BaiDuShouJiZhuShou";
                break;
        case ChannelName.channel_MengChengHuDong:
                channelName = "channel_MengChengHuDong";
                break;
		default:
			channelName = "channel_91";
			break;
			
		}
		return channelName;
	}
	
	/// <summary>
	/// Returns a suffix beginning with a hyphen; alipay_none and values outside the enum give an
	/// empty string, and two of the members share one suffix.
	/// </summary>
	public string GetAlipayChannel()
	{
		string channelStr = string.Empty;
		switch(m_alipayChannel)
		{
		case ChannelAlipayEnum.alipay_none:
			channelStr = string.Empty;
			break;
		case ChannelAlipayEnum.alipay_91:
			channelStr = "-91";
			break;
		case ChannelAlipayEnum.alipay_duoku:
			channelStr = "-百度多酷";
			break;
		case ChannelAlipayEnum.alipay_360:
			channelStr = "-360";
			break;
		case ChannelAlipayEnum.alipay_samsung:
			channelStr = "-三星";
			break;
		case ChannelAlipayEnum.alipay_wandoujia:
			channelStr = "-豌豆荚";
			break;
		case ChannelAlipayEnum.alipay_uc:
			channelStr = "-UC";
			break;
		case ChannelAlipayEnum.alipay_sougouGame:
			channelStr = "-搜狗";
			break;
		case ChannelAlipayEnum.alipay_sougouInput:
			channelStr = "-搜狗";
			break;
		case ChannelAlipayEnum.alipay_xiaomi:
			channelStr = "-小米";
			break;
		case ChannelAlipayEnum.alipay_jinshan:
			channelStr = "-金山";
			break;
		case ChannelAlipayEnum.alipay_oppo:
			channelStr = "-OPPO";
			break;
		case ChannelAlipayEnum.alipay_dangle:
			channelStr = "-当乐";
			break;
		case ChannelAlipayEnum.alipay_anzhi:
			channelStr = "-安智";
			break;
		case ChannelAlipayEnum.alipay_yingyonghui:
			channelStr = "-应用汇";
			break;
		case ChannelAlipayEnum.alipay_lianxiang:
			channelStr = "-联想";
			break;
		case ChannelAlipayEnum.alipay_bubugao:
			channelStr = "-步步高";
			break;
		case ChannelAlipayEnum.alipay_kupai:
			channelStr = "-酷派";
			break;
		case ChannelAlipayEnum.alipay_jinli:
			channelStr = "-金立";
			break;
		case ChannelAlipayEnum.alipay_dixintong:
			channelStr = "-迪信通";
			break;
		case ChannelAlipayEnum.alipay_suzhouruiyi:
			channelStr = "-苏州瑞翼";
			break;
		case ChannelAlipayEnum.alipay_TV:
			channelStr = "-电视";
			break;
		case ChannelAlipayEnum.alipay_HuaWei:
			channelStr = "-华为";
			break;
		case ChannelAlipayEnum.alipay_YouYouCun:
			channelStr = "-悠悠村";
			break;
		case ChannelAlipayEnum.alipay_YingYongBao:
			channelStr = "-应用宝";
			break;
		case ChannelAlipayEnum.alipay_4399:
			channelStr = "-4399";
			break;
		case ChannelAlipayEnum.alipay_YouKuTuDou:
			channelStr = "-优酷土豆";
			break;
		case ChannelAlipayEnum.alipay_PPS:
			channelStr = "-PPS";
			break;
		case ChannelAlipayEnum.alipay_SuNing:
			channelStr = "-苏宁";
			break;
		default:
			channelStr = string.Empty;
			break;
		}
		return channelStr;
	}

	/// <summary>
	/// Returns a fixed code string; tele_none, values outside the enum and several listed members
	/// give an empty string, and two members share one code.
	/// </summary>
	public string GetTeleChannel()
	{
		string channelStr = string.Empty;
		switch(m_teleChannel)
		{
		case ChannelTeleEnum.tele_kupai:
			channelStr = "80001017";
			break;
		case ChannelTeleEnum.tele_91:
			channelStr = "80001001";
			break;
		case ChannelTeleEnum.tele_360:
			channelStr = "80011046";
			break;
		case ChannelTeleEnum.tele_duoku:
			channelStr = "80001006";
			break;
		case ChannelTeleEnum.tele_samsung:
			channelStr = "80011042";
			break;
		case ChannelTeleEnum.tele_wandoujia:
			channelStr = "80001013";
			break;
		case ChannelTeleEnum.tele_uc:
			channelStr = "80011044";
			break;
		case ChannelTeleEnum.tele_sougouGame:
			channelStr = "80011045";
			break;
		case ChannelTeleEnum.tele_sougouInput:
			channelStr = "80011045";
			break;
		case ChannelTeleEnum.tele_xiaomi:
			channelStr = "80001021";
			break;
		case ChannelTeleEnum.tele_jinshan:
			channelStr = "80001025";
			break;
		case ChannelTeleEnum.tele_oppo:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_dangle:
			channelStr = "80011065";
			break;
		case ChannelTeleEnum.tele_anzhi:
			channelStr = "80001005";
			break;
		case ChannelTeleEnum.tele_yingyonghui:
			channelStr = "80001020";
			break;
		case ChannelTeleEnum.tele_lianxiang:
			channelStr = "80001024";
			break;
		case ChannelTeleEnum.tele_bubugao:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_jinli:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_dixintong:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_suzhouruiyi:
			channelStr = "80011060";
			break;
		case ChannelTeleEnum.tele_TV:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_HuaWei:
			channelStr = "80001002";
			break;
		case ChannelTeleEnum.tele_YouYouCun:
			channelStr = "80001018";
			break;
		case ChannelTeleEnum.tele_YingYongBao:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_4399:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_YouKuTuDou:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_PPS:
			channelStr = string.Empty;
			break;
		case ChannelTeleEnum.tele_SuNing:
			channelStr = string.Empty;
			break;
		default:
			channelStr = string.Empty;
			break;
		}
		return channelStr;
	}
}
