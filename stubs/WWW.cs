// Stand-in for Unity's WWW and WWWForm: real HTTP through System.Net.Http; WWW_HOST (host or host:port) redirects every request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    /// <summary>A request running in the background; a coroutine yielding it waits until isDone.</summary>
    public sealed class WWW
    {
        /// <summary>
        /// Unity's WWW has no timeout; here a request fails after 10 seconds, with the exception's
        /// message as its error.
        /// </summary>
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly string m_Url;
        private volatile bool m_Done;
        private string m_Text = "";
        private string m_Error;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            m_Url = Redirect(url);
            Interlocked.Increment(ref Engine.WwwInFlight);
            Task.Run(() => Send(form));
        }

        public bool isDone => m_Done;
        public string text => isDone ? m_Text : "";
        public string error => isDone ? m_Error : null;

        private static string Redirect(string url)
        {
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            if (string.IsNullOrEmpty(host))
            {
                return url;
            }
            var builder = new UriBuilder(url);
            string[] parts = host.Split(':');
            builder.Host = parts[0];
            if (parts.Length > 1)
            {
                builder.Port = int.Parse(parts[1]);
            }
            return builder.Uri.ToString();
        }

        private async Task Send(WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await s_Client.GetAsync(m_Url)
                    : await s_Client.PostAsync(m_Url, new FormUrlEncodedContent(form.Fields));
                m_Text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.GetBaseException().Message;
            }
            m_Done = true;
            Interlocked.Decrement(ref Engine.WwwInFlight);
        }
    }
}
