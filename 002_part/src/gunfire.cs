using System;
using System.Collections;

/// <summary>
/// Fired shot: plays the firing sound at its spawn point, flies to just below the camera in 0.3 s,
/// and is destroyed when the move ends.
/// </summary>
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
		// The shared "shot2" source is moved to the shot so the sound plays from where it was
		// fired.
		snd_fire.gameObject.transform.position = this.transform.position;
		snd_fire.Play();
		UnityEngine.GameObject moveObject = this.gameObject;
		Boo.Lang.Hash moveArgs = new Boo.Lang.Hash();
		((Hashtable)moveArgs).Add((object)"x", (object)target.transform.position.x);
		((Hashtable)moveArgs).Add((object)"z", (object)target.transform.position.z);
		((Hashtable)moveArgs).Add((object)"y", (object)(target.transform.position.y - 0.2f));
		((Hashtable)moveArgs).Add((object)"time", (object)0.3f);
		((Hashtable)moveArgs).Add((object)"islocal", (object)bool.Parse("true"));
		((Hashtable)moveArgs).Add((object)"easetype", (object)("linear"));
		((Hashtable)moveArgs).Add((object)"onComplete", (object)("Stop"));
		iTween.MoveTo(moveObject, (Hashtable)moveArgs);
		UnityEngine.GameObject scaleObject = this.gameObject;
		Boo.Lang.Hash scaleArgs = new Boo.Lang.Hash();
		((Hashtable)scaleArgs).Add((object)"x", (object)0);
		((Hashtable)scaleArgs).Add((object)"z", (object)0);
		((Hashtable)scaleArgs).Add((object)"y", (object)0);
		((Hashtable)scaleArgs).Add((object)"time", (object)0.1f);
		((Hashtable)scaleArgs).Add((object)"islocal", (object)bool.Parse("true"));
		((Hashtable)scaleArgs).Add((object)"easetype", (object)("linear"));
		// Runs alongside the move, so the shot shrinks to zero within the first 0.1 s of its 0.3 s
		// flight.
		iTween.ScaleTo(scaleObject, (Hashtable)scaleArgs);
	}
	public virtual void FixedUpdate()
	{
		// Once x scale is at or below 0.2 nothing is changed; above that, x and y each lose 0.3
		// per physics step, e.g. 1.0 becomes 0.7 then 0.4 then 0.1.
		if (this.transform.localScale.x <= 0.2f)
		{
		}
		else
		{
			float x;
			UnityEngine.Vector3 scale;
			float y;
			UnityEngine.Vector3 scale_1;
			x = this.transform.localScale.x - 0.3f;
			scale = this.transform.localScale;
			scale.x = x;
			this.transform.localScale = scale;
			y = this.transform.localScale.y - 0.3f;
			scale_1 = this.transform.localScale;
			scale_1.y = y;
			this.transform.localScale = scale_1;
		}
	}
	public virtual void Stop()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
