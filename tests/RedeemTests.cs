/*
 * Redeems codes end to end over loopback. A module initializer points http_proxy at a free port
 * before any request is made. Each test's constructor writes a code file, starts the game on the
 * menu scene and starts a RedeemServer on that port reading the file; Dispose stops the server,
 * deletes the file and removes the exchange-code setting. Tests go through the title screen's
 * exchange dialog, or call KCDKey directly through Redeem, and poll frames with Await because
 * replies take real time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>Redeeming a code: the exchange screen, KCDKey's reading of the server's replies and the redeem stand-in, through real requests on loopback.</summary>
public class RedeemTests : IDisposable
{
	/// <summary>
	/// Static, so one port is picked per run and shared by the proxy variable and every test's
	/// server.
	/// </summary>
	static readonly int Port = FreePort();
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own code file.
	/// </summary>
	readonly string _codes = Path.GetTempFileName();
	readonly RedeemServer _server;

	/// <summary>The game reaches the stand-in as the proxy for KCDKey's own URL, as a run does; set before any request.</summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void UseRedeemStandIn()
	{
		// Reading Port here runs FreePort first, so the proxy names the same port the servers
		// bind.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
	}

	static int FreePort()
	{
		// Binding to port 0 lets the OS pick an unused port; stopping the listener frees it for
		// RedeemServer.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public RedeemTests()
	{
		// Each line lists code, rewards, expiry and used flag. ODD's 999 matches no reward, ONE
		// lacks the comma after its rewards, SUMMER14 has expired and GIFT10 is already used.
		File.WriteAllLines(_codes, new[] {
			"# code rewards expiry used",
			"BABA2 coin:1000,gem:20,201:2, 2099-12-31 no",
			"ODD 999:3,coin:5, 2099-12-31 no",
			"ONE coin:100 2099-12-31 no",
			"SUMMER14 coin:500, 2014-08-31 no",
			"GIFT10 gem:10, 2099-12-31 yes",
		});
		TestGame.NewSave();
		TestGame.Start("main");
		_server = new RedeemServer(Port, _codes);
	}

	public void Dispose()
	{
		_server.Dispose();
		File.Delete(_codes);
		PlatformSDK.settings.Remove("show_exchange_code");
	}

	// runs frames until the reply has come back (the request takes real time)
	static void Await(Func<bool> done)
	{
		// Gives up after 10 seconds so a lost reply fails the assert instead of hanging.
		for (DateTime end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; System.Threading.Thread.Sleep(5))
			Program.Frames(1);
	}

	// KCDKey's calls back for a code, each as status and message, over 20 frames after the reply
	static string Redeem(string code)
	{
		string got = null;
		// Appends each callback as status plus message and ";": "0;" is status 0 with an empty
		// message, and a second call would show as a second entry.
		KCDKey.Instance.SetCdKey(code, (status, error) => got += status + error + ";");
		Await(() => got != null);
		Program.Frames(20);
		return got;
	}

	static string Dialog()
	{
		// Returns null when no dialog is open; otherwise closes it so the next step starts clean.
		GameObject label = Program.Find("KDialogWidget/contentLabel");
		string text = label == null ? null : label.GetComponent<UILabel>().text;
		if (label != null) TestGame.Click("KDialogWidget/okButton");
		return text;
	}

	[Fact]
	public void ACodeTypedOnTheTitleScreenGivesItsRewardsOnce()
	{
		KUser.gameGuided = true;
		PlatformSDK.settings["show_exchange_code"] = "true";
		TestGame.Start("main");
		TestGame.Click("exchangeAwardButton");
		TestGame.Click("KCDKItem/button");
		// The empty input is refused without any request.
		Assert.Equal("输入内容不能为空", Dialog());

		Program.Find("KCDKItem/input").GetComponent<UIInput>().value = "BABA2";
		TestGame.Click("KCDKItem/button");
		Await(() => Program.Find("KItemDialogWidget") != null);
		Assert.Equal("x1000 x20 x2", string.Join(" ", new[] { 1, 2, 3 }.Select(i => Program.Find("nameLabel" + i).GetComponent<UILabel>().text)));
		Assert.Equal(new[] { 1000, 20, 2 }, new[] { KGameState.Coin, KGameState.Stone, KShop.Instance.GetProductByID(201).currentCount });
		// After the redemption the file shows BABA2's line with its flag set to yes.
		Assert.Contains("BABA2 coin:1000,gem:20,201:2, 2099-12-31 yes", File.ReadAllLines(_codes));
		TestGame.Click("KItemDialogWidget/okButton");

		TestGame.Click("KCDKItem/button");
		Await(() => Program.Find("KDialogWidget") != null);
		Assert.Equal("兑换码已经使用", Dialog());
		Assert.Equal(1000, KGameState.Coin);
	}

	[Fact]
	public void KCDKeyCreditsEachRewardOfTheReplyAndNamesEachRefusal()
	{
		// Only the coin reward of ODD is credited, 5 coins; the 999 entry adds nothing.
		Assert.Equal("0;", Redeem("ODD"));
		Assert.Equal(new[] { "coinPack2", "5" }, KCDKey.Instance.redeemTexts);
		Assert.Equal(5, KGameState.Coin);
		Assert.Equal("1未知错误;", Redeem("ONE"));
		Assert.Equal(5, KGameState.Coin);
		Assert.Equal("1兑换码为空;", Redeem(""));
		Assert.Equal("1兑换码不存在;", Redeem("NOPE"));
		Assert.Equal("1兑换码已经使用;", Redeem("GIFT10"));
		Assert.Equal("1兑换码已经过期;", Redeem("SUMMER14"));
		File.Delete(_codes);
		// With its file deleted, the server answers with the database error.
		Assert.Equal("1数据库未连接;", Redeem("BABA2"));
	}

	[Fact]
	public void WithTheServerDownTheCallbackSaysNetworkErrorOnce()
	{
		_server.Dispose();
		Assert.Equal("1网络错误;", Redeem("BABA2"));
	}
}
