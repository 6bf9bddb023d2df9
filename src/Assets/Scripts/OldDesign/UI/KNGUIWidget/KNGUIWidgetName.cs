/// <summary>
/// Names of the menu screens that the game end screen can jump back to.
/// </summary>
public enum KNGUIWidgetName
{
	KCharacterDetailWidget,
	KPetDetailWidget
}
