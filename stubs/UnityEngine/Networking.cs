// Stand-in for Unity's web requests (UnityWebRequest, WWWForm, AsyncOperation) over real HTTP with
// HttpClient: a coroutine that yields SendWebRequest() resumes in the first frame after the answer is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
    public class AsyncOperation {
        internal Task task;
        public bool isDone { get { return task.IsCompleted; } }
    }

    public class WWWForm {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}

namespace UnityEngine.Networking {
    public class DownloadHandler {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        string url;
        WWWForm form;

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest { url = uri, form = formData }; }

        public UnityWebRequestAsyncOperation SendWebRequest() {
            return new UnityWebRequestAsyncOperation { task = Task.Run(Send) };
        }

        async Task Send() {
            try {
                using (HttpResponseMessage response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields))) {
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            } catch (Exception e) {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose() { }
    }
}
