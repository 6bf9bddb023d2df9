/*
 * Pet catalogue. Open places three pets on each KPetHandbookItem row in the grid, hides slots past
 * the last pet and fills rarity, name, icon, description and lock state. ClickPet reads a petArr
 * index from the clicked object's name, closes this page and opens KPetDetailWidget with that pet.
 */
using UnityEngine;

public class KPetHandbookWidget : KNGUIWidget
{

	UnityEngine.Transform _grid;
	KBottomWidget _bottomWidget;

	KShopPet[] petArr;

	public static KPetHandbookWidget Instance;

	
	public void ClickPet (GameObject button)
	{
		Close();
		// The clicked object's name must parse to an index into petArr.
		int index = (button.name.ToInt());
		KPetDetailWidget.currPet = petArr[index];
		KNGUIController.Instance.CreateWidget("KPetDetailWidget", false, true);
	}
	
	public override void Open ()
	{
		_bottomWidget = KNGUIController.Instance.CreateWidget("KBottomWidget", false, true) as KBottomWidget;
		if (_bottomWidget) {
			_bottomWidget.startButton.SetActive(false);
		}
		petArr = KShop.Instance.GetPets();
		if (petArr != null && petArr.Length > 0) {
			// Integer division before the float: 7 pets give (6 / 3) + 1 = 3 rows, and slots 7 and
			// 8 of the last row are hidden.
			float numRow = (petArr.Length - 1) / 3 + 1;
			for (int i = 0; i < numRow; i ++) {
				KPetHandbookItem item = KNGUIController.Instance.CreateWidget("KPetHandbookItem", false, true) as KPetHandbookItem;
				item.transform.parent = _grid;
				for (int j = 0; j < 3; j ++) {
					int index = j + i * 3;
					item.InitItem(j, index);
					if (index >= petArr.Length) {
						item.itemArr[j].go.SetActive(false);
						continue;
					}
					
					KNGUIUtils.SetRarity(ref item.itemArr[j].levelIcon, petArr[index].rarityDescription);
					item.itemArr[j].nameLabel.label.text = petArr[index].itemDisplayName;
					KNGUIUtils.SetIcon(ref item.itemArr[j].icon, petArr[index].iconName, true);
					item.itemArr[j].contentLabel.label.text = petArr[index].itemDescription;
					item.RefreshItem(j, petArr[index].itemLocked);
				}
			}
		}
		base.Open ();
	}
	
	public override void OpenCompleted ()
	{
		base.OpenCompleted ();
		UIEventListener.Get(_bottomWidget.returnButton).onClick += ClickReturn;
	}
	
	public override void Close ()
	{
		_bottomWidget.Close();
		
		base.Close ();
	}
	
	public override void OnEnable ()
	{
		// Instance is set before base.OnEnable runs.
		Instance = this;
		
		base.OnEnable ();
		_grid = GetComponentInChildren<UIGrid>().transform;
	}
}
