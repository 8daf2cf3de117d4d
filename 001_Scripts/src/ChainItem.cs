using System;
using System.Collections;
using LitJson;

/// <summary>
/// One request of an HttpRequestChain: func, given onSuccess and onFail, returns the request's
/// coroutine.
/// </summary>
public class ChainItem
{
    public Func<Action<JsonData>, Action<string>, IEnumerator> func;
    public Action<JsonData> onSuccess;
    public Action<string> onFail;
}
