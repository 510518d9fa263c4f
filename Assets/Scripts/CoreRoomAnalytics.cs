/*
 * A single scene-wide component that reports a user's time in an event, and presses on custom
 * media slots, to the analytics server. Update adds each frame's delta to a running total. Once
 * 300 seconds have built up since the last send, it starts a coroutine that posts that total. Both
 * senders build a form from UserCredentials.instance and PlayerPrefs values, wait for the POST,
 * and then only log either the error or the raw response.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CoreRoomAnalytics : MonoBehaviour
{
    private float timeElapsedSinceLastTimeInEventUpdate = 0;
    /// <summary>
    /// Seconds between time updates; at 60 frames per second this is about 18000 frames.
    /// </summary>
    private float timerUpdateLimit = 300f;
    private float totalTimeInEvent = 0f;

    public static CoreRoomAnalytics instance;
    private void Awake()
    {
        // The first instance to wake becomes instance; any later one destroys its whole
        // GameObject, not only this component.
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        TrackTimeInEvent();
    }

    void TrackTimeInEvent()
    {
        //count up total time in event
        totalTimeInEvent += Time.deltaTime;

        //after set amount of elapsed time, update room analytics about time in event
        timeElapsedSinceLastTimeInEventUpdate += Time.deltaTime;
        // The counter is set back to zero rather than reduced by the limit, so any overshoot is
        // dropped: reaching 300.02 starts the next interval at 0, not 0.02.
        if (timeElapsedSinceLastTimeInEventUpdate >= timerUpdateLimit)
        {
            timeElapsedSinceLastTimeInEventUpdate = 0;
            CallSendTimerUpdate();
        }
    }

    public void CallSendTimerUpdate()
    {
        base.StartCoroutine(SendTimeUpdate_Analytic());
    }
    public IEnumerator SendTimeUpdate_Analytic()
    {
        WWWForm form = new WWWForm();

        form.AddField("userID", UserCredentials.instance.userID);
        form.AddField("sessionToken", UserCredentials.instance.sessionToken);
        form.AddField("joinID", PlayerPrefs.GetString("JoinID_Analytics"));
        // The total is never reset, so each update carries all time since this component started,
        // not just the last interval.
        form.AddField("timeSpent", totalTimeInEvent.ToString());
        form.AddField("anonymID", UserCredentials.instance.analyticsID);

        using UnityWebRequest www = UnityWebRequest.Post(DatabaseConstants.updateEventTime, form);

        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.SendWebRequest();

        // A failed send is only logged and not retried; the next update still carries the full
        // total.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(base.name + ":Error SendJoinRoomAnalytics " + www.error);
        }
        else
        {
            string response = www.downloadHandler.text;

            // JSON CODE
            JSONNode jsonResponse = JSON.Parse(response);

            Debug.Log("SendTimeUpdate_Analytic response: " + response);
        }
    }


    public void CallCustomSlotPressed(int slotNum, string url)
    {
        base.StartCoroutine(SendCustomSlotCountEvent(slotNum, url));
    }
    public IEnumerator SendCustomSlotCountEvent(int slotNum, string url)
    {
        WWWForm form = new WWWForm();

        form.AddField("userID", UserCredentials.instance.userID);
        form.AddField("sessionToken", UserCredentials.instance.sessionToken);
        form.AddField("eventCode", PlayerPrefs.GetString("EventCode_Analytics"));
        form.AddField("joinID", PlayerPrefs.GetString("JoinID_Analytics"));
        form.AddField("anonymID", UserCredentials.instance.analyticsID);
        form.AddField("slotno", slotNum);
        form.AddField("url", url);

        using UnityWebRequest www = UnityWebRequest.Post(DatabaseConstants.setCustomSlotEvent, form);

        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(base.name + ":Error SendCustomSlotCountEvent " + www.error);
        }
        else
        {
            string response = www.downloadHandler.text;

            // JSON CODE
            JSONNode jsonResponse = JSON.Parse(response);

            Debug.Log("SendCustomSlotCountEvent response: " + response);
        }
    }

}
