// Stand-in for Unity's WWW and WWWForm: real HTTP requests. Each request is made at once, when the
// WWW is created, so that a run repeats exactly whatever the network's timing.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null ? client.GetAsync(url).Result
                    : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public string text { get; } = "";
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;
    }
}
