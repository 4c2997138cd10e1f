/// <summary>
/// Store channel; Google_play is the default (0).
/// </summary>
public enum ChannelType
{
	Google_play,
}
