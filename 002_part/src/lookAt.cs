/*
 * Each frame, this object turns to face the VR_Camera object, then its pitch and roll are zeroed
 * so it only turns about the vertical axis.
 */
using System;

[Serializable]
public class lookAt : UnityEngine.MonoBehaviour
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
	}
}
