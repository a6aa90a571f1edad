// A working replacement of the BestHTTP plug-in: real HTTP through one shared HttpClient, which keeps cookies.
// Fields are sent as a form; Send calls back before it returns, with a null response when the connection failed or timed out.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods { Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            method = methodType;
            this.callback = callback;
        }

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public HTTPRequest Send()
        {
            HTTPResponse response = null;
            var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
            if (fields.Count > 0) message.Content = new FormUrlEncodedContent(fields);
            try
            {
                response = new HTTPResponse(client.Send(message).Content.ReadAsStringAsync().Result);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
            }
            callback(this, response);
            return this;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(string text) => DataAsText = text;

        public string DataAsText { get; }
    }
}
