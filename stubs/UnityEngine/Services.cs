// Stand-in for UnityEngine's services: PlayerPrefs (a JSON file in persistentDataPath), Application, QualitySettings,
// Input (keys pressed by the host), Debug (printed), WWW / WWWForm (real HTTP), Social (routed to the active platform)
// and the HideInInspector attribute.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        static List<KeyCode> pending = new List<KeyCode>();
        static List<KeyCode> down = new List<KeyCode>();

        /// <summary>The host presses a key; it is down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pending.Add(key);
        }

        /// <summary>Called by the engine at the start of every frame.</summary>
        public static void NextFrame()
        {
            down = pending;
            pending = new List<KeyCode>();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();
        public static int targetFrameRate { get; set; }
        static string dataPath = Environment.GetEnvironmentVariable("DJJELLY_DATA") ?? Path.Combine(Path.GetTempPath(), "djjelly-data");

        /// <summary>The folder for saved data: DJJELLY_DATA, else djjelly-data in the temp folder; made when read.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unlike Unity, where this path is read-only, the host can set it; PlayerPrefs sees
            // the change at its next access and loads from the new folder.
            set { dataPath = value; }
        }

        public static NetworkReachability internetReachability
        {
            // This is fixed at LAN reachability here, while Unity reports the device's actual
            // connection, so NotReachable is never returned.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void OpenURL(string url)
        {
            // The URL is only printed and recorded in openedURLs for the host to inspect; unlike
            // Unity, no browser is opened.
            Console.WriteLine("OpenURL: " + url);
            openedURLs.Add(url);
        }

        public static void Quit()
        {
            Engine.Quit();
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (loadedFrom != Application.persistentDataPath)
                {
                    loadedFrom = Application.persistentDataPath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // The whole dictionary is written to disk on every SetInt, whereas Unity keeps changes
            // in memory until PlayerPrefs.Save or quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    /// <summary>A real HTTP request, done at once in the constructor so that it is finished in the same frame.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public byte[] bytes = new byte[0];
        public string error;

        public WWW(string url)
        {
            Send(HttpMethod.Get, url, null);
        }

        public WWW(string url, WWWForm form)
        {
            Send(HttpMethod.Post, url, new FormUrlEncodedContent(form.fields));
        }

        public bool isDone { get; private set; }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        void Send(HttpMethod method, string url, HttpContent content)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(method, url);
                request.Content = content;
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                using (HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult())
                {
                    bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        public void Dispose()
        {
        }
    }

    public static class Social
    {
        /// <summary>
        /// This is null until the host sets it, so the members below throw NullReferenceException
        /// before then; Unity supplies a default platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }
}
