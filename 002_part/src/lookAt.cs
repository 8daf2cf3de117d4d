using System;

[Serializable]
public class lookAt : UnityEngine.MonoBehaviour
{
	private UnityEngine.Transform target;
	public virtual void Start()
	{
		target = UnityEngine.GameObject.Find("VR_Camera").transform;
	}
	/// <summary>
	/// Faces the camera while keeping upright: pitch and roll are zeroed after LookAt.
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
	}
}
