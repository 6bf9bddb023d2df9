/*
 * Inherits KNGUIWidget's open and close lifecycle unchanged, adding nothing.
 */
using UnityEngine;

public class KIndicatorWidget : KNGUIWidget
{
  
}
