using System.Collections.Generic;
using UnityEngine;
using Common;

namespace FenteDex
{
    /// <summary>
    /// HTTP GET requests to the login and web services. Answers are handed out in OnUpdate, on the
    /// main thread; a failed or timed-out request answers "[error] " and the reason.
    /// </summary>
    public class HttpAccessor : Singleton<HttpAccessor>
    {
        public delegate void ResponseDelegate(string response);

        private class Request
        {
            public WWW Www;
            public ResponseDelegate Callback;
            public ResponseDelegate ErrorCallback;
            public float TimeLeft;
            public bool Busy;
        }

        private List<Request> mRequests = new List<Request>();

        /// <summary>
        /// timeout is in milliseconds. triggerBusyEvent shows the connecting window while the
        /// request runs. A failure goes to errorCallback when there is one.
        /// </summary>
        public void StartRequestGet(string url, ResponseDelegate callback, int timeout, bool triggerBusyEvent = true, ResponseDelegate errorCallback = null)
        {
            Request request = new Request();
            request.Www = new WWW(url);
            request.Callback = callback;
            request.ErrorCallback = errorCallback;
            request.TimeLeft = timeout / 1000f;
            request.Busy = triggerBusyEvent;
            if (triggerBusyEvent)
            {
                GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, true);
            }
            mRequests.Add(request);
        }

        public void OnUpdate(float deltaTime)
        {
            foreach (Request request in mRequests.ToArray())
            {
                request.TimeLeft -= deltaTime;
                string error = null;
                if (request.Www.isDone)
                {
                    error = request.Www.error;
                }
                else if (request.TimeLeft <= 0)
                {
                    error = "timeout";
                }
                else
                {
                    continue;
                }
                string response = string.IsNullOrEmpty(error) ? request.Www.text : "[error] " + error;
                mRequests.Remove(request);
                request.Www.Dispose();
                if (request.Busy)
                {
                    GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, false);
                }
                if (!string.IsNullOrEmpty(error) && request.ErrorCallback != null)
                {
                    request.ErrorCallback(response);
                }
                else if (request.Callback != null)
                {
                    request.Callback(response);
                }
            }
        }

        /// <summary>
        /// Drops the requests still running; their answers are not handed out.
        /// </summary>
        public void Reset()
        {
            foreach (Request request in mRequests)
            {
                request.Www.Dispose();
                if (request.Busy)
                {
                    GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, false);
                }
            }
            mRequests.Clear();
        }
    }
}
