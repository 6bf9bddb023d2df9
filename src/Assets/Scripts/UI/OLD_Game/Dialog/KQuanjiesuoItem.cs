/*
 * Gift-pack dialog. The got button reports a platform gift event and buys product 502 through
 * KUINetwork; on success, it closes the dialog, sets a flag, adds coins and grants every child
 * player.
 */
using UnityEngine;

public class KQuanjiesuoItem : KNGUIWidget
{
	GameObject _gotButton;
	GameObject _closeButton;





	public override void Open ()
	{
		base.Open ();
	}
	
	public override void OpenCompleted ()
	{
		base.OpenCompleted ();

		UIEventListener.Get(_gotButton).onClick += buyGift;
		UIEventListener.Get(_closeButton).onClick += Close;		
	}

	void buyGift (GameObject button)
	{
		KPlatform.Instance.OpenGiftPackEvent("childrenPackDialog");
        // The callback is subscribed before Buy, and BuyCallback removes itself first, so it
        // handles exactly one result.
        KUINetwork.Callback += BuyCallback;
        KUINetwork.Buy(KPacketBuy.BuyType.Prop, KShop.Instance.GetProductByID(502));
	}

    private void BuyCallback(bool result)
    {
        KUINetwork.Callback -= BuyCallback;
        // A failed purchase leaves the dialog open and changes nothing.
        if (result)
        {
            Close();
            KNGUIConfigs.childrenPackage = true;
            KGameState.Coin += 54000;
            foreach (string child in KPlayerManager.Instance.GetChildNames())
                KShop.Instance.GetPlayer(child).Buy(1);
            KNGUIController.Instance.OpenDialog("恭喜你获得了54000银币，并获得了炫酷角色贝儿、多多、萌羊羊、小费曼、姐姐、啾儿", null, "知道了", false, 0f);

        }
    }

	/// <summary>
	/// Adapts the click signature to the parameterless Close.
	/// </summary>
	void Close (GameObject button)
	{
		Close();
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		_gotButton = GetGOById("gotButton");
		_closeButton = transform.Find("closeButton").gameObject;

	}
}
