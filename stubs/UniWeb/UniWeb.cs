// Stand-in for UniWeb's HTTP client (HTTP.UniWeb, Request, Response). The device is offline: a request is
// accepted and never answered.
using System;
using UnityEngine;

namespace HTTP
{
	public class Request
	{
		public string uri { get; }
		public WWWForm form { get; }
		public Request(string uri, WWWForm form) { this.uri = uri; this.form = form; }
	}

	public class Response
	{
		public string Text { get; internal set; }
	}

	public class UniWeb
	{
		public static UniWeb Instance { get; } = new UniWeb();
		public void Send(Request request, Action<Response> onResponse) { }
	}
}
