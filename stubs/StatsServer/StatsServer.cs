// Replaces the usage-stat server, which cannot be had. It listens on 127.0.0.1 at the port given as
// its argument, answers each version.php?do=...&type=... request with OK, and counts and prints the
// requests by do and type. The game reaches it through the http_proxy setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

public class StatsServer
{
	static void Main (string[] args)
	{
		TcpListener listener = new TcpListener (IPAddress.Loopback, int.Parse (args [0]));
		listener.Start ();
		Console.WriteLine ("Listening on 127.0.0.1:" + args [0]);
		Dictionary<string, int> counts = new Dictionary<string, int> ();
		while (true) {
			using (TcpClient client = listener.AcceptTcpClient ()) {
				NetworkStream stream = client.GetStream ();
				StreamReader reader = new StreamReader (stream);
				Match request = Regex.Match (reader.ReadLine () ?? "", @"^GET \S*/version\.php\?do=(\w+)&type=(\w+)");
				while (!string.IsNullOrEmpty (reader.ReadLine ())) {
				}
				string answer = "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
				if (request.Success) {
					string key = "do=" + request.Groups [1].Value + " type=" + request.Groups [2].Value;
					counts [key] = counts.GetValueOrDefault (key) + 1;
					Console.WriteLine (key + ": " + counts [key]);
					answer = "HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK";
				}
				byte[] bytes = Encoding.ASCII.GetBytes (answer);
				stream.Write (bytes, 0, bytes.Length);
			}
		}
	}
}
