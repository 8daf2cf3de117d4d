/*
 * Logs the device's unique identifier once when the component starts.
 */
using Assets.SyranexAPI.Scripts;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts.Utils
{
    public class DebugDevice : MonoBehaviour {

        void Start () {
	        Debug.Log("DeviceID: " + SystemInfo.deviceUniqueIdentifier);
	    }
    }
}
