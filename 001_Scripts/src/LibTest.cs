/*
 * On Start, reaches the current Android activity through JNI and calls the static
 * generateNotification on a Java notification class. It passes the activity, an integer 0, a
 * title, a subtitle, a link string and two button labels, and this argument order must match the
 * Java method's parameters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using Assets.SyranexAPI.Scripts.UI.Components;

public class LibTest : MonoBehaviour
{

    // Use this for initialization
    void Start () {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass LocalNotifications = new AndroidJavaClass("com.syranex.localnotifications.NotificationGenerator");

        List<object> parameters = new List<object>();
        parameters.Add(activity);
        parameters.Add(0);
        parameters.Add("Test title");
        parameters.Add("Test subtitle");
        parameters.Add("http://api.vendor.example");
        parameters.Add("Confirm");
        parameters.Add("Decline");

        LocalNotifications.CallStatic("generateNotification", parameters.ToArray());

    }
}
