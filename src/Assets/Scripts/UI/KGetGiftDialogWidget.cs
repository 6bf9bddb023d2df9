/*
 * Reward dialog. Open(content, title) fills the content and button labels, and OK either closes
 * the dialog or, while the shared static needRetry is set, shows the indicator and resends the
 * packet; either way ClickOkAction then fires once.
 */
using System;
using UnityEngine;

public class KGetGiftDialogWidget : KNGUIWidget
{
  private UILabel _contentLabel;
  private UILabel _buttonLabel;
  private GameObject _okButton;
  
  public event Action ClickOkAction;
  public override void Open()
  {
    UIEventListener.Get(_okButton).onClick += this.ClickOk;
    base.Open();
  }
  public void Open(string contentString, string title = "领取"){
    Open();
    _buttonLabel.text = title;
    _contentLabel.text = contentString;
  }
  private void ClickOk(GameObject button){
    if (needRetry)
    {
      KNGUIController.Instance.OpenIndicator();
      KNetPacket.ResendPacket();
    }
    else
    {
      Close();
    }
    // The action is cleared after firing, so each subscription serves a single click.
    if(ClickOkAction != null){
      ClickOkAction();
      ClickOkAction = null;
    }    
  }
  public override void OnEnable()
  {
    base.OnEnable();
    _okButton = GetGOById("okButton").gameObject;
    _buttonLabel = GetGOById("buttonTitle").GetComponent<UILabel>();
    _contentLabel = GetGOById("countentLabel").GetComponent<UILabel>();
  }
  public static bool needRetry = false;
}
