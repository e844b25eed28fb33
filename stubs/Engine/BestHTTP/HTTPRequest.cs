// Stand-in for the BestHTTP plug-in: HTTPRequest sends a real request over HttpClient. When the
// setting GAME_SERVER_URL is set, every http(s) request goes to that base address instead, with
// its path and query kept. The callback runs on the engine's main thread, with a null response
// when the request could not be completed (connection error, timeout).
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Put }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        private readonly byte[] data;

        internal HTTPResponse(byte[] data, bool isSuccess)
        {
            this.data = data;
            IsSuccess = isSuccess;
        }

        public string DataAsText { get { return data == null ? null : Encoding.UTF8.GetString(data); } }

        // A 2xx status.
        public bool IsSuccess { get; }
    }

    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;

        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            method = methodType;
            this.callback = callback;
        }

        public HTTPRequest Send()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), Web.Redirect(uri.AbsoluteUri));
            if (RawData != null)
                message.Content = new ByteArrayContent(RawData);
            TimeSpan timeout = Timeout;
            Web.Begin();
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (CancellationTokenSource cts = new CancellationTokenSource(timeout))
                    using (HttpResponseMessage reply = await client.SendAsync(message, cts.Token))
                    {
                        response = new HTTPResponse(await reply.Content.ReadAsByteArrayAsync(cts.Token), reply.IsSuccessStatusCode);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("BestHTTP: " + method + " " + uri + " failed: " + e.Message);
                }
                finally
                {
                    message.Dispose();
                }
                Web.End();
                EngineHost.RunOnMainThread(() => callback?.Invoke(this, response));
            });
            return this;
        }
    }
}
