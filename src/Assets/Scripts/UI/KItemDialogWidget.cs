/*
 * Reward dialog for one to three items: Open fills the content, names and icons, then lays out the
 * item slots by count, and OK closes it and fires ClickOkAction once.
 */
using System;
using UnityEngine;

public class KItemDialogWidget : KNGUIWidget
{
  private UILabel _nameLabel1;
  private UILabel _nameLabel2;
  private UILabel _nameLabel3;
  private GameObject _okButton;
  private UILabel _contentLabel;
  private Transform _item1;
  private Transform _item2;
  private Transform _item3;
  private UISprite _icon1;
  private UISprite _icon2;
  private UISprite _icon3;
  /// <summary>
  /// Horizontal offset for the two-item layout: slot 1 goes to x = -80 and slot 2 to x = 80.
  /// </summary>
  private float xWith2 = 80f;
  
  public event Action ClickOkAction;
  public override void Open()
  {
    UIEventListener.Get(_okButton).onClick += this.ClickOk;
    base.Open();
  }
  public void Open(string content, int count, string icon1, string name1, string icon2 = "", string name2 = "", string icon3 = "", string name3 = ""){
    Open();
    
    _contentLabel.text = content;
    _nameLabel1.text = name1;
    _nameLabel2.text = name2;
    _nameLabel3.text = name3;
    KNGUIUtils.SetIcon(ref _icon1, icon1);
    KNGUIUtils.SetIcon(ref _icon2, icon2);
    KNGUIUtils.SetIcon(ref _icon3, icon3);
    // Layout changes are not undone here; CloseCompleted destroys the object, so each dialog
    // starts from the prefab layout. A count other than 1, 2 or 3 leaves all three slots as the
    // prefab has them.
    switch(count){
      case 1:
        _item2.gameObject.SetActive(false);
        _item3.gameObject.SetActive(false);
        break;
      case 2:
        // y is kept and z forced to 0 for both the slots and their name labels.
        _item1.localPosition = new Vector3(-xWith2, _item1.localPosition.y, 0);
        _item2.localPosition = new Vector3(xWith2, _item2.localPosition.y, 0);
        _nameLabel1.transform.localPosition = new Vector3(-xWith2,  _nameLabel1.transform.localPosition.y, 0);
        _nameLabel2.transform.localPosition = new Vector3(xWith2, _nameLabel2.transform.localPosition.y, 0);
        _item3.gameObject.SetActive(false);
        break;
      case 3:
        
        break;
    }
    
  }
  private void ClickOk(GameObject button){
    Close();
    // Closes before invoking, and clears the action so it fires only once.
    if(ClickOkAction != null){
      ClickOkAction();
      ClickOkAction = null;
    }
  }
  public override void OnEnable()
  {
    base.OnEnable();
    _nameLabel1 = GetGOById("nameLabel1").GetComponent<UILabel>();
    _nameLabel2 = GetGOById("nameLabel2").GetComponent<UILabel>();
    _nameLabel3 = GetGOById("nameLabel3").GetComponent<UILabel>();
    _okButton = GetGOById("okButton");
    _contentLabel = GetGOById("contentLabel").GetComponent<UILabel>();
    _item1 = transform.Find("bg/bg/bg1");
    _item2 = transform.Find("bg/bg/bg2");
    _item3 = transform.Find("bg/bg/bg3");
    _icon1 = transform.Find("bg/bg/bg1/icon").GetComponent<UISprite>();
    _icon2 = transform.Find("bg/bg/bg2/icon").GetComponent<UISprite>();
    _icon3 = transform.Find("bg/bg/bg3/icon").GetComponent<UISprite>();
  }
  
}
