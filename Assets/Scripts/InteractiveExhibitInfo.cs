/*
 * Activating the exhibit acts on its url according to its media type. Images open in the system
 * browser, videos play through the video streaming manager with this object's transform passed in,
 * and web links load through the swarm manager. An empty url does nothing. Only image and video
 * presses are reported to CoreRoomAnalytics with the slot number.
 */
using UnityEngine;

public class InteractiveExhibitInfo : InteractiveInfoAdvance
{
    public string url;
    public CustomImageObject.MediaType mediaType;
    [HideInInspector] public int slotNumber;

    public override void ActivateInPlayMode()
    {
        if (url != "")
        {
            if (!url.ToLower().Contains("https://") && !url.ToLower().Contains("http://"))
            {
                url = "https://" + url;
                Debug.Log("Incorrect URL formatting, attempting to correct");
            }

            if (mediaType == CustomImageObject.MediaType.image)
            {
                IMenuManagerDesktop menuManagerDesktop = SDKObjectsManager.instance.menuManagerDesktop as IMenuManagerDesktop;
                menuManagerDesktop.MenuWasJustToggledOffIgnoreFirstRotationBecauseMacBug(true);
                Application.OpenURL(url);
                CoreRoomAnalytics.instance.CallCustomSlotPressed(slotNumber, url);
                Debug.Log("Custom image pressed: " + slotNumber);
            }
            else if (mediaType == CustomImageObject.MediaType.video)
            {
                Debug.Log("Play video: " + url);

                IVideoStreamingManager videoStreamingManager = SDKObjectsManager.instance.videoStreamingManager as IVideoStreamingManager;
                videoStreamingManager.PlayVideo(url, this.gameObject.transform, false);
                CoreRoomAnalytics.instance.CallCustomSlotPressed(slotNumber, url);
                Debug.Log("Custom video pressed: " + slotNumber);
            }
			else if (mediaType == CustomImageObject.MediaType.WebLink)
			{
			    Debug.Log("Weblink url: " + url);

				ISwarmManager swarmManager = SDKObjectsManager.instance.swarmManager as ISwarmManager;
				swarmManager.LoadURL(url);	
			}
			
		}
    }

    void ActivateVideo()
    {

    }

}
