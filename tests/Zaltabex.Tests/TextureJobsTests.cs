/*
 * End-to-end tests of the texture replacer. Each test writes a texture list into the stub web
 * server's depot and starts the game with the proxy aimed at that server. It then checks the
 * banner shown, the link opened, the cached PNG and the TexturesList.lst written to the data
 * folder. The constructor starts a server on a free port for each test, and Dispose stops it; one
 * test stops it and restarts it on the same port to take the depot away and bring it back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Zaltabex.Tests
{
	/// <summary>
	/// The texture replacer: the depot the code names is served by the stub web server,
	/// reached through http_proxy.
	/// </summary>
	public sealed class TextureJobsTests : IDisposable
	{
		// a 4x3 PNG
		static readonly byte[] Banner = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAADCAIAAAA7ljmRAAAAEElEQVR4nGP4z8AARww4OQD1MQv1NXv7ggAAAABJRU5ErkJggg==");
		/// <summary>
		/// Timestamp 100, the banner id, the image URL on the depot host and the click link.
		/// </summary>
		const string Line = "100,MainMenuBanner,http://depot.example/banner.png,http://link.example/promo";

		readonly string depot = Directory.CreateTempSubdirectory("web").FullName;
		TcpListener server;
		readonly int port;
		readonly string proxy;

		public TextureJobsTests()
		{
			Directory.CreateDirectory(Path.Combine(depot, "depot.example"));
			File.WriteAllBytes(Path.Combine(depot, "depot.example", "banner.png"), Banner);
			server = WebServer.Start(depot, 0);
			port = ((IPEndPoint)server.LocalEndpoint).Port;
			proxy = "http://127.0.0.1:" + port;
		}

		/// <summary>
		/// Replaces the textures list that the depot host serves, before the game reads it.
		/// </summary>
		void List(string text)
		{
			File.WriteAllText(Path.Combine(depot, "depot.example", "textures"), text);
		}

		static string ShownBanner(string[] screen) => Game.Shown(screen, "texture", "MainMenu(Clone)/Banners/Banner");

		/// <summary>
		/// The cached textures are the PNG files in a run's data folder.
		/// </summary>
		static string[] Cached(Game game) => Directory.GetFiles(game.DataDir, "*.png").Select(Path.GetFileName).ToArray();

		[Fact]
		public void MainMenuBanner_GetsTheDepotTextureAndOpensItsLink()
		{
			List(Line + "\n");
			using Game game = new Game(proxy: proxy);
			string[] menu = game.Do("wait 1").Show();
			string log = game.Do("click Banner").Quit();
			Assert.Equal("4x3", ShownBanner(menu));
			Assert.Contains("OpenURL: http://link.example/promo", log);
			string cached = Assert.Single(Cached(game));
			// The list file repeats the line with the cache file name added as a fifth field.
			Assert.Equal(Line + "," + cached + "\n", File.ReadAllText(Path.Combine(game.DataDir, "TexturesList.lst")));
		}

		[Fact]
		public void Cache_IsReusedUntilTheTimestampChanges()
		{
			List(Line + "\n");
			using Game first = new Game(proxy: proxy);
			first.Do("wait 1").Quit();
			string cached = Cached(first).Single();

			using Game same = new Game(first.DataDir, proxy);
			same.Do("wait 1").Quit();
			Assert.Equal(new[] { cached }, Cached(same));

			server.Stop();
			using Game away = new Game(first.DataDir, proxy);
			Assert.Equal("4x3", ShownBanner(away.Do("wait 1").Show()));
			away.Quit();

			// Restarted on the same port so the proxy address still works; timestamp 200 makes the
			// game download again and keep a single, newly named cache file.
			server = WebServer.Start(depot, port);
			List(Line.Replace("100,", "200,") + "\n");
			using Game changed = new Game(first.DataDir, proxy);
			Assert.Equal("4x3", ShownBanner(changed.Do("wait 1").Show()));
			changed.Quit();
			string renewed = Assert.Single(Cached(changed));
			Assert.NotEqual(cached, renewed);
		}

		[Fact]
		public void UnparsableLine_IsSkippedWithAWarning()
		{
			List("not a texture line\n" + Line + "\n");
			using Game game = new Game(proxy: proxy);
			string[] menu = game.Do("wait 1").Show();
			string log = game.Quit();
			// The bad line is logged and skipped, and the valid line after it still sets the
			// banner.
			Assert.Contains("[Warning] record [not a texture line] can't be parsed, skipping it...", log);
			Assert.Equal("4x3", ShownBanner(menu));
		}

		public void Dispose()
		{
			server.Stop();
		}
	}
}
