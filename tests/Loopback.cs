// Test helper: an HTTP server on a free loopback port that takes the named hosts' place: path -> reply (404 when absent).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using StandIn;

/// <summary>
/// Stands in for the named hosts: the constructor binds a free loopback port, maps each host to it
/// in Settings.HostMap and starts the request loop, which reads the reply table that Serve(path,
/// body) fills under a shared lock; Dispose ends both.
/// </summary>
public sealed class Loopback : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	readonly string[] hosts;
	public readonly string Address;

	public Loopback(params string[] hosts)
	{
		// Port 0 lets the system choose a free port; the probe is stopped so HttpListener can bind
		// it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://" + Address + "/");
		listener.Start();
		this.hosts = hosts;
		foreach (string host in hosts)
		{
			Settings.HostMap[host] = Address;
		}
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext c;
			// Once Dispose closes the listener, the pending wait throws and the loop ends here.
			try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
			byte[] body;
			lock (files) { files.TryGetValue(c.Request.Url.AbsolutePath, out body); }
			c.Response.StatusCode = body == null ? 404 : 200;
			c.Response.OutputStream.Write(body ?? new byte[0], 0, body == null ? 0 : body.Length);
			c.Response.Close();
		}
	}

	public void Serve(string path, string body) { Serve(path, body == null ? null : Encoding.UTF8.GetBytes(body)); }

	/// <summary>
	/// A null body removes the path, so later requests for it get 404.
	/// </summary>
	public void Serve(string path, byte[] body) { lock (files) { if (body == null) files.Remove(path); else files[path] = body; } }

	// The hosts lead to a closed port again, as HostHarness leaves them.
	public void Dispose()
	{
		foreach (string host in hosts)
		{
			Settings.HostMap[host] = "127.0.0.1:1";
		}
		listener.Close();
	}
}
