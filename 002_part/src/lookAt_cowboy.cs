using System;

[Serializable]
public class lookAt_cowboy : UnityEngine.MonoBehaviour
{
	private UnityEngine.Transform target;
	public virtual void Start()
	{
		target = UnityEngine.GameObject.Find("VR_Camera").transform;
	}
	/// <summary>
	/// Turns only around the vertical axis to face the camera, then adds 180 degrees so the model's
	/// back faces it, e.g. a yaw of 30 becomes 210.
	/// </summary>
	public virtual void Update()
	{
		this.transform.LookAt(target);
		int x;
		UnityEngine.Vector3 eulerAngles;
		x = 0;
		eulerAngles = this.transform.eulerAngles;
		eulerAngles.x = x;
		this.transform.eulerAngles = eulerAngles;
		int z;
		UnityEngine.Vector3 eulerAngles_1;
		z = 0;
		eulerAngles_1 = this.transform.eulerAngles;
		eulerAngles_1.z = z;
		this.transform.eulerAngles = eulerAngles_1;
		float y;
		UnityEngine.Vector3 eulerAngles_2;
		y = this.transform.eulerAngles.y + 180;
		eulerAngles_2 = this.transform.eulerAngles;
		eulerAngles_2.y = y;
		this.transform.eulerAngles = eulerAngles_2;
	}
}
