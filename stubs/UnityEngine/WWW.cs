// Stand-in of the Unity engine's WWW and WWWForm: a real HTTP POST of the form's fields. error is empty on a
// 2xx answer, else "<code> <reason>" (as "409 Conflict") or the failure's message.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        readonly Task<HttpResponseMessage> request;

        public WWW(string url, WWWForm form)
        {
            request = client.PostAsync(url, new FormUrlEncodedContent(form.fields));
        }

        public bool isDone => request.IsCompleted;

        public string error
        {
            get
            {
                if (!request.IsCompleted) return null;
                if (request.IsFaulted) return request.Exception.GetBaseException().Message;
                var response = request.Result;
                return response.IsSuccessStatusCode ? "" : (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        }
    }
}
