using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

// A local HTTP server on 127.0.0.1 answering each request with answer(the api command's name, else path and
// query); it logs the paths, and in sent the form bodies (decoded).
public sealed class Server : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly List<string> log = new List<string>(), sent = new List<string>();
	public readonly string url;

	public Server(Func<string, (int code, byte[] body)> answer)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch { return; }
				string path = ctx.Request.Url.PathAndQuery.TrimStart('/');
				string form = new StreamReader(ctx.Request.InputStream).ReadToEnd();
				lock (log) { log.Add(path); if (form != "") sent.Add(WebUtility.UrlDecode(form)); }
				var (code, body) = answer(System.Web.HttpUtility.ParseQueryString(form)["service"] ?? path);
				ctx.Response.StatusCode = code;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
		});
	}

	public static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);

	// The game server stand-in (stubs/GameServer, from its seed) answering one api command, for SetDummyResponse
	// where the proxy's request shows the spinner (a UI prefab, not here).
	public static string StandIn(string service, object request) =>
		new GameServer.Api(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "seed.json")), "http://127.0.0.1/").Command(service, GameServer.Api.Json(request), out _);

	public void Dispose() => listener.Close();
}
