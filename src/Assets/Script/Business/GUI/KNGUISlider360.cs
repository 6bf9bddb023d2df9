using UnityEngine;

/// <summary>
/// A round slider: its background icon is filled around the circle as far as the value.
/// </summary>
public class KNGUISlider360 : UISlider
{
	public UISprite background;

	public void Refresh()
	{
		background.fillAmount = value;
	}
}
