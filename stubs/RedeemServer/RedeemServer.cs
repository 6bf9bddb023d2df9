// Stand-in for the game's redeem server (http://redeem.example/index.php/Index/doExcode, which KCDKey posts `code=…` to).
// It listens on 127.0.0.1 (the game reaches it through http_proxy) and answers from a file of codes what KCDKey.Analyze
// reads: the code's rewards (then marks it used), or "1" empty, "2" unknown, "3" used, "4" expired, "5" unreadable file.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public class RedeemServer : IDisposable
{
	readonly TcpListener _listener;
	readonly string _codes;

	/// <summary>Serves the codes file on 127.0.0.1:port until disposed.</summary>
	public RedeemServer(int port, string codes)
	{
		_codes = codes;
		_listener = new TcpListener(IPAddress.Loopback, port);
		_listener.Start();
		Serve();
	}

	// plain HTTP/1.1, one request a connection; the request line may carry the absolute URL a proxy gets
	async void Serve()
	{
		while (true)
		{
			TcpClient client;
			try { client = await _listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; }   // stopped
			try
			{
				using (client)
				using (NetworkStream stream = client.GetStream())
				{
					// the head up to the empty line, then Content-Length bytes of body
					byte[] buffer = new byte[8192];
					int read = 0, end = -1, length = 0;
					string head = "";
					while (end < 0 || read < end + 4 + length)
					{
						int n = await stream.ReadAsync(buffer, read, buffer.Length - read);
						if (n == 0) break;
						read += n;
						if (end >= 0) continue;
						head = Encoding.ASCII.GetString(buffer, 0, read);
						end = head.IndexOf("\r\n\r\n");
						Match m = Regex.Match(head, @"^Content-Length: *(\d+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
						if (m.Success) length = int.Parse(m.Groups[1].Value);
					}
					string body = end < 0 ? "" : Encoding.UTF8.GetString(buffer, end + 4, read - end - 4);
					string code = body.StartsWith("code=") ? body.Substring(5) : "";
					string answer = Answer(code);
					Console.WriteLine(head.Split('\r')[0] + " " + code + " -> " + answer);
					byte[] reply = Encoding.UTF8.GetBytes(answer);
					byte[] status = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(status, 0, status.Length);
					stream.Write(reply, 0, reply.Length);
				}
			}
			catch (IOException) { }   // the client went away
		}
	}

	/// <summary>The reply to a code; a valid code is marked used in the file.</summary>
	string Answer(string code)
	{
		if (code.Trim().Length == 0) return "1";
		string[] lines;
		try { lines = File.ReadAllLines(_codes); }
		catch (Exception) { return "5"; }
		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i].StartsWith("#") || lines[i].Trim().Length == 0) continue;
			string[] f = lines[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			DateTime expiry;
			if (f.Length != 4 || !DateTime.TryParseExact(f[2], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry)) return "5";
			if (f[0] != code) continue;
			if (f[3] == "yes") return "3";
			if (expiry < DateTime.Today) return "4";
			lines[i] = string.Join(" ", f[0], f[1], f[2], "yes");
			File.WriteAllLines(_codes, lines);
			return f[1];
		}
		return "2";
	}

	public void Dispose()
	{
		_listener.Stop();
	}

	/// <summary>RedeemServer PORT [CODES-FILE]: serves until killed (the codes file defaults to codes.txt beside the program).</summary>
	static void Main(string[] args)
	{
		new RedeemServer(int.Parse(args[0]), args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "codes.txt"));
		Console.WriteLine("redeem stand-in on 127.0.0.1:" + args[0]);
		Thread.Sleep(Timeout.Infinite);
	}
}
