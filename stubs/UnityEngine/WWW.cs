// Stand-in for Unity's WWW/WWWForm (real HTTP through HttpClient) and the coroutine yield instructions.
// WWW_HOSTS ("host=127.0.0.1:port,...") sends a named host's requests to that loopback address over plain http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task task;
        private byte[] data;
        public string url { get; }
        public string error { get; private set; }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Fetch(Route(url), form);
        }

        /// <summary>The address a request really goes to, after WWW_HOSTS.</summary>
        public static string Route(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return url;
            foreach (string entry in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=');
                if (pair.Length == 2 && pair[0].Trim() == uri.Host) return "http://" + pair[1].Trim() + uri.PathAndQuery;
            }
            return url;
        }

        private async Task Fetch(string address, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(address)
                    : await client.PostAsync(address, new FormUrlEncodedContent(form.fields));
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
                data = new byte[0];
            }
        }

        public bool isDone { get { return task.IsCompleted; } }

        internal void Wait() { task.Wait(); }

        public byte[] bytes { get { Wait(); return data; } }

        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                // Only PNG data gets its real size, read from the header; any other data, such as
                // JPEG, which Unity decodes to its true size, gets 8 by 8 here.
                bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                int w = png ? b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19] : 8;
                int h = png ? b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] : 8;
                return new Texture2D(w, h) { name = url, bytes = b };
            }
        }

        /// <summary>
        /// This does nothing, so the request keeps running, unlike Unity, where Dispose stops a
        /// download in progress.
        /// </summary>
        public void Dispose() { }
    }
}
