// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 that answers the client's
// POST api/debugapi commands and its GETs for master data and asset manifests, from seed data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8080;
			string seed = Path.Combine(AppContext.BaseDirectory, "data", "seed.json");
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				if (args[i] == "--seed") seed = args[i + 1];
			}
			string baseUrl = "http://127.0.0.1:" + port + "/";
			var api = new Api(File.ReadAllText(seed), baseUrl);
			var listener = new HttpListener();
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			Console.WriteLine("GameServer listening on " + baseUrl);
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					Handle(ctx, api, baseUrl);
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
					Reply(ctx, 500, Api.Error("SERVER_ERROR", e.Message));
				}
			}
		}

		static void Handle(HttpListenerContext ctx, Api api, string baseUrl)
		{
			HttpListenerRequest req = ctx.Request;
			string path = req.Url.AbsolutePath.TrimStart('/');
			Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery);
			if (req.HttpMethod == "POST" && (path == "api" || path == "debugapi"))
			{
				string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
				Dictionary<string, string> form = ParseForm(body);
				string service, data;
				form.TryGetValue("service", out service);
				form.TryGetValue("data", out data);
				Console.WriteLine("  service=" + service + " data=" + data);
				int status;
				string json = api.Command(service, data, out status);
				Reply(ctx, status, json);
				return;
			}
			switch (path)
			{
			case "describe-master-data":
				Reply(ctx, 200, api.master.Describe());
				return;
			case "get-master-data":
				byte[] table = api.master.Get(req.QueryString["name"]);
				if (table == null)
				{
					Reply(ctx, 404, Api.Error("MASTER_DATA_NOT_FOUND", req.QueryString["name"]));
					return;
				}
				Reply(ctx, 200, table, "application/octet-stream");
				return;
			// The asset manifests: a mother of manifests naming one manifest that lists no bundles.
			case "assets/mom.json.md5":
				Reply(ctx, 200, Md5(Mom(baseUrl)), "text/plain");
				return;
			case "assets/mom.json":
				Reply(ctx, 200, Mom(baseUrl));
				return;
			case "assets/manifest.json":
				Reply(ctx, 200, Manifest(baseUrl));
				return;
			case "news":
				Reply(ctx, 200, "<html><body>GameServer stand-in</body></html>", "text/html");
				return;
			}
			Reply(ctx, 404, Api.Error("NOT_FOUND", path));
		}

		static string Manifest(string baseUrl)
		{
			return "{\"config\":{},\"url\":\"" + baseUrl + "assets/bundles/\",\"resources\":[]}";
		}

		static string Mom(string baseUrl)
		{
			return "{\"MoM\":{\"main\":{\"url\":\"" + baseUrl + "assets/manifest.json\",\"md5\":\"" + Md5(Manifest(baseUrl)) + "\"}},\"asset_bundle_config\":{}}";
		}

		public static string Md5(string text)
		{
			return Md5(Encoding.UTF8.GetBytes(text));
		}

		public static string Md5(byte[] bytes)
		{
			return Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
		}

		// The client's WWWForm body: url-encoded fields, or multipart parts when the form was sent so.
		static Dictionary<string, string> ParseForm(string body)
		{
			var form = new Dictionary<string, string>();
			if (body.StartsWith("--"))
			{
				string boundary = body.Substring(0, body.IndexOf("\r\n"));
				foreach (string part in body.Split(boundary))
				{
					int nameAt = part.IndexOf("name=\"");
					int valueAt = part.IndexOf("\r\n\r\n");
					if (nameAt < 0 || valueAt < 0) continue;
					nameAt += 6;
					string name = part.Substring(nameAt, part.IndexOf('"', nameAt) - nameAt);
					form[name] = part.Substring(valueAt + 4).TrimEnd('\r', '\n', '-');
				}
				return form;
			}
			foreach (string pair in body.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}

		static void Reply(HttpListenerContext ctx, int status, string text, string contentType = "application/json")
		{
			Reply(ctx, status, Encoding.UTF8.GetBytes(text), contentType);
		}

		static void Reply(HttpListenerContext ctx, int status, byte[] bytes, string contentType)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}
}
