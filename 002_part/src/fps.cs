/*
 * Drives shooting and level progress. Each frame a thin sphere cast from the VR camera along
 * "pricel"'s forward, limited to the "cowboys" layer, fires the gun once the reload counter has
 * reached zero. Firing plays the shot, flashes the glow and kicks the gun back. A second,
 * unfiltered raycast then decides what was hit: the starter image drops the starter board, and a
 * cowboy dies and is handed to ShowCorpse. ShowCorpse screams, sinks low bodies and counts kills.
 * Every fifth kill calls NextPoint, which moves the camera along the next path and shifts the
 * active point markers. reloadtimer counts physics steps, not seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class fps : MonoBehaviour
{
    public float updateInterval;

    public Transform vrCamera;

    private float accum;

    private int frames;

    private float timeleft;

    /// <summary>
    /// 1-based index of the next camera path. It starts at 1, and NextPoint increments it.
    /// </summary>
    private int checkpoint;

    /// <summary>
    /// Kills since the last checkpoint move, reset to 0 at 5.
    /// </summary>
    private int cowboys;

    /// <summary>
    /// Physics steps left before the next shot. The inspector value is replaced in Start.
    /// </summary>
    public int reloadtimer;

    private GameObject point_1;

    private GameObject point_2;

    private GameObject point_3;

    private GameObject point_4;

    private GameObject point_5;

    private GameObject point_6;

    private GameObject point_7;

    private GameObject point_8;

    private AudioSource snd_shot;

    private AudioSource snd_scream;

    private AudioSource snd_scream2;

    private AudioSource snd_scream3;

    private AudioSource snd_ha;

    private AudioSource snd_bell;

    public fps()
    {
        this.updateInterval = 0.5f;
        this.checkpoint = 1;
    }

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

    // Use this for initialization
    public virtual void Start()
    {
        // This is an initial cooldown. With the default fixedDeltaTime of 0.02 it is (int)60,
        // which is 60 steps or about 1.2 s.
        this.reloadtimer = (int)(3000 * Time.fixedDeltaTime);

        this.timeleft = this.updateInterval;
        this.snd_shot = (AudioSource) GameObject.Find("shot").GetComponent(typeof(AudioSource));
        this.snd_scream = (AudioSource) GameObject.Find("scream").GetComponent(typeof(AudioSource));
        this.snd_scream2 = (AudioSource) GameObject.Find("scream_2").GetComponent(typeof(AudioSource));
        this.snd_scream3 = (AudioSource) GameObject.Find("scream_3").GetComponent(typeof(AudioSource));
        this.snd_ha = (AudioSource) GameObject.Find("ha_3").GetComponent(typeof(AudioSource));
        this.snd_bell = (AudioSource) GameObject.Find("bell").GetComponent(typeof(AudioSource));
        // The markers are found before they are deactivated because GameObject.Find cannot find
        // inactive objects. The cached references are what let NextPoint turn them on later.
        this.point_1 = GameObject.Find("point_1");
        this.point_2 = GameObject.Find("point_2");
        this.point_3 = GameObject.Find("point_3");
        this.point_4 = GameObject.Find("point_4");
        this.point_5 = GameObject.Find("point_5");
        this.point_6 = GameObject.Find("point_6");
        this.point_7 = GameObject.Find("point_7");
        this.point_8 = GameObject.Find("point_8");
        this.point_1.SetActive(false);
        this.point_2.SetActive(false);
        this.point_3.SetActive(false);
        this.point_4.SetActive(false);
        this.point_5.SetActive(false);
        this.point_6.SetActive(false);
        this.point_7.SetActive(false);
        this.point_8.SetActive(false);
    }

    public virtual void FixedUpdate()
    {
        // Decrements once per physics step and stops at 0, so shooting becomes possible again.
        if (this.reloadtimer > 0) this.reloadtimer -= 1;
    }

    public virtual void HideGlow()
    {
        GameObject.Find("fireglow").GetComponent<Renderer>().enabled = false;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (Input.GetKey("escape")) Application.Quit();
        Transform pricel = GameObject.Find("pricel").transform;
        Ray ray = new Ray(this.vrCamera.position, pricel.TransformDirection(Vector3.forward));
        RaycastHit hit;
        // There is no trigger input. A shot fires whenever the crosshair ray touches a "cowboys"
        // collider within 1000 units and the cooldown is over.
        if (Physics.SphereCast(ray, 0.1f, out hit, 1000f, LayerMask.GetMask("cowboys")) && this.reloadtimer <= 0)
        {
            // 50 steps is 1 s at the default fixedDeltaTime of 0.02.
            this.reloadtimer = 50;
            this.snd_shot.PlayOneShot(this.snd_shot.clip);
            GameObject.Find("fireglow").GetComponent<Renderer>().enabled = true;
            // The glow stays on for 0.1 s.
            Invoke("HideGlow", 0.1f);
            Hashtable hash1 = new Hashtable();
            // Recoil tilts the gun root to -10 on local X in 0.1 s. The second tween waits those
            // 0.1 s and then returns it to 0 over 0.5 s.
            hash1.Add("x", -10);
            hash1.Add("time", 0.1f);
            hash1.Add("delay", 0);
            hash1.Add("islocal", true);
            hash1.Add("easetype", "easeOutSine");
            iTween.RotateTo(GameObject.Find("coltroot"), hash1);

            Hashtable hash2 = new Hashtable();
            hash2.Add("x", 0);
            hash2.Add("time", 0.5f);
            hash2.Add("delay", 0.1f);
            hash2.Add("islocal", true);
            hash2.Add("easetype", "easeOutSine");
            iTween.RotateTo(GameObject.Find("coltroot"), hash2);

            RaycastHit raycastHit = default(RaycastHit);
            // This ray has no layer mask and no radius. Its object can differ from the sphere
            // cast's, and a miss here still spends the shot.
            if (Physics.Raycast(ray, out raycastHit, 1000))
            {
                if (raycastHit.collider.gameObject.name == "starterimg")
                {
                    this.point_1.SetActive(true);
                    Hashtable hash3 = new Hashtable();
                    hash3.Add("x", -90);
                    hash3.Add("time", 0.5f);
                    hash3.Add("islocal", true);
                    hash3.Add("easetype", "easeOutBounce");
                    iTween.RotateTo(GameObject.Find("starter"), hash3);

                    Hashtable hash4 = new Hashtable();
                    hash4.Add("y", -1);
                    hash4.Add("time", 0.5f);
                    hash4.Add("delay", 0.5f);
                    hash4.Add("islocal", true);
                    hash4.Add("easetype", "easeOutBounce");
                    iTween.MoveTo(GameObject.Find("starter"), hash4);
                }

                if (raycastHit.collider.gameObject.name == "cowboy" || raycastHit.collider.gameObject.name == "cowboyrun" || raycastHit.collider.gameObject.name == "boss")
                {
                    // Disabling the collider means later casts pass through the same body, so each
                    // kill counts once.
                    raycastHit.collider.enabled = false;
                    GameObject blood = (GameObject) Resources.Load("Prefabs/Blood_Around", typeof(GameObject));
                    UnityEngine.Object.Instantiate(blood, raycastHit.collider.transform.position, Quaternion.identity);
                    StartCoroutine(this.ShowCorpse(raycastHit.collider.gameObject));
                    SkeletonAnimation skeletonAnimation = null;
                    if (raycastHit.collider.gameObject.name == "cowboy") skeletonAnimation = (SkeletonAnimation)raycastHit.collider.gameObject.GetComponent(typeof(SkeletonAnimation));
                    if (raycastHit.collider.gameObject.name == "cowboyrun")
                    {
                        // A running cowboy keeps its animation on the child "cowboy". Stopping its
                        // tweens ends the run-in before its onComplete fires, so the model swap
                        // that Stand would do is done here instead.
                        skeletonAnimation = (SkeletonAnimation)FindTransform(raycastHit.collider.gameObject.transform, "cowboy").GetComponent(typeof(SkeletonAnimation));
                        iTween.Stop(raycastHit.collider.gameObject);
                        raycastHit.collider.gameObject.GetComponent<Renderer>().enabled = false;
                        FindTransform(raycastHit.collider.gameObject.transform, "cowboy").GetComponent<Renderer>().enabled = true;
                    }
                    if (raycastHit.collider.gameObject.name == "boss") skeletonAnimation = (SkeletonAnimation)raycastHit.collider.gameObject.GetComponent(typeof(SkeletonAnimation));
                    // Only the three names above reach this line, and each of them sets
                    // skeletonAnimation.
                    skeletonAnimation.state.SetAnimation(0, "dead", false);
                }
            }
        }
    }

    /// <summary>
    /// Timeline: after 0.1 s a random scream plays at the body, using the same 30/30/40 split as
    /// CowboyRun.Stand. After another 0.4 s the kill is counted, and a low body also starts a
    /// tween.
    /// </summary>
    public virtual IEnumerator ShowCorpse(GameObject obj)
    {
        yield return new WaitForSeconds(0.1f);
        float rnd = UnityEngine.Random.value;
        if (rnd <= 0.3f)
        {
            this.snd_scream.gameObject.transform.position = obj.transform.position;
            this.snd_scream.Play();
        }
        else if (rnd > 0.3f && rnd <= 0.6f)
        {
            this.snd_scream2.gameObject.transform.position = obj.transform.position;
            this.snd_scream2.Play();
        }
        else
        {
            this.snd_scream3.gameObject.transform.position = obj.transform.position;
            this.snd_scream3.Play();
        }

        yield return new WaitForSeconds(0.4f);
        // Bodies lower than y 2 wait 3 s and then sink to y -5 over 3 s. Higher bodies stay where
        // they are.
        if (obj.transform.position.y < 2)
        {
            Hashtable hash1 = new Hashtable();
            hash1.Add("y", -5);
            hash1.Add("time", 3);
            hash1.Add("delay", 3);
            hash1.Add("easetype", "easeInSine");
            iTween.MoveTo(obj, hash1);
        }

        this.cowboys++;
        // The fifth kill since the last reset advances the checkpoint. Example: kills 1 to 4 only
        // count up, and kill 5 calls NextPoint and zeroes the count.
        if (this.cowboys == 5)
        {
            this.NextPoint();
            this.cowboys = 0;
        }
    }

    /// <summary>
    /// Checkpoints 1 to 7 move the camera along path_&lt;checkpoint&gt; over 10 s; from 8 on only
    /// the bell rings. The increment then turns on point_&lt;new checkpoint&gt; and turns off the
    /// marker two back. For example, checkpoint 3 runs path_3 and becomes 4, which hides point_2
    /// and shows point_4. Beyond 8, no markers change.
    /// </summary>
    public virtual void NextPoint()
    {
        if (this.checkpoint < 8) iTween.MoveTo(GameObject.Find("VR_Camera"), iTween.Hash("path", iTweenPath.GetPath("path_" + this.checkpoint), "time", 10, "easeType", iTween.EaseType.easeInOutSine)); else this.snd_bell.Play();
        this.checkpoint++;
        if (this.checkpoint == 2) this.point_2.SetActive(true);
        if (this.checkpoint == 3)
        {
            this.point_1.SetActive(false);
            this.point_3.SetActive(true);
        }

        if (this.checkpoint == 4)
        {
            this.point_2.SetActive(false);
            this.point_4.SetActive(true);
        }

        if (this.checkpoint == 5)
        {
            this.point_3.SetActive(false);
            this.point_5.SetActive(true);
        }

        if (this.checkpoint == 6)
        {
            this.point_4.SetActive(false);
            this.point_6.SetActive(true);
        }

        if (this.checkpoint == 7)
        {
            this.point_5.SetActive(false);
            this.point_7.SetActive(true);
        }

        if (this.checkpoint == 8)
        {
            this.point_6.SetActive(false);
            this.point_8.SetActive(true);
        }
    }
}
