/*
 * Sets local Y scale to MicControl.loudness each frame; X and Z stay 1.
 */
using System;
using UnityEngine;

[Serializable]
public class ScaleObject : MonoBehaviour
{
    public virtual void Update()
    {
        this.transform.localScale = new Vector3(1, MicControl.loudness, 1);
    }
}
