/*
 * Opens a store page chosen by channel; channels other than Google_play give an empty URL, which
 * is still passed to OpenURL.
 */
using UnityEngine;

public class RateManager
{
	public static ChannelType channel;
    public static string getUrl()
    {
        if (channel == ChannelType.Google_play)
        {
            return "https://play.google.com/store/apps/details?id=com.renmeza.arrowio";
        }
        return string.Empty;

    }
    public static void OpenUrl()
    {
        Application.OpenURL(getUrl());
    }
}
