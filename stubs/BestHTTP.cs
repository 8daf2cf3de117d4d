// Stand-in for the BestHTTP client: real HTTP through System.Net.Http. The request finishes inside
// Send; as a coroutine it then ends at once.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest : IEnumerator
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private bool finished;

        public HTTPRequest(Uri uri) { Uri = uri; }

        public Uri Uri { get; private set; }

        /// <summary>null when no answer came.</summary>
        public HTTPResponse Response { get; private set; }

        /// <summary>
        /// Blocks until the answer arrives or the 10 s timeout passes, whereas BestHTTP's Send
        /// queues the request and returns at once, with the result coming later.
        /// </summary>
        public HTTPRequest Send()
        {
            try
            {
                using (HttpResponseMessage answer = client.GetAsync(Uri).GetAwaiter().GetResult())
                {
                    Response = new HTTPResponse((int)answer.StatusCode, answer.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
                }
            }
            catch (Exception e)
            {
                Debug.Log("HTTP request " + Uri + " failed: " + e.Message);
            }
            finished = true;
            return this;
        }

        public object Current { get { return null; } }

        public bool MoveNext() { return !finished; }

        public void Reset() { }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data) { StatusCode = statusCode; Data = data; }

        public int StatusCode { get; private set; }
        public byte[] Data { get; private set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }

        /// <summary>Throws on data that is no image.</summary>
        public Texture2D DataAsTexture2D
        {
            get
            {
                var texture = new Texture2D(0, 0);
                texture.LoadImage(Data);
                return texture;
            }
        }
    }
}
