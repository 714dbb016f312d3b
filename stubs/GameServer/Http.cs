// Stands in for the game's server (login service): HTTP routes for the server list, login, register, quick register, ask GM, the operator's switches, the login tips and the update service's data; keeps nothing itself.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>
    /// GET only. The data list and data files (under the list's data address) come from Updates.
    /// </summary>
    public static class Http
    {
        public static void Start(TcpListener listener)
        {
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    string[] request = ReadHead(stream).Split("\r\n")[0].Split(' ');
                    string body = null;
                    byte[] data = null;
                    if (request.Length >= 2 && request[0] == "GET")
                    {
                        Uri uri = new Uri("http://127.0.0.1" + request[1]);
                        lock (World.Lock)
                        {
                            if (uri.AbsolutePath.StartsWith("/data/") && uri.AbsolutePath != "/data/publish")
                                data = Updates.Serve(uri.AbsolutePath);
                            else
                                body = Route(uri.AbsolutePath, HttpUtility.ParseQueryString(uri.Query));
                        }
                    }
                    byte[] content = data ?? Encoding.UTF8.GetBytes(body ?? "not found");
                    string head = (body == null && data == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK")
                        + "\r\nContent-Type: " + (data != null ? "application/octet-stream" : (body != null && body.StartsWith("{") ? "application/json" : body != null && body.StartsWith("<") ? "text/xml" : "text/plain")
                        + "; charset=utf-8") + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head));
                    stream.Write(content);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("http: " + e);
            }
        }

        static string ReadHead(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            int b;
            while (head.Length < 16384 && (b = stream.ReadByte()) >= 0)
            {
                head.Append((char)b);
                if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
                    break;
            }
            return head.ToString();
        }

        static string Route(string path, NameValueCollection query)
        {
            switch (path)
            {
                case "/serverlist":
                    return ServerList();
                case "/login":
                    return Accounts.Login(query);
                case "/passport":
                    return query["cmd"] == "register" ? Accounts.Register(query)
                        : query["cmd"] == "generatePassport" ? Accounts.GeneratePassport()
                        : null;
                case "/gm":
                    return AskGm.Answer(query);
                case "/activation":
                    return ActivationCodes.Take(query);
                case "/data/publish":
                    return Updates.Publish(query);
                case "/service":
                    return Accounts.Operate(query);
                case "/news/logintips":
                    return Accounts.Bulletin;
                case "/invite/generateInviteCode.php":
                    return Invites.Generate(query);
                case "/invite/queryInviteCode.php":
                    return Invites.Query(query);
                case "/invite/invite.php":
                    return Invites.Take(query);
            }
            return null;
        }

        /// <summary>
        /// The shards of the settings; result_code 3 (no upgrade). Login and data go to this
        /// service's address; the data version is the update service's current one; control code
        /// bit 0 asks new accounts for their identity.
        /// </summary>
        static string ServerList()
        {
            Settings s = World.Settings;
            return JsonSerializer.Serialize(new
            {
                result_code = 3,
                list_version = s.ListVersion,
                unified_data_addr = World.HttpAddress + "/data/",
                unified_login_addr = World.HttpAddress,
                data_version = Updates.Version,
                app_upgrade_addr = string.Empty,
                all_closed = false,
                control_code = Accounts.IdCheck ? 1 : 0,
                news_addr = World.HttpAddress + "/news",
                shards = Array.ConvertAll(s.Shards, shard => new
                {
                    virtual_id = shard.Id,
                    gw_id = shard.Id,
                    srd_id = shard.Id,
                    srd_name = shard.Name,
                    srd_state = shard.State,
                    srd_opened = true,
                    data_addr = string.Empty,
                    data_version = Updates.Version,
                    login_addr = World.HttpAddress,
                }),
            }, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
