/*
 * Loops an object sideways forever. Left tweens it 20 units down local x over 4 seconds while
 * rotating it toward z 2000 degrees. On completion, iTween calls Right, which jumps it back and
 * calls Left again.
 */
using System;
using System.Collections;

[Serializable]
public class perekatipole : UnityEngine.MonoBehaviour
{
	public virtual void Start()
	{
		Left();
	}
	public virtual void Left()
	{
		Hashtable moveArgs = new Hashtable();
		moveArgs.Add("x", this.gameObject.transform.localPosition.x - 20);
		moveArgs.Add("time", 4);
		moveArgs.Add("delay", 0);
		moveArgs.Add("islocal", true);
		moveArgs.Add("easetype", "linear");
		moveArgs.Add("onComplete", "Right");
		iTween.MoveTo(this.gameObject, moveArgs);
		Hashtable rotateArgs = new Hashtable();
		rotateArgs.Add("z", 2000);
		rotateArgs.Add("time", 4);
		rotateArgs.Add("delay", 0);
		rotateArgs.Add("islocal", true);
		rotateArgs.Add("easetype", "linear");
		iTween.RotateTo(this.gameObject, rotateArgs);
	}
	public virtual void Right()
	{
		// The return is an instant jump rather than a tween, so each loop restarts from the same
		// point.
		UnityEngine.Vector3 localPosition = this.gameObject.transform.localPosition;
		localPosition.x += 20;
		this.gameObject.transform.localPosition = localPosition;
		Left();
	}
}
