// Stand-in for the game's web API server and its content server: HTTP on 127.0.0.1, API calls as JSON POSTs, static files as GETs.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		readonly HttpListener m_Listener = new HttpListener();

		public int Port { get; }

		/// <summary>"http://127.0.0.1:PORT/": the web API base URL and the content base URL.</summary>
		public string BaseUrl { get; }

		/// <summary>The folder GETs are served from; null when there is none.</summary>
		public string ContentDir { get; }

		public State State { get; } = new State();

		Server(int port, string contentDir)
		{
			Port = port;
			BaseUrl = "http://127.0.0.1:" + port + "/";
			ContentDir = contentDir;
		}

		/// <summary>Starts serving at once; contentDir defaults to a "content" folder beside this assembly, if it exists.</summary>
		public static Server Start(int port, string contentDir = null)
		{
			if (contentDir == null)
			{
				string beside = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "content");
				contentDir = Directory.Exists(beside) ? beside : null;
			}
			Server server = new Server(port, contentDir == null ? null : Path.GetFullPath(contentDir));
			server.m_Listener.Prefixes.Add(server.BaseUrl);
			server.m_Listener.Start();
			Task.Run(server.Loop);
			return server;
		}

		/// <summary>A loopback port that is free now.</summary>
		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		async Task Loop()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_Listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string path = context.Request.Url.AbsolutePath;
				byte[] body = null;
				if (context.Request.HttpMethod == "GET" && ContentDir != null)
				{
					string name = Uri.UnescapeDataString(path).TrimStart('/');
					lock (State) State.Files = State.Files.Add(name);
					string file = Path.Combine(ContentDir, name);
					if (File.Exists(file))
					{
						body = File.ReadAllBytes(file);
						response.ContentType = "application/octet-stream";
					}
				}
				else if (context.Request.HttpMethod == "POST" && Api.Handles(path))
				{
					string text;
					using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					{
						text = reader.ReadToEnd();
					}
					body = Encoding.UTF8.GetBytes(Api.Answer(State, path, text));
					response.ContentType = "application/json; charset=utf-8";
				}
				response.StatusCode = body == null ? 404 : 200;
				if (body != null)
				{
					response.ContentLength64 = body.Length;
					response.OutputStream.Write(body, 0, body.Length);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e.Message);
			}
			finally
			{
				response.Close();
			}
		}

		public void Dispose()
		{
			m_Listener.Close();
		}
	}
}
