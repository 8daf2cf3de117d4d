/*
 * Destroys its own GameObject deadTime seconds after Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class DeadTime : MonoBehaviour
{
    public float deadTime;

    public virtual void Awake()
    {
        UnityEngine.Object.Destroy(this.gameObject, this.deadTime);
    }
}
