using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Devildom.Tests
{
	// The game-server stand-in (stubs/GameServer) run as its own process on a free port, with the gift codes the tests redeem;
	// the game reaches it through the proxy setting, as a run with http_proxy=http://127.0.0.1:PORT does.
	public sealed class GameServerFixture : IDisposable
	{
		readonly Process server;

		public GameServerFixture() {
			int port = FreePort();

			string bin = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
			string framework = Path.GetFileName(bin), configuration = Path.GetFileName(Path.GetDirectoryName(bin));
			DirectoryInfo root = new DirectoryInfo(bin);
			while (!File.Exists(Path.Combine(root.FullName, "Devildom.sln"))) {
				root = root.Parent;
			}
			string dll = Path.Combine(root.FullName, "stubs", "GameServer", "bin", configuration, framework, "GameServer.dll");

			ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
			foreach (string a in new[] { dll, "--port", port.ToString(), "--code", "GOLD100:1:100", "--code", "DIA50:2:50" }) {
				start.ArgumentList.Add(a);
			}
			server = Process.Start(start);
			ManualResetEventSlim up = new ManualResetEventSlim();
			server.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("game server stand-in on")) up.Set(); };
			server.BeginOutputReadLine();
			Assert.True(up.Wait(TimeSpan.FromSeconds(30)), "game server did not start");

			// http_proxy set at run time is honoured only if nothing in this process has read the default proxy yet (it is read
			// once), so the proxy is given directly: to HttpClient (the engine's WWW) and to WebRequest (the game's HttpWebRequest).
			WebProxy proxy = new WebProxy("http://127.0.0.1:" + port);
			HttpClient.DefaultProxy = proxy;
#pragma warning disable SYSLIB0014
			WebRequest.DefaultWebProxy = proxy;
#pragma warning restore SYSLIB0014
		}

		// A loopback port nothing listens on (once the probe has stopped).
		public static int FreePort() {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose() {
			server.Kill();
			server.WaitForExit();
		}
	}

	// The gift code (pay version) and the daily award (free version): both start at the dailyAward NPC (3,4).
	public class GiftDailyTests : IClassFixture<GameServerFixture>
	{
		// From the city start (9,6) into the dailyAward NPC at (3,4).
		static readonly string[] ToDailyAward = { "left", "left", "left", "left", "left", "left", "down", "down" };

		// Runs frames until the condition holds (the server answers in real time), at most 15 s.
		static void Until(Func<bool> condition) {
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(15)) {
				Host.Frame();
				Thread.Sleep(2);
			}
			Assert.True(condition(), "timed out");
		}

		static void Redeem(string code) {
			if (Game.Active("Canvas/gameNotice")) {
				Game.Play("click Canvas/gameNotice/Button");
			}
			Game.Play("type Canvas/GiftCodePanel/main/Input " + code, "click Canvas/GiftCodePanel/main/YesBtn");
		}

		static string Notice() {
			return Game.Active("Canvas/gameNotice") ? Game.Text("Canvas/gameNotice/Des") : null;
		}

		[Fact]
		public void GiftCodeFromTheDailyAwardNpcGivesGold() {
			Game.Start();
			Game.EnterCity();
			Game.Play(ToDailyAward);
			Assert.True(Game.Active("Canvas/GiftCodePanel"));

			Game.Play("click Canvas/GiftCodePanel/main/YesBtn", "wait 1");	// empty input: nothing is sent
			Assert.DoesNotContain(Host.Logs, l => l.Contains("getsave url"));

			Redeem("GOLD100");
			Until(() => Notice() == "恭喜您获得100金币");
			Assert.Equal(100, Game.Save.gold);
			Assert.Equal("100", Game.Text("Canvas/Money/Gold"));
		}

		[Fact]
		public void WrongAndUsedGiftCodesAreRefused() {
			Game.Start();
			Game.EnterCity();
			Game.Play(ToDailyAward);

			Redeem("NOPE");
			Until(() => Notice() == "礼包码不正确");
			Redeem("DIA50");	// the account made for the first code is looked up now
			Until(() => Notice() == "恭喜您获得50钻石");
			Redeem("DIA50");
			Until(() => Notice() == "礼包码已使用");
			Assert.Equal(50, Game.Save.diomend);
			Assert.Equal(0, Game.Save.gold);
		}

		[Fact]
		public void AGiftCodeSentWhileTheServerIsOutOfReachEndsInAFailedLookup() {
			Game.Start();
			Game.EnterCity();
			Game.Play(ToDailyAward);
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			try {
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + GameServerFixture.FreePort());
				Redeem("GOLD100");
				Until(() => Host.Logs.Contains("获取帐号失败"));	// the lookup's answer comes back, as a failure
			} finally {
				WebRequest.DefaultWebProxy = proxy;
			}
			Assert.Equal(0, Game.Save.gold);
		}

		// A copy of the game's Resources with config.txt set to the free version (itempay=0), made once.
		static readonly Lazy<string> FreeResources = new Lazy<string>(() => {
			string from = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
			string to = Path.Combine(Path.GetTempPath(), "devildom-free-" + Guid.NewGuid().ToString("N"));
			foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
				string target = Path.Combine(to, Path.GetRelativePath(from, f));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(f, target);
			}
			File.WriteAllText(Path.Combine(to, "config.txt"), "itempay=0,monthtotal=0,cyber=0");
			return to;
		});

		static string StartFree(string save = null) {
			Host.ResourcesRoot = FreeResources.Value;
			string dir = Game.Start(1, save);
			Assert.False(GameManager.Instance.itempay);
			return dir;
		}

		[Fact]
		public void FreeVersionDailyAwardGivesDiamondsOnceADay() {
			try {
				StartFree();
				Game.EnterCity();
				Game.Play(ToDailyAward);
				Game.Play("wait 2");
				Assert.True(Game.Active("Canvas/DailyAward"));
				Assert.Equal(DataConst.Daily_Diamond, Game.Save.diomend);
				Assert.Equal(DataConst.Daily_Diamond.ToString(), Game.Text("Canvas/Money/Diomend"));

				Game.Play("wait 3", "up", "down", "wait 2");	// the same day again
				Assert.Equal(DataConst.Daily_Diamond, Game.Save.diomend);
			} finally {
				Host.ResourcesRoot = null;
			}
		}

		[Fact]
		public void DailyAwardDateIsKeptAcrossRestarts() {
			try {
				string save = StartFree();
				Game.EnterCity();
				Game.Play(ToDailyAward);
				Game.Play("wait 2");
				Assert.Equal(DataConst.Daily_Diamond, Game.Save.diomend);

				StartFree(save);
				Game.EnterCity();
				Game.Play(ToDailyAward);
				Game.Play("wait 2");
				Assert.False(Game.Active("Canvas/DailyAward"));
				Assert.Equal(DataConst.Daily_Diamond, Game.Save.diomend);
			} finally {
				Host.ResourcesRoot = null;
			}
		}
	}
}
