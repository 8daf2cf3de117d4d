/*
 * On start, this projectile turns to face the VR_Camera object, moves the shot2 audio source to
 * its own position and plays it. It then uses iTween to move toward coordinates taken from the
 * camera position, with y lowered by 0.2, over 0.3 seconds. It also shrinks to zero scale over 0.1
 * seconds. When the move ends, iTween calls Stop, which destroys the object.
 */
using System;
using System.Collections;

[Serializable]
public class gunfire : UnityEngine.MonoBehaviour
{
	private UnityEngine.Transform target;
	private UnityEngine.AudioSource snd_fire;
	public virtual void Start()
	{
		target = UnityEngine.GameObject.Find("VR_Camera").transform;
		snd_fire = (UnityEngine.AudioSource) UnityEngine.GameObject.Find("shot2").GetComponent(typeof(UnityEngine.AudioSource));
		this.transform.LookAt(target);
		snd_fire.gameObject.transform.position = this.transform.position;
		snd_fire.Play();
		Hashtable moveArgs = new Hashtable();
		moveArgs.Add("x", target.position.x);
		moveArgs.Add("z", target.position.z);
		moveArgs.Add("y", target.position.y - 0.2f);
		moveArgs.Add("time", 0.3f);
		moveArgs.Add("islocal", true);
		moveArgs.Add("easetype", "linear");
		moveArgs.Add("onComplete", "Stop");
		iTween.MoveTo(this.gameObject, moveArgs);
		Hashtable scaleArgs = new Hashtable();
		scaleArgs.Add("x", 0);
		scaleArgs.Add("z", 0);
		scaleArgs.Add("y", 0);
		scaleArgs.Add("time", 0.1f);
		scaleArgs.Add("islocal", true);
		scaleArgs.Add("easetype", "linear");
		iTween.ScaleTo(this.gameObject, scaleArgs);
	}
	public virtual void FixedUpdate()
	{
		// While x scale exceeds 0.2, each physics step also takes 0.3 off x and y, on top of the
		// iTween scaling.
		if (this.transform.localScale.x > 0.2f)
		{
			UnityEngine.Vector3 scale = this.transform.localScale;
			scale.x -= 0.3f;
			this.transform.localScale = scale;
			scale = this.transform.localScale;
			scale.y -= 0.3f;
			this.transform.localScale = scale;
		}
	}
	public virtual void Stop()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
