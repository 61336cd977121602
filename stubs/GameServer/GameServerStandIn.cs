// Stand-in for the game maker's servers (support rewards, cross-promotion lists and images): a small HTTP server on the loopback address, fed from JSON files in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;

namespace GameServer
{
    public sealed class GameServerStandIn : IDisposable
    {
        // The hosts the game's code names; WWW.HostMap sends them here.
        static readonly string[] Hosts = { "rewards.example", "cdn.example", "crosspromo.example" };

        const string RewardsFile = "GameServerRewards.json";          // {"<idx>": count}
        const string MoreListFile = "GameServerMoreList.json";        // the more-games document
        const string ExtNotifyFile = "GameServerExtNotify.json";      // the one-game promotion reply
        const string EmptyMoreList = "{\"DENY_APPID\":\"\",\"RATE\":0,\"PACKAGE\":[]}";
        const string EmptyExtNotify = "{\"notilistcnt\":0,\"notilist\":[]}";

        static byte[] image;
        static readonly object rewardsLock = new object();

        readonly HttpListener listener = new HttpListener();

        GameServerStandIn(int port)
        {
            Port = port;
        }

        public int Port { get; }

        // Starts listening on a free loopback port and points the game's hosts at it.
        public static GameServerStandIn Start()
        {
            var server = new GameServerStandIn(FreePort());
            string address = IPAddress.Loopback + ":" + server.Port;
            server.listener.Prefixes.Add("http://" + address + "/");
            server.listener.Start();
            foreach (var host in Hosts)
            {
                WWW.HostMap[host] = address;
            }
            Task.Run(server.Serve);
            return server;
        }

        public void Dispose()
        {
            foreach (var host in Hosts)
            {
                WWW.HostMap.Remove(host);
            }
            listener.Close();
        }

        static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        static void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path == "/VelrovoGameData/GameReward.aspx" && context.Request.HttpMethod == "POST")
                {
                    string form;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        form = reader.ReadToEnd();
                    }
                    Send(response, "text/plain", Encoding.UTF8.GetBytes(TakeReward(HttpUtility.ParseQueryString(form)["idx"]).ToString()));
                }
                else if (path == "/real_morelist/morelist.json")
                {
                    Send(response, "application/json", Encoding.UTF8.GetBytes(ReadData(MoreListFile) ?? EmptyMoreList));
                }
                else if (path == "/ExtNotify/ExtNotify.aspx")
                {
                    Send(response, "application/json", Encoding.UTF8.GetBytes(ReadData(ExtNotifyFile) ?? EmptyExtNotify));
                }
                else if (path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                {
                    Send(response, "image/png", Image);
                }
                else
                {
                    response.StatusCode = 404;
                    response.Close();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                response.StatusCode = 500;
                response.Close();
            }
        }

        static void Send(HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.Close(body, false);
        }

        // The rewards waiting for this player; they are paid out once.
        static int TakeReward(string idx)
        {
            lock (rewardsLock)
            {
                string text = ReadData(RewardsFile);
                var rewards = text == null ? new Dictionary<string, int>() : JsonSerializer.Deserialize<Dictionary<string, int>>(text);
                int count;
                if (idx == null || !rewards.TryGetValue(idx, out count))
                {
                    return 0;
                }
                rewards.Remove(idx);
                File.WriteAllText(DataPath(RewardsFile), JsonSerializer.Serialize(rewards));
                return count;
            }
        }

        static string ReadData(string name)
        {
            string path = DataPath(name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        static string DataPath(string name)
        {
            return Path.Combine(Application.persistentDataPath, name);
        }

        // A plain grey 480×800 PNG, large enough for every image the game cuts.
        static byte[] Image
        {
            get
            {
                if (image == null)
                {
                    image = MakePng(480, 800);
                }
                return image;
            }
        }

        static byte[] MakePng(int width, int height)
        {
            var pixels = new byte[(width * 3 + 1) * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = i % (width * 3 + 1) == 0 ? (byte)0 : (byte)128;
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(pixels, 0, pixels.Length);
            }
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bits per channel
            header[9] = 2;  // RGB
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Array.Copy(data, 0, chunk, 8, data.Length);
            WriteBigEndian(chunk, data.Length + 8, Crc32(chunk, 4, data.Length + 4));
            png.Write(chunk, 0, chunk.Length);
        }

        static uint Crc32(byte[] data, int start, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = start; i < start + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return ~crc;
        }

        static void WriteBigEndian(byte[] buffer, int start, uint value)
        {
            buffer[start] = (byte)(value >> 24);
            buffer[start + 1] = (byte)(value >> 16);
            buffer[start + 2] = (byte)(value >> 8);
            buffer[start + 3] = (byte)value;
        }
    }
}
