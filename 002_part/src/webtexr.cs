/*
 * Keeps the screen awake and, each frame, eases the bluetest object's rotation toward the VRCamera
 * object's rotation.
 */
using System;

[Serializable]
public class webtexr : UnityEngine.MonoBehaviour
{
	private int finded;
	private int fire;
	private UnityEngine.GameObject pricelgo;
	private UnityEngine.GameObject pricelgo_s;
	public virtual void Start()
	{
		UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		pricelgo = UnityEngine.GameObject.Find("bluetest");
		pricelgo_s = UnityEngine.GameObject.Find("VRCamera");
	}
	public virtual void Update()
	{
		// With factor deltaTime*5 at 60 fps, each frame closes about 8% of the remaining angle.
		pricelgo.transform.rotation = UnityEngine.Quaternion.Lerp(pricelgo.transform.rotation, pricelgo_s.transform.rotation, UnityEngine.Time.deltaTime * 5);
	}
}
