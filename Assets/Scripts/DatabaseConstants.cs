/// <summary>
/// A central table of server endpoints and web page addresses used by the app, held as static
/// string fields grouped by feature. Most entries are built by appending a script path to
/// serverURL. The billing and score entries hard-code their own hosts instead, and some pages are
/// full literals. Every field is an ordinary mutable static, initialised once in declaration order
/// when the class is first used.
/// </summary>
public static class DatabaseConstants
{
    // urls
    #region urls

    public static string serverURL = "https://hub.platform.example";
    /// <summary>
    /// Derived entries are concatenated when the class initialises, after serverURL, because static
    /// initialisers run top to bottom. Assigning serverURL at run time afterwards leaves every
    /// derived field pointing at the old host.
    /// </summary>
    public static string register = serverURL + "/Login/newRegister.php";
    public static string login = serverURL + "/Login/newLogin.php";
    public static string automaticLogin = serverURL + "/Login/automaticLogin.php";
    /// <summary>
    /// Avatar options use separate set and get scripts, like the profile pair below.
    /// </summary>
    public static string avatarOptionsSet = serverURL + "/Avatar/avatarOptionsSet.php";
    public static string avatarOptionsGet = serverURL + "/Avatar/avatarOptionsGet.php";
    public static string getProfileDetails = serverURL + "/User/userProfileGet.php";
    public static string setProfileDetails = serverURL + "/User/userProfileSet.php";
    public static string generateTag = serverURL + "/User/generateTag.php";
    public static string checkTag = serverURL + "/User/checkTag.php";
    public static string avatarCardInfoGet = serverURL + "/User/getCardInfo.php";
    public static string sendFriendRequest = serverURL + "/Friend/sendFriendRequest.php";
    public static string viewFriendRequests = serverURL + "/Friend/viewFriendRequests.php";
    public static string decideFriendRequest = serverURL + "/Friend/decideRequest.php";
    public static string viewFriendsList = serverURL + "/Friend/viewAllFriends.php";
    public static string hostEvent = serverURL + "/Room/hostEvent.php";
    public static string linkedinSignUp = serverURL + "/Website/includes/linkedinLoginApp.php";

    // legal and information links
    public static string licenseAgreement = "https://storage.platform.example/legal/TermsOfService_2.20.2023.pdf";
    /// <summary>
    /// Unlike the license agreement above, this document is served from serverURL, so it follows
    /// the main host.
    /// </summary>
    public static string privacyPolicy = serverURL + "/img/Beta_Program_Notice.pdf";
    public static string communityGuidelines = "https://vrsite.example/ethos-and-community-guidelines/";
    /// <summary>
    /// Written out in full although it shares serverURL's host, so a change to serverURL does not
    /// carry over to it.
    /// </summary>
    public static string forgotPassword = "https://hub.platform.example/forgotPassword";
    public static string unitySDK = "https://www.platform.example/unitysdk/";
    public static string discoverPage = "https://vrsite.example/discover";
    public static string documentation = "https://docs.platform.example/";
    public static string faq = "https://docs.platform.example/FAQ-694e768a3d994537a826575fe9fe38f7";

    // events
    public static string imgHandler = serverURL + "/customImg/imgHandler.php";
    /// <summary>
    /// Event records have separate set, update, get and delete scripts; changeEventCode, the
    /// feature image pair and the creator lookup sit in the same folder.
    /// </summary>
    public static string eventDataSet = serverURL + "/EventS3/eventDataSet.php";
    public static string eventDataUpdate = serverURL + "/EventS3/eventDataUpdate.php";
    public static string eventDataGet = serverURL + "/EventS3/eventDataGet.php";
    public static string eventDataDelete = serverURL + "/EventS3/eventDataDelete.php";
    public static string allMyEventsGet = serverURL + "/EventS3/allMyEventsGet.php";
    public static string changeEventCode = serverURL + "/EventS3/changeEventCode.php";
    /// <summary>
    /// canCustomEvent shares the custom image folder with imgHandler rather than the event folder.
    /// </summary>
    public static string canCustomEvent = serverURL + "/customImg/customEventGet.php";
    public static string uploadFeatureImage = serverURL + "/EventS3/UploadFeatureImage.php";
    public static string getFeatureImage = serverURL + "/EventS3/GetFeatureImage.php";
    public static string eventCreatorGet = serverURL + "/EventS3/EventCreaterGet.php";

    //roles
    public static string eventRoleGet = serverURL + "/eventPermissionCheck/eventRoleGet.php";
    /// <summary>
    /// Role get, set and delete form one trio in the permission-check folder.
    /// </summary>
    public static string eventRoleSet = serverURL + "/eventPermissionCheck/eventRoleSet.php";
    public static string eventRoleDelete = serverURL + "/eventPermissionCheck/eventRoleDelete.php";

    // in-app subs
    public static string getCustomerPortalLink = serverURL + "/Stripe/getCustomerPortalLink.php";

    // editor related
    public static string getOfficialWorlds = serverURL + "/SdkPlatform/displayOfficialWorlds.php";
    /// <summary>
    /// World listing, lookup, deletion and sharing entries all live in the same SDK platform
    /// folder.
    /// </summary>
    public static string getMyWorlds = serverURL + "/SdkPlatform/displayMyWorlds.php";
    public static string deleteWorld = serverURL + "/SdkPlatform/deleteWorld.php";
    public static string generateShareCode = serverURL + "/SdkPlatform/generateNewShareCode.php";
    public static string creareSharedWorld = serverURL + "/SdkPlatform/createSharedWorld.php";
    public static string getWorld = serverURL + "/SdkPlatform/getWorld.php";
    public static string getCustomImageMaps = serverURL + "/SdkPlatform/getCustomImageMapPaths.php";
    public static string getCustomBoothMaps = serverURL + "/SdkPlatform/getCustomBoothMapPaths.php";

    // analytics
    public static string joinEvent = serverURL + "/eventStats/submitEventStats.php";
    /// <summary>
    /// CoreRoomAnalytics.SendTimeUpdate_Analytic posts the cumulative time in the event here.
    /// </summary>
    public static string updateEventTime = serverURL + "/eventStats/updateEventStats.php";
    public static string getnumberOfJoins = serverURL + "/eventStats/getJoinsEvent.php";
    public static string getTotalTimeSpent = serverURL + "/eventStats/getTimeSpentEvent.php";
    public static string getUniqueUsersPerEvent = serverURL + "/eventStats/getUniqueUsersEvent.php";
    public static string getPeakCCU = serverURL + "/eventStats/getPeakCCUEvent.php";
    /// <summary>
    /// CoreRoomAnalytics.SendCustomSlotCountEvent posts each custom slot press, with its slot
    /// number and link, here.
    /// </summary>
    public static string setCustomSlotEvent = serverURL + "/eventStats/submitClickSlotEvent.php";
    public static string getCustomslotCount = serverURL + "/eventStats/getSlotsEvent.php";
    public static string hasAnalyticsPermission = serverURL + "/eventStats/hasBasicAnalytics.php";

    //subs urls
    public static string getUserSubscription = "https://billing.vrsite.example" + "/Stripe/getUserSubscription.php";
    /// <summary>
    /// The billing host is repeated as a literal on each of these four lines, so moving it means
    /// editing all four; serverURL does not affect them.
    /// </summary>
    public static string getSubscriptions = "https://billing.vrsite.example" + "/Stripe/getSubscriptions.php";
    public static string SubscribeUser = "https://billing.vrsite.example" + "/Stripe/subscribeUser.php";
    /// <summary>
    /// Targets a portal-link script of the same name as getCustomerPortalLink, but on the billing
    /// host instead of serverURL.
    /// </summary>
    public static string ManageSubscription = "https://billing.vrsite.example" + "/Stripe/getCustomerPortalLink.php";


    //Score Saving
    public static string getSetHighestScorer = "https://dev.vrsite.example/games/getScores.php";

    /// <summary>
    /// Both score entries use a separate host literal and do not follow serverURL.
    /// </summary>
    public static string getUserRank = "https://dev.vrsite.example/games/getRank.php";

    //Sandbox URLS
    public static string createNewSandbox = serverURL + "/SandBox/createNewSandbox.php";
    /// <summary>
    /// Sandbox entries cover create, list, get, update, save-as-new, delete and duplicate, each as
    /// its own script.
    /// </summary>
    public static string mySandboxes = serverURL + "/SandBox/mySandboxes.php";
    public static string getSandbox = serverURL + "/SandBox/getSandbox.php";
    public static string updateSandbox = serverURL + "/SandBox/updateSandbox.php";
    public static string saveAsNewSandbox = serverURL + "/SandBox/saveAsNewSandbox.php";
    public static string deleteSandbox = serverURL + "/SandBox/deleteSandbox.php";
    public static string duplicateSandbox = serverURL + "/SandBox/duplicateSandbox.php";

    //Plugin related
    public static string getPlugin = serverURL + "/SandBox/getPlugin.php";
    public static string myPlugins = serverURL + "/SandBox/myPlugins.php";
    public static string getOfficialPlugins = serverURL + "/SandBox/getOfficialPlugins.php";
    public static string deletePlugin = serverURL + "/SandBox/deletePlugin.php";
    public static string updateSharedPlugin = serverURL + "/SandBox/updateSharedPlugin.php";
    public static string revertSharedPlugin = serverURL + "/SandBox/revertSharedPlugin.php";

    public static string addPluginToSandbox = serverURL + "/SandBox/loadPluginInSandbox.php";
    public static string loadedPlugins = serverURL + "/SandBox/loadedPluginsSandbox.php";
    public static string removeLoadedPlugins = serverURL + "/SandBox/removeLoadedPlugin.php";
    public static string createSharedPlugin = serverURL + "/SandBox/createSharedPlugin.php";
    /// <summary>
    /// A full web page literal, not a server script, placed among the plugin entries.
    /// </summary>
    public static string marketplace = "https://www.platform.example/marketplace";

    //Asset Library
    public static string createAsset = serverURL + "/Library/createAsset.php";
    /// <summary>
    /// Asset library entries; my3dAssets is a separate script from myAssets.
    /// </summary>
    public static string getAssets = serverURL + "/Library/getAssets.php";
    public static string getAsset = serverURL + "/Library/getAsset.php";
    public static string myAssets = serverURL + "/Library/myAssets.php";
    public static string my3dAssets = serverURL + "/Library/my3dAssets.php";
    public static string deleteAsset = serverURL + "/Library/deleteAsset.php";

    //Templates
    public static string createTemplate = serverURL + "/Templates/createTemplate.php";
    /// <summary>
    /// Templates have their own share-code generate and copy scripts, separate from the world
    /// share-code entry above.
    /// </summary>
    public static string deleteTemplate = serverURL + "/Templates/deleteTemplate.php";
    public static string getMyTemplateCards = serverURL + "/Templates/getMyTemplateCards.php";
    public static string getOfficialTemplateCards = serverURL + "/Templates/getOfficialTemplateCards.php";
    public static string getTemplateFullInfo = serverURL + "/Templates/getTemplateFullInfo.php";
    public static string generateTemplateShareCode = serverURL + "/Templates/generateShareCodeForTemplate.php";
    public static string copyTemplateViaShareCode = serverURL + "/Templates/copyTemplateViaShareCode.php";


    //player report
    public static string sendPlayerLogs = serverURL + "/BugReports/submitReport.php";

    //ban user from event
    public static string banUser = serverURL + "/Bans/banUser.php";
	
	// AI Image Gen - SharadesView
    public static string generateSharadesImage = serverURL + "/AISharades/getImageAISharades.php";

    public static string devServerURL = "https://hub.vrsite.example";

    /// <summary>
    /// Holds the text False, the same text bool.ToString() gives for false, so a string result can
    /// be compared with it.
    /// </summary>
    public static string webErrorIsFalse = "False";
    /// <summary>
    /// A bare domain name with no scheme or path, unlike the other entries.
    /// </summary>
    public static string serverDomain = "vrsite.example";
    /// <summary>
    /// Ends with the roomCode query key and an equals sign, so a caller appends the room code
    /// directly; an empty code leaves the parameter empty.
    /// </summary>
    public static string eventPageLinkBase = serverURL + "/event?roomCode=";

    #endregion
}
