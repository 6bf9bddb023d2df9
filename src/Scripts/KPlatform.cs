using UnityEngine;

/// <summary>
/// The game's bridge to the platform SDK: online parameters, server address, SMS billing, share, review, feedback, web views, events and ads.
/// </summary>
public class KPlatform : MonoBehaviour {
	public enum shareType
	{
		weixin
	}

	public static KPlatform Instance;

	void Awake()
	{
		Instance = this;
	}

	#region Config

	/// <summary>Asks the SDK for an online parameter; the answer goes to KConfig.</summary>
	public void GetOnlineParameters(string key, string defaultValue, string option)
	{
		KConfig.Instance.ConfigOnlineParameters(key, PlatformSDK.GetOnlineParameter(key, defaultValue));
	}

	/// <summary>Asks the SDK for a reachable server; the answer goes to KConfig.</summary>
	public void GetAvailableUrl()
	{
		KConfig.Instance.SetConnectUrl(PlatformSDK.GetAvailableUrl());
	}

	/// <summary>SMS billing is on when the channel pays through a carrier.</summary>
	public void SetSmsEnabled()
	{
		KConfig config = KConfig.Instance;
		PlatformSDK.SetSmsEnabled(config.m_bUseCmccPay || config.m_bUseUnicomPay || config.m_bUseTelePay || config.m_bUseMobileMM);
	}

	/// <summary>Bills a real-money price; true when the player paid.</summary>
	public bool Pay(string item, float price)
	{
		return PlatformSDK.Pay(item, price);
	}

	#endregion

	#region Services

	public void Share(shareType type, string text)
	{
		PlatformSDK.Request("share " + type + ": " + text);
	}

	public void Review()
	{
		PlatformSDK.Request("review");
	}

	public void Feedback()
	{
		PlatformSDK.Request("feedback");
	}

	public void OpenWebView(string url)
	{
		PlatformSDK.Request("web view " + url);
	}

	public void OpenUiEvent(string eventName)
	{
		PlatformSDK.Request("ui event " + eventName);
	}

	public void OpenGiftPackEvent(string eventName)
	{
		PlatformSDK.Request("gift pack event " + eventName);
	}

	public void MainPlaqueAD()
	{
		PlatformSDK.Request("plaque ad");
	}

	#endregion
}
