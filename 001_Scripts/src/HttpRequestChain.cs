/*
 * Runs each ChainItem's func as a coroutine started on Source, in list order, waiting for each to
 * finish and passing that item's own callbacks. After the last step it destroys this component and
 * calls onDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class HttpRequestChain : MonoBehaviour
{

    public List<ChainItem> RequestChain;
    public MonoBehaviour Source;
    private int current = 0;
    public IEnumerator StartChain(Action onDone, Action onFail)
    {
        while (current < RequestChain.Count)
        {
            yield return Source.StartCoroutine(RequestChain[current].func(RequestChain[current].onSuccess, RequestChain[current].onFail));
            current++;
        }
        StopChain();
        if (onDone != null) onDone();
    }

    private void StopChain()
    {
        Destroy(this);


    }
}
