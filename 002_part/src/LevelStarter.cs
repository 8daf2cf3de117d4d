using System;
using UnityEngine;

[Serializable]
public class LevelStarter : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {
        // Places the VR camera on the start marker when the level begins.
        GameObject.Find("VR_Camera").transform.position = GameObject.Find("start").transform.position;
    }

    // Update is called once per frame
    public virtual void Update()
    {
    }
}
