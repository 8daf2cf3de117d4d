using System;
using System.Collections;

[Serializable]
public class perekatipole : UnityEngine.MonoBehaviour
{
	public virtual void Start()
	{
		Left();
	}
	/// <summary>
	/// Rolls 20 units left over 4 s, then Right snaps it back and starts again, giving an endless
	/// loop.
	/// </summary>
	public virtual void Left()
	{
		UnityEngine.GameObject moveObject = this.gameObject;
		Boo.Lang.Hash moveArgs = new Boo.Lang.Hash();
		((Hashtable)moveArgs).Add((object)"x", (object)(this.gameObject.transform.localPosition.x - 20));
		((Hashtable)moveArgs).Add((object)"time", (object)4);
		((Hashtable)moveArgs).Add((object)"delay", (object)0);
		((Hashtable)moveArgs).Add((object)"islocal", (object)bool.Parse("true"));
		((Hashtable)moveArgs).Add((object)"easetype", (object)("linear"));
		((Hashtable)moveArgs).Add((object)"onComplete", (object)("Right"));
		iTween.MoveTo(moveObject, (Hashtable)moveArgs);
		UnityEngine.GameObject rotateObject = this.gameObject;
		Boo.Lang.Hash rotateArgs = new Boo.Lang.Hash();
		((Hashtable)rotateArgs).Add((object)"z", (object)2000);
		((Hashtable)rotateArgs).Add((object)"time", (object)4);
		((Hashtable)rotateArgs).Add((object)"delay", (object)0);
		((Hashtable)rotateArgs).Add((object)"islocal", (object)bool.Parse("true"));
		((Hashtable)rotateArgs).Add((object)"easetype", (object)("linear"));
		iTween.RotateTo(rotateObject, (Hashtable)rotateArgs);
	}
	public virtual void Right()
	{
		float x;
		UnityEngine.Vector3 localPosition;
		// Undoes the 20-unit move so the starting x stays the same on every cycle.
		x = this.gameObject.transform.localPosition.x + 20;
		localPosition = this.gameObject.transform.localPosition;
		localPosition.x = x;
		this.gameObject.transform.localPosition = localPosition;
		Left();
	}
}
