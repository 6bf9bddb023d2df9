using System;

/// <summary>
/// How strong the device is: 0 = weak (extra sounds and effects are left out), 1 = middle, 2 = strong.
/// </summary>
public class KQuality
{
	public static readonly KQuality Instance = new KQuality();

	public int _deviceLevel = Environment.ProcessorCount >= 4 ? 2 : Environment.ProcessorCount >= 2 ? 1 : 0;
}
