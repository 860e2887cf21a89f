// Stand-in for the Unity engine (not Unity's code): UnityWebRequest over HttpClient, WWWForm,
// upload and download handlers; and JsonFx's JsonReader handing on to Newtonsoft.Json (objects
// as Dictionary<string, object>, arrays as object[], whole numbers as int).
// The game's URLs stay as written: the host names listed in the environment variable GAME_HOSTS
// ("name=127.0.0.1:port,…", like a hosts file) are sent over plain HTTP to that address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sends requests through one shared HttpClient and blocks inside SendWebRequest until the
    /// whole answer is read. The returned operation is already done, unlike Unity, where the
    /// request runs in the background and completes on a later frame.
    /// </summary>
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler { internal byte[] m_Data; }
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request gives up after 20 seconds here. Unity's default timeout of 0 means no
        /// limit.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        HttpContent m_Form;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), m_Form = formData.m_Content };
        }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        /// <summary>Maps a host name of the game's URLs to the address GAME_HOSTS gives it.</summary>
        static string Rewrite(string address)
        {
            Uri uri = new Uri(address);
            foreach (string entry in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=', 2);
                if (pair.Length == 2 && pair[0].Trim() == uri.Host) return "http://" + pair[1].Trim() + uri.PathAndQuery;
            }
            return address;
        }

        /// <summary>Sends the request; the operation is done when the answer is in.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var request = new HttpRequestMessage(new HttpMethod(method), Rewrite(url));
            if (m_Form != null) request.Content = m_Form;
            else if (uploadHandler != null)
            {
                request.Content = new ByteArrayContent(uploadHandler.m_Data);
                if (m_Headers.TryGetValue("Content-Type", out string type)) request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
            }
            foreach (var h in m_Headers.Where(h => h.Key != "Content-Type")) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                HttpResponseMessage response = s_Client.Send(request);
                responseCode = (long)response.StatusCode;
                byte[] body = response.Content.ReadAsByteArrayAsync().Result;
                if (downloadHandler != null) downloadHandler.data = body;
                if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host (" + e.GetBaseException().Message + ")";
            }
            // Because the call has already blocked, a coroutine yielding on this operation goes on
            // without waiting for the answer over several frames.
            return new UnityWebRequestAsyncOperation { m_Done = true };
        }

        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly MultipartFormDataContent m_Content = new MultipartFormDataContent();

        public void AddField(string fieldName, string value) { m_Content.Add(new StringContent(value ?? ""), fieldName); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            var part = new ByteArrayContent(contents);
            part.Headers.TryAddWithoutValidation("Content-Type", mimeType);
            m_Content.Add(part, fieldName, fileName);
        }
    }
}

namespace JsonFx.Json
{
    /// <summary>Stand-in for JsonFx's reader, handing on to Newtonsoft.Json.</summary>
    public static class JsonReader
    {
        sealed class Plain : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(object); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return ToPlain(JToken.Load(reader));
            }
        }

        static object ToPlain(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object: return ((JObject)t).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array: return t.Select(ToPlain).ToArray();
                case JTokenType.Integer: return t.Value<long>() is long l && l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                case JTokenType.Null: return null;
                default: return ((JValue)t).Value;
            }
        }

        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, new Plain());
        }
    }
}
