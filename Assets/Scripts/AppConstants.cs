/*
 * Gathers app-wide constants: player preference key names, folder and path names, platform tags,
 * per-room user limits, skybox mode ids and the text of the plugin permission warning. Other code
 * reads these members by name, so editing a key string changes which stored preference is read.
 */
using UnityEngine;

public class AppConstants
{
    /// <summary>
    /// Matches the text .NET produces for false.ToString(), so a web error flag can be compared as
    /// a string.
    /// </summary>
    public const string webErrorIsFalse = "False";

    public const string customImageMapFolder = "CustomImageMaps";
    public const string customBoothMapFolder = "CustomBoothMaps";

    public const string platformWindows = "windows";
    public const string platformMac = "mac";
    public const string platformWebGL = "webgl";

    /// <summary>
    /// Static rather than const, so this key can be reassigned at runtime.
    /// </summary>
    public static string windowedModeSavedVariable = "windowedMode";

    //******player preferences keys (the small persistent database on each device)
    public const string worldSavePath = "worlds";
    public const string username = "username";
    public const string realname = "realname";
    public const string aboutme = "aboutme";
    public const string interests = "interests";
    public const string timestamp = "timestamp";

    public const int softMaxUsersPerRoom = 70; // below 85
    public const int hardMaxUsersPerRoom = 83; // our software design limit, rounding down from 85
    /// <summary>
    /// Declared as byte, unlike the int limits; 85 fits within byte's 0 to 255 range.
    /// </summary>
    public const byte trueMaxUsersPerRoom = 85;

    //image max size
    public const int imageMaxSize = 2048;

    public const string chosenMicIndex = "chosenMicIndex";
    public const string chosenMicName = "chosenMicName";

    public const string micCalibrationValue = "micCalibrationValue";

    public const string chosenJitterBuffer = "chosenJitterBuffer";
    public const string chosenBitrate = "chosenBitrate";
    /// <summary>
    /// The stored key is chosenSamplingRate1, so values saved under plain chosenSamplingRate are
    /// not read through this constant.
    /// </summary>
    public const string chosenSamplingRate = "chosenSamplingRate1";
    public const string chosenFrameDuration = "chosenFrameDuration";
    public const string chosenUpdateInterval = "chosenUpdateInterval";
    public const string chosenAudioQualityPreset = "chosenAudioQualityPreset";

    public const string savedVoiceDetectThreshold = "savedVoiceDetectThreshold";

    public const float defaultVoiceDetectThreshold = 0.01f;

    public const string selfMuted = "selfMuted";

    public const string boothLogoImagePathUrl = "logoImagePathUrl";
    public const string boothFeatureImagePathUrl = "featureImagePathUrl";

    public const string templatesRootPath = "templates";

    public const string defaultWorldKey = "agora_expo_tdzrbpezh2jzzu";

    //Skybox
    public const int BOX_MODE = 0;
    /// <summary>
    /// Ids run 0, 1, 2, so each mode has a distinct value.
    /// </summary>
    public const int MESH_MODE = 1;
    public const int SPHERE_MODE = 2;

    //*****Warning message Plugin permissions*******
    public const string pluginPermissionGrantWarningTitle = "Custom Code Plugin!!!";
    /// <summary>
    /// Part1 ends with a colon and space and Part2 starts with a newline, so text placed between
    /// them reads as one message.
    /// </summary>
    public const string pluginPermissionGrantWarningPart1 = "The host has added a plugin with custom code: ";
    public const string pluginPermissionGrantWarningPart2 = "\n Do you trust the host and want to continue, or leave the experience?";
    public const string pluginPermissionGrantAcceptButtonText = "Continue";
    public const string pluginPermissionGrantDenyButtonText = "Leave";

    public const string pluginWorldPermissionGrantWarningPart1 = "The host has added a world with custom code: ";


    public const string pluginPermissionGrantWarningPart1InRoom = "The host has added a plugin: ";
    

}
