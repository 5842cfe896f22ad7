// Stand-in for Unity's WWW: a real HTTP GET on a background task; the result is handed to the main thread at the start of a frame, so isDone changes between frames.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly string address;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private bool done;
        private byte[] data;
        private string failure;
        private volatile float loaded;

        /// <summary>
        /// This stub only sends a GET. Unity's WWW also has constructors that take a WWWForm, or
        /// post data and headers, and send a POST.
        /// </summary>
        public WWW(string url)
        {
            address = url;
            Task.Run(() => Download());
        }

        public string url
        {
            get { return address; }
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return done ? 1f : loaded; }
        }

        public string error
        {
            get { return failure; }
        }

        public byte[] bytes
        {
            get { return data ?? new byte[0]; }
        }

        public string text
        {
            // This stub always decodes as UTF-8. Unity's WWW takes the charset from the response's
            // Content-Type when one is given.
            get { return data == null ? "" : Encoding.UTF8.GetString(data); }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        private async Task Download()
        {
            byte[] result = null;
            string err = null;
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(address, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    long? length = response.Content.Headers.ContentLength;
                    using (Stream body = await response.Content.ReadAsStreamAsync(cancel.Token))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        byte[] buffer = new byte[16384];
                        int n;
                        while ((n = await body.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                        {
                            ms.Write(buffer, 0, n);
                            if (length.HasValue && length.Value > 0)
                            {
                                loaded = Math.Min(0.99f, (float)ms.Length / length.Value);
                            }
                        }
                        result = ms.ToArray();
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        err = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested)
            {
                err = "Aborted";
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            EngineLoop.Post(() =>
            {
                data = result;
                failure = err;
                done = true;
            });
        }
    }
}
