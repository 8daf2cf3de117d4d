/*
 * Runs one enemy: on enable it hides itself, then after timer seconds shows and slides 10 units
 * against axis over 2 seconds. When that move ends, Stand swaps its own renderer for the child
 * "cowboy" model, plays one of three shouts where it stands and starts the Gunfire loop. Each
 * Gunfire spawns the gunfire prefab, pulses "myblood" to full alpha and back, and re-arms itself 2
 * seconds later. The loop ends when the parent is inactive or the model's animation name is null.
 * The IsInvoking checks in OnEnable and Stand keep at most one pending Gunfire.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CowboyRun : MonoBehaviour
{
    /// <summary>
    /// Seconds before the object appears and starts moving. The same whole number is used as the
    /// Invoke delay for Show and as the iTween delay, so both happen together.
    /// </summary>
    public int timer;

    /// <summary>
    /// Direction of the run-in. The target is the position minus 10 times axis, so position (5,0,0)
    /// with axis (1,0,0) ends at (-5,0,0).
    /// </summary>
    public Vector3 axis;

    /// <summary>
    /// A value of 1 arms Gunfire 10 seconds after enabling, even if the move has not finished.
    /// </summary>
    public int stand;

    private AudioSource snd_ha;

    private AudioSource snd_ha2;

    private AudioSource snd_ha3;

    // Use this for initialization
    public virtual void OnEnable()
    {
        // With stand set to 1, firing starts ten seconds after enabling, independent of the run-in
        // move, unless a fire loop is already armed.
        if (this.stand == 1 && !IsInvoking("Gunfire"))
        {
            Invoke("Gunfire", 10);
        }

        // These are looked up by name on every enable. GameObject.Find returns null for a missing
        // or inactive object, and the GetComponent call then throws.
        this.snd_ha = (AudioSource) GameObject.Find("ha_1").GetComponent(typeof(AudioSource));
        this.snd_ha2 = (AudioSource) GameObject.Find("ha_7").GetComponent(typeof(AudioSource));
        this.snd_ha3 = (AudioSource) GameObject.Find("ha_3").GetComponent(typeof(AudioSource));
        Hashtable hash1 = new Hashtable();
        // The target is absolute, so the object moves to a fixed point computed from where it is
        // at enable time.
        hash1.Add("x", this.gameObject.transform.position.x - 10 * this.axis.x);
        hash1.Add("y", this.gameObject.transform.position.y - 10 * this.axis.y);
        hash1.Add("z", this.gameObject.transform.position.z - 10 * this.axis.z);
        hash1.Add("time", 2);
        hash1.Add("delay", this.timer);
        hash1.Add("islocal", false);
        hash1.Add("easetype", "linear");
        // iTween sends "Stand" to this object when the move completes. That is how the object goes
        // from moving to shooting.
        hash1.Add("onComplete", "Stand");
        iTween.MoveTo(this.gameObject, hash1);

        // The object stays hidden during the delay and reappears through Show after the same
        // timer.
        this.gameObject.GetComponent<Renderer>().enabled = false;
        Invoke("Show", this.timer);
    }

    public virtual void Show()
    {
        this.gameObject.GetComponent<Renderer>().enabled = true;
    }

    public virtual void Gunfire()
    {
        // This returns before the Invoke at the end, so a deactivated parent stops the fire loop
        // for good. It also needs a parent to exist.
        if (!this.transform.parent.gameObject.activeSelf)
        {
            return;
        }

        Transform cowboy_model = FindTransform(this.gameObject.transform, "cowboy");
        if (cowboy_model != null)
        {
            // A null AnimationName also ends the loop. The killing shot sets the "dead" animation,
            // so this check does not stop a killed cowboy.
            if (((SkeletonAnimation)cowboy_model.gameObject.GetComponent(typeof(SkeletonAnimation))).AnimationName == null) return;
        }

        GameObject fire = (GameObject) Resources.Load("Prefabs/gunfire", typeof(GameObject));
        UnityEngine.Object.Instantiate(fire, this.gameObject.transform.position + new Vector3(0, 1.3f, 0), Quaternion.identity);
        Hashtable hash1 = new Hashtable();
        // The first fade raises alpha to 1 in 0.5 s. The second waits those 0.5 s and then lowers
        // it to 0, which gives a 1-second flash.
        hash1.Add("alpha", 1);
        hash1.Add("time", 0.5f);
        hash1.Add("delay", 0);
        iTween.FadeTo(GameObject.Find("myblood"), hash1);

        Hashtable hash2 = new Hashtable();
        hash2.Add("alpha", 0);
        hash2.Add("time", 0.5f);
        hash2.Add("delay", 0.5f);
        iTween.FadeTo(GameObject.Find("myblood"), hash2);

        Invoke("Gunfire", 2);
    }

    public virtual void Stand()
    {
        // The moving object's renderer is swapped for the standing model's renderer.
        this.gameObject.GetComponent<Renderer>().enabled = false;
        Transform cowboy_model = FindTransform(this.gameObject.transform, "cowboy");
        if (cowboy_model != null) cowboy_model.GetComponent<Renderer>().enabled = true;
        // Random.value falls in [0,1]. Up to 0.3 picks the first shout, above 0.3 up to 0.6 picks
        // the second, and the rest (about 40%) picks the third.
        float rnd = UnityEngine.Random.value;
        if (rnd <= 0.3f)
        {
            this.snd_ha.gameObject.transform.position = this.gameObject.transform.position;
            this.snd_ha.Play();
        }
        else if (rnd > 0.3f && rnd <= 0.6f)
        {
            this.snd_ha2.gameObject.transform.position = this.gameObject.transform.position;
            this.snd_ha2.Play();
        }
        else
        {
            this.snd_ha3.gameObject.transform.position = this.gameObject.transform.position;
            this.snd_ha3.Play();
        }

        // Only one fire loop runs: with stand 1 or after a re-enable it may be armed already.
        if (!IsInvoking("Gunfire")) this.Gunfire();
    }

    /// <summary>
    /// Returns parent if its name matches. Otherwise it returns the first match in
    /// GetComponentsInChildren order, which includes only active children by default, or null if
    /// none matches. With duplicate names, only the first is returned.
    /// </summary>
    public static Transform FindTransform(Transform parent, string name)
    {
        if (parent.name == name) {
            return parent;
        }
        Component[] componentsInChildren = parent.GetComponentsInChildren(typeof(Transform));
        int i = 0;
        while (i < componentsInChildren.Length)
        {
            Transform transform = (Transform)componentsInChildren[i];
            if (transform.name == name)
            {
                return transform;
            }
            i++;
        }

        return null;
    }
}
