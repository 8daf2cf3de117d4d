/*
 * Each frame, this object faces VR_Camera, then pitch and roll are cleared so only yaw remains.
 */
using System;

[Serializable]
public class lookAt_cowboy : UnityEngine.MonoBehaviour
{
	private UnityEngine.Transform target;
	public virtual void Start()
	{
		target = UnityEngine.GameObject.Find("VR_Camera").transform;
	}
	public virtual void Update()
	{
		this.transform.LookAt(target);
		UnityEngine.Vector3 eulerAngles = this.transform.eulerAngles;
		eulerAngles.x = 0;
		this.transform.eulerAngles = eulerAngles;
		eulerAngles = this.transform.eulerAngles;
		eulerAngles.z = 0;
		this.transform.eulerAngles = eulerAngles;
		// Adding 180 degrees of yaw turns the object's back toward the camera.
		eulerAngles = this.transform.eulerAngles;
		eulerAngles.y += 180;
		this.transform.eulerAngles = eulerAngles;
	}
}
