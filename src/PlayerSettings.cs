/*
 * Holds the player's video, audio, language and gameplay options as plain serializable fields with
 * default values. Clone returns a separate copy of all eleven fields, so edits to the copy leave
 * the original unchanged.
 */
using System;
using UnityEngine;

/// <summary>
/// Player-configurable settings for video, audio, language and gameplay options.
/// </summary>
[Serializable]
public class PlayerSettings
{
    /// <summary>
    /// Stored in the serialized data next to the settings.
    /// </summary>
    public int version = 1;
    public int resolutionWidth = 1920;
    public int resolutionHeight = 1080;
    public int windowMode;
    public int musicVolume = 100;
    public int sfxVolume = 100;
    public bool mute;
    public bool confirmShopBuy = true;
    public bool playInBackground;
    public bool allowDyingFromBloodPrice;
    public int language;

    /// <summary>
    /// Because every field is a value type, the copy shares nothing with the original.
    /// </summary>
    public PlayerSettings Clone()
    {
        return new PlayerSettings
        {
            version = version,
            resolutionWidth = resolutionWidth,
            resolutionHeight = resolutionHeight,
            windowMode = windowMode,
            musicVolume = musicVolume,
            sfxVolume = sfxVolume,
            mute = mute,
            playInBackground = playInBackground,
            confirmShopBuy = confirmShopBuy,
            allowDyingFromBloodPrice = allowDyingFromBloodPrice,
            language = language
        };
    }
}
