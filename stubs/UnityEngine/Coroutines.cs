// Stand-in for Unity's engine API (coroutine yields, AsyncOperation, WWW): a plain replacement written for this
// project, not Unity.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Coroutine
    {
        internal IEnumerator it;
        internal MonoBehaviour owner;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done, endOfFrame;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    // Done when the level load it stands for has happened.
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    // A real HTTP GET on a background task; error stays null while it is pending.
    public class WWW
    {
        Task<string> task;

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
                {
                    HttpResponseMessage r = await http.GetAsync(url);
                    string body = await r.Content.ReadAsStringAsync();
                    if (!r.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
                    }
                    return body;
                }
            });
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public string error
        {
            get { return !task.IsCompleted || task.IsCompletedSuccessfully ? null : task.Exception == null ? "canceled" : task.Exception.InnerException.Message; }
        }

        public string text
        {
            get { return task.IsCompletedSuccessfully ? task.Result : ""; }
        }
    }
}
