// Stand-in for Unity's scene manager (UnityEngine.SceneManagement), web requests
// (UnityEngine.Networking) and the Localization package (UnityEngine.Localization), written from the
// game's calls. Not Unity; web requests are real HTTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes by build index: the host registers a builder for each; loading tears down the
    /// present scene and builds the next one at the end of the frame, through its Start methods,
    /// so the first screen drawn is the one they leave.</summary>
    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> scenes = new();
        static readonly List<GameObject> roots = new();
        internal static bool building;
        static int pending = -1;

        public static int activeSceneIndex { get; private set; } = -1;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void AddRoot(GameObject go) => roots.Add(go);
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        public static IEnumerable<GameObject> AllObjects() => roots.ToList().SelectMany(r => r.Descendants());

        internal static void EndFrame()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            Open(index);
        }

        /// <summary>Builds scene index now, after tearing down the one that is open.</summary>
        public static void Open(int index)
        {
            foreach (var go in roots.ToList()) go.SetActive(false);
            roots.Clear();
            Lifecycle.Reset();
            EventSystems.EventSystem.current = null;
            building = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                building = false;
            }
            activeSceneIndex = index;
            foreach (var go in AllObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (var b in go.components.OfType<Behaviour>().ToList()) Lifecycle.Activate(b);
            Lifecycle.Start(Lifecycle.behaviours.Where(b => b.isActiveAndEnabled).ToList());
        }
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandlerRaw
    {
        internal readonly byte[] data;
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandlerBuffer
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }

    /// <summary>A real HTTP request, sent on a worker task; a coroutine waits on it frame by frame.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        static readonly HttpClient client = new() { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<Task> sent = new();

        /// <summary>Whether a request is still on its way, for a host that waits for answers.</summary>
        public static bool busy
        {
            get
            {
                lock (sent)
                {
                    sent.RemoveAll(t => t.IsCompleted);
                    return sent.Count > 0;
                }
            }
        }
        readonly Dictionary<string, string> headers = new();
        public string url, method;
        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var task = Task.Run(Send);
            lock (sent) sent.Add(task);
            return new UnityWebRequestAsyncOperation { task = task };
        }

        async Task Send()
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data);
                    if (headers.TryGetValue("Content-Type", out var type)) message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                }
                using var response = await client.SendAsync(message);
                string body = await response.Content.ReadAsStringAsync();
                if (downloadHandler != null) downloadHandler.text = body;
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Localization
{
    public class Locale
    {
        public string name;
        public Locale(string name) => this.name = name;
        public override string ToString() => name;
    }
}

namespace UnityEngine.Localization.Settings
{
    public class AvailableLocales
    {
        public List<Locale> Locales = new();
    }

    public static class LocalizationSettings
    {
        public static AvailableLocales AvailableLocales = new();
        public static Locale SelectedLocale;
    }
}
