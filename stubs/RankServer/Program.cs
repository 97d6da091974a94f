// Stand-in for the game's server (rank.example:4399 and saves.example:4399 in Rank.cs and
// Dialog.cs): a plain HTTP server on 127.0.0.1 that keeps in memory the lives uploaded to /loadin
// and answers the four leaderboards and /GetInfo from them. Run it and start the game with
// WWW_HOST=127.0.0.1 to send the game's requests here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace MyLife
{
    public class RankServer
    {
        /// <summary>List path -> the uploaded field it ranks by.</summary>
        static readonly Dictionary<string, string> s_Lists = new Dictionary<string, string>
        {
            { "/GetWorthRank", "Worth" },
            { "/GetAgeRank", "DeadAge" },
            { "/GetSweeters", "Sweeters" },
            { "/GetHookTime", "HookTime" },
        };

        static readonly string[] s_InfoFields =
        {
            "SaveName", "Name", "ID", "DeadAge", "DeadTime", "Worth", "Residence", "Cancer", "Education",
            "Lovers", "Childrens", "GrandChildrens", "Prisons", "HappinessAmount", "KarmaAmount", "Family",
            "Evaliate", "Sweeters", "HookTime", "HistoryRecord", "DeadImageId",
        };

        /// <summary>Uploaded forms in upload order; a save name names one save, a new upload under it replaces it.</summary>
        readonly List<Dictionary<string, string>> m_Saves = new List<Dictionary<string, string>>();
        TcpListener m_Listener;

        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        /// <summary>Listens on 127.0.0.1:port (0 = any free port) and returns the port.</summary>
        public int Start(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Task.Run(AcceptLoop);
            return Port;
        }

        public void Stop()
        {
            m_Listener.Stop();
        }

        /// <summary>A copy of the kept upload with that save name, or null.</summary>
        public Dictionary<string, string> Find(string saveName)
        {
            lock (m_Saves)
            {
                var save = m_Saves.FirstOrDefault(s => s["SaveName"] == saveName);
                return save == null ? null : new Dictionary<string, string>(save);
            }
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await m_Listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = new BufferedStream(client.GetStream());
                    string[] request = ReadLine(stream).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                    {
                        int colon = line.IndexOf(':');
                        headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    string body = Encoding.UTF8.GetString(ReadBody(stream, headers));
                    string path = request[1].Split('?')[0];
                    int status = 200;
                    string reply = Answer(request[0], path, body, ref status);
                    byte[] content = Encoding.UTF8.GetBytes(reply);
                    string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") +
                        "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + content.Length +
                        "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(content, 0, content.Length);
                    stream.Flush();
                }
                catch (Exception e)
                {
                    // A dropped or malformed request only closes its connection.
                    Console.Error.WriteLine("rank server: " + e.Message);
                }
            }
        }

        string Answer(string method, string path, string body, ref int status)
        {
            if (method == "POST" && path == "/loadin")
            {
                var form = ParseForm(body);
                if (!form.ContainsKey("SaveName"))
                {
                    status = 404;
                    return "";
                }
                lock (m_Saves)
                {
                    m_Saves.RemoveAll(s => s["SaveName"] == form["SaveName"]);
                    m_Saves.Add(form);
                }
                return "";
            }
            if (s_Lists.TryGetValue(path, out string field))
            {
                List<Dictionary<string, string>> ranked;
                lock (m_Saves)
                {
                    ranked = m_Saves.OrderByDescending(s => Number(Get(s, field))).ToList();
                }
                return JsonSerializer.Serialize(new Dictionary<string, string[]>
                {
                    { "Name", ranked.Select(s => s["SaveName"]).ToArray() },
                    { field, ranked.Select(s => Get(s, field)).ToArray() },
                    { "ID", ranked.Select(s => Get(s, "ID")).ToArray() },
                });
            }
            if (method == "POST" && path == "/GetInfo")
            {
                var save = Find(Get(ParseForm(body), "Name"));
                if (save != null)
                {
                    return JsonSerializer.Serialize(s_InfoFields.ToDictionary(f => f, f => Get(save, f)));
                }
            }
            status = 404;
            return "";
        }

        static string Get(Dictionary<string, string> form, string key)
        {
            return form.TryGetValue(key, out string value) ? value : "";
        }

        static decimal Number(string value)
        {
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal number) ? number : 0;
        }

        /// <summary>application/x-www-form-urlencoded, as a form of text fields is posted.</summary>
        static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : "";
            }
            return form;
        }

        static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        static string ReadLine(Stream stream)
        {
            var line = new List<byte>();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                {
                    throw new IOException("connection closed");
                }
                line.Add((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }

        static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
        {
            var body = new MemoryStream();
            if (headers.TryGetValue("Transfer-Encoding", out string encoding) && encoding.Contains("chunked"))
            {
                for (int size = Convert.ToInt32(ReadLine(stream).Split(';')[0], 16); size > 0; size = Convert.ToInt32(ReadLine(stream).Split(';')[0], 16))
                {
                    Copy(stream, body, size);
                    ReadLine(stream);
                }
                ReadLine(stream);
            }
            else if (headers.TryGetValue("Content-Length", out string length))
            {
                Copy(stream, body, int.Parse(length));
            }
            return body.ToArray();
        }

        static void Copy(Stream from, Stream to, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = from.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new IOException("connection closed");
                }
                read += n;
            }
            to.Write(buffer, 0, count);
        }
    }

    internal static class Program
    {
        /// <summary>Port: the first argument, else RANK_PORT, else 4399.</summary>
        static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("RANK_PORT");
            var server = new RankServer();
            server.Start(string.IsNullOrEmpty(port) ? 4399 : int.Parse(port));
            Console.WriteLine("rank server stand-in listening on http://127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
