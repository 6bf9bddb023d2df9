/// <summary>
/// What the Android build was made for: its channel.
/// </summary>
public static class AndroidBuildingConfig {
	public static KConfig.ChannelName channelID = KConfig.ChannelName.channel_91;
}
