/*
 * The constructor picks a free loopback port, starts an HttpListener on it, and starts a
 * background thread that answers one request at a time. Put may run on the test thread while
 * requests are served, so the file map and the request log share one lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Cylerio.Tests
{
	/// <summary>
	/// A small HTTP server on 127.0.0.1 for the tests: serves the files it is given with an ETag and a
	/// Last-Modified, answers 304 to a matching If-None-Match and 404 to anything else, and counts requests.
	/// </summary>
	public sealed class TestHttpServer : IDisposable
	{
		private readonly HttpListener m_listener = new HttpListener();
		private readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>();
		public readonly List<string> Requests = new List<string>();
		public readonly string Prefix;
		public string RequiredAuthorization;

		public TestHttpServer()
		{
			// Port 0 lets the system pick a free port; the TcpListener is stopped at once so
			// HttpListener can bind the same port.
			TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			int iPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
			tcp.Stop();
			Prefix = "http://127.0.0.1:" + iPort + "/";
			m_listener.Prefixes.Add(Prefix);
			m_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Put(string sPath, byte[] data)
		{
			lock (m_files)
				m_files[sPath] = data;
		}

		public void Put(string sPath, string sText)
		{
			Put(sPath, System.Text.Encoding.UTF8.GetBytes(sText));
		}

		private void Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (Exception)
				{
					// Closing the listener in Dispose makes GetContext throw, which ends this
					// thread.
					return;
				}
				string sPath = context.Request.Url.AbsolutePath.TrimStart('/');
				byte[] data;
				lock (m_files)
				{
					Requests.Add(context.Request.HttpMethod + " " + sPath + (context.Request.Headers["If-None-Match"] != null ? " conditional" : ""));
					m_files.TryGetValue(sPath, out data);
				}
				// The tag is the length and the middle byte, for example "v1" is 2 bytes and index
				// 1 holds 49, giving "2-49" in quotes; the same bytes always give the same tag.
				string sEtag = data == null ? null : "\"" + data.Length + "-" + (data.Length > 0 ? data[data.Length / 2] : 0) + "\"";
				// The authorization check comes before the file lookup, so a wrong header gets 401
				// even for a missing file; a 304 needs If-None-Match to equal the tag exactly,
				// quotes included.
				if (RequiredAuthorization != null && context.Request.Headers["Authorization"] != RequiredAuthorization)
				{
					context.Response.StatusCode = 401;
					context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"test\"");
				}
				else if (data == null)
					context.Response.StatusCode = 404;
				else if (context.Request.Headers["If-None-Match"] == sEtag)
					context.Response.StatusCode = 304;
				else
				{
					// Only a full answer carries ETag and Last-Modified; the Last-Modified value
					// is fixed, so it never changes between polls.
					context.Response.AddHeader("ETag", sEtag);
					context.Response.AddHeader("Last-Modified", "Tue, 01 Dec 2026 10:00:00 GMT");
					context.Response.OutputStream.Write(data, 0, data.Length);
				}
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			m_listener.Close();
		}
	}
}
