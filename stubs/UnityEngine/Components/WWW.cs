// Stand-in for UnityEngine's WWW (engine stand-in; no Unity here): a real HTTP GET, or POST of a WWWForm,
// to the hosts HostMap names; the reply is seen from the frame after the request, whatever the real time.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        // Host name → "address:port" that requests to that host go to instead (filled by the host
        // program or tests so the game's servers can point at a local stand-in).
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static readonly TimeSpan replyWait = TimeSpan.FromSeconds(10);

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly int startFrame = Time.frameCount;
        Task fetch;
        volatile bool done;
        string failure;
        byte[] body;
        Texture2D image;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            if (!Engine.Online)
            {
                Finish(null, "No network");
                return;
            }
            string target = MapHost(url);
            if (target == null)
            {
                Finish(null, "Cannot resolve destination host");
                return;
            }
            fetch = Task.Run(() => Fetch(target, form));
        }

        // From the frame after the request, the reply is waited for, so it arrives at a fixed frame.
        bool Done
        {
            get
            {
                if (!done && fetch != null && Time.frameCount > startFrame)
                {
                    fetch.Wait(replyWait);
                }
                return done;
            }
        }

        public string error
        {
            get { return Done ? failure : null; }
        }

        public byte[] bytes
        {
            get { return Done && body != null ? body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        // A placeholder texture sized from the PNG or JPEG header of the reply (0 × 0 without one).
        public Texture2D texture
        {
            get
            {
                if (image != null)
                {
                    return image;
                }
                int width, height;
                ImageSize(bytes, out width, out height);
                var made = new Texture2D(width, height);
                if (Done)
                {
                    image = made;
                }
                return made;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        // As a yield instruction: waits until the request is done.
        public override bool keepWaiting
        {
            get { return !Done; }
        }

        // The address a request goes to: only hosts that HostMap names are reached; others fail.
        static string MapHost(string url)
        {
            Uri uri;
            string target;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !HostMap.TryGetValue(uri.Host, out target))
            {
                return null;
            }
            var builder = new UriBuilder(uri);
            string[] parts = target.Split(':');
            builder.Host = parts[0];
            if (parts.Length > 1)
            {
                builder.Port = int.Parse(parts[1]);
            }
            return builder.Uri.AbsoluteUri;
        }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(url, cancel.Token)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.Fields), cancel.Token);
                byte[] content = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                string problem = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                Finish(content, problem);
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        void Finish(byte[] content, string problem)
        {
            body = content;
            failure = problem;
            done = true;
        }

        static void ImageSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return;
            }
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return;
            }
            int i = 2;
            while (i + 9 < data.Length && data[i] == 0xFF)
            {
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(data, i + 5, 2);
                    width = BigEndian(data, i + 7, 2);
                    return;
                }
                i += 2 + BigEndian(data, i + 2, 2);
            }
        }

        static int BigEndian(byte[] data, int start, int count)
        {
            int value = 0;
            for (int k = 0; k < count; k++)
            {
                value = (value << 8) | data[start + k];
            }
            return value;
        }
    }
}
