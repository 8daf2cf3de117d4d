using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using Assets.SyranexAPI.Scripts.UI.Components;

/// <summary>
/// Calls the Android notification plugin's static generateNotification with activity, an int,
/// title, subtitle, URL and the two button labels.
/// </summary>
public class LibTest : MonoBehaviour
{

    // Use this for initialization
    void Start () {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass LocalNotifications = new AndroidJavaClass("com.syranex.localnotifications.NotificationGenerator");

        // The order of the parameters must match the Java method's signature.
        List<object> parametrs = new List<object>();
        parametrs.Add(activity);
        parametrs.Add(0);
        parametrs.Add("Test title");
        parametrs.Add("Test subtitle");
        parametrs.Add("http://api.vendor.example");
        parametrs.Add("Confirm");
        parametrs.Add("Decline");

        LocalNotifications.CallStatic("generateNotification", parametrs.ToArray());

    }
}
