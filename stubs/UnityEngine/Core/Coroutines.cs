// Stands in for the Unity engine: coroutines and what they wait on (WaitForSeconds, AsyncOperation, WWW...).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator routine;
        internal object waitingOn;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        // Runs the routine until its next yield; nested IEnumerators run inside it.
        internal void Step()
        {
            waitingOn = null;
            while (!done)
            {
                if (stack.Count == 0 || owner.destroyed)
                {
                    Stop();
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    stack.Push((IEnumerator)y);
                    continue;
                }
                waitingOn = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds)
                    resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        internal bool Ready(bool _endOfFrame)
        {
            if (done || (waitingOn is WaitForEndOfFrame) != _endOfFrame)
                return false;
            if (_endOfFrame)
                return true;
            if (yieldFrame >= Time.frameCount)
                return false;
            if (waitingOn is WaitForSeconds)
                return Time.time >= resumeTime;
            if (waitingOn is Coroutine)
                return ((Coroutine)waitingOn).done;
            if (waitingOn is AsyncOperation)
                return ((AsyncOperation)waitingOn).isDone;
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float _seconds)
        {
            seconds = _seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        internal bool allowActivation = true;

        public bool isDone { get { return done; } }

        public float progress { get { return progressValue; } }

        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set { allowActivation = value; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset { get { return loaded; } }
    }

    // No network here: a request ends at once with an empty answer and an error.
    public class WWW : CustomYieldInstruction
    {
        private readonly string requestUrl;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string _url)
        {
            requestUrl = _url;
        }

        public WWW(string _url, byte[] _postData, Dictionary<string, string> _headers)
        {
            requestUrl = _url;
        }

        public override bool keepWaiting { get { return false; } }

        public bool isDone { get { return true; } }

        public string url { get { return requestUrl; } }

        public string error { get { return "no network in this player"; } }

        public string text { get { return string.Empty; } }

        public byte[] bytes { get { return new byte[0]; } }

        public Dictionary<string, string> responseHeaders { get { return headers; } }
    }
}
