/*
 * Checks the content pipeline: downloading the listed files from a test server, fetching again
 * only what changed, retrying after a CRC failure, computing the download diff, clearing the
 * download queue, loading assets, and splitting, packing and extracting archives. Server tests
 * work on a ContentCopy they may edit; Launch resets the engine while keeping the dl folder and
 * returns the files the server was asked for in that launch. The diff test feeds lists to
 * AssetLoadManager directly and drains its enumerators by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using GameServer;
using jp.co.lanvivia.FileArchiver;
using jp.co.lanvivia.physics.craft.webapi;
using jp.co.lanvivia.qcraft;
using jp.co.zenvelia.resman.net;
using jp.co.zenvelia.resman.res;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ContentTests
	{
		/// <summary>
		/// Index and bundle manifest paths, which a launch with unchanged content still requests.
		/// </summary>
		const string Index = "allassetinformations/allassetinformations.infos", Manifest = "assetbundlemanifest/assetbundlemanifest.abmanifest";
		static readonly string Served = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "content");

		static string Dl(string path) { return Path.Combine(Application.persistentDataPath, "dl", path); }

		static string TempDir(string what) { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests-" + what + "-" + Guid.NewGuid().ToString("N"))).FullName; }

		static string[] Files(string dir) { return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(dir, f)).OrderBy(f => f).ToArray(); }

		/// <summary>A copy of the served content that a test may change.</summary>
		static string ContentCopy()
		{
			string dir = TempDir("content");
			foreach (string f in Files(Served))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f)));
				File.Copy(Path.Combine(Served, f), Path.Combine(dir, f));
			}
			return dir;
		}

		static uint Crc(byte[] data)
		{
			uint c = ~0u;
			// Bitwise reflected CRC-32, polynomial 0xEDB88320: the mask is all ones only when the
			// low bit is 1, so the polynomial is XORed in only then. An empty array gives 0.
			foreach (byte b in data) { c ^= b; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (uint)-(int)(c & 1)); }
			return ~c;
		}

		static void SignIn(Server server)
		{
			// The first call seeds an account; later ones only set the device's UUID and user id
			// back to that account, "uuid-c" and 9.
			if (server.State.Accounts.Count == 0) World.SignedIn(server, "c", 9);
			else { QCraftWebApiPreference.UUID = "uuid-c"; QCraftWebApiPreference.UserIdAsInteger = 9; }
			TitleScene.Build();
		}

		/// <summary>Launches the title anew, lets it download, and gives the files it asked for. The content downloaded
		/// before stays (a relaunch keeps it; EngineHost.Reset would empty the data folder).</summary>
		static string[] Launch(Server server)
		{
			int before = server.State.Files.Count;
			string kept = TempDir("kept") + "/dl";
			// Downloads are moved aside across EngineHost.Reset and put back after it, so content
			// from earlier launches survives the reset.
			if (Directory.Exists(Dl(""))) Directory.Move(Dl(""), kept);
			EngineHost.Reset();
			if (Directory.Exists(kept)) Directory.Move(kept, Dl(""));
			SignIn(server);
			// The downloader appearing and then going away marks the end of the download phase.
			Assert.True(EngineHost.RunUntil(() => GameObject.Find("ResourceDownloader") != null));
			Assert.True(EngineHost.RunUntil(() => GameObject.Find("ResourceDownloader") == null));
			// Requests counted before this launch are skipped, so only this launch's files are
			// returned.
			return server.State.Files.Skip(before).OrderBy(f => f).ToArray();
		}

		[Fact]
		public void FirstLaunchDownloadsEveryListedFileAndLaterOnesOnlyWhatChanged()
		{
			string content = ContentCopy();
			using (var server = World.StartServer(content))
			{
				// A first launch asks for every served file; the pack file is fetched but, as
				// asserted, not kept under dl.
				Assert.Equal(Files(content), Launch(server));
				Assert.True(File.Exists(Dl("craftparts/text.parts")));
				Assert.False(File.Exists(Dl("packedasset/special.pak")));

				// Nothing changed, so only index and manifest are fetched.
				Assert.Equal(new[] { Index, Manifest }, Launch(server));

				string box = Path.Combine(content, "craftparts/box.parts"), index = Path.Combine(content, Index);
				uint old = Crc(File.ReadAllBytes(box));
				File.AppendAllText(box, " ");
				// The leading key and trailing comma make the replacement match exactly the old
				// CRC number, so the index agrees with the edited file again.
				File.WriteAllText(index, File.ReadAllText(index).Replace("\"crc32\":" + old + ",", "\"crc32\":" + Crc(File.ReadAllBytes(box)) + ","));
				// Only the edited file is fetched besides index and manifest, and its new bytes
				// land in dl.
				Assert.Equal(new[] { Index, Manifest, "craftparts/box.parts" }, Launch(server));
				Assert.Equal(File.ReadAllBytes(box), File.ReadAllBytes(Dl("craftparts/box.parts")));
			}
		}

		[Fact]
		public void AFileFailingItsCrcIsDownloadedAgainAfterTheErrorDialog()
		{
			string content = ContentCopy(), box = Path.Combine(content, "craftparts/box.parts");
			byte[] good = File.ReadAllBytes(box);
			File.AppendAllText(box, " ");
			using (var server = World.StartServer(content))
			{
				SignIn(server);
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "通信エラー"));
				Assert.False(File.Exists(Dl("craftparts/box.parts")));

				File.WriteAllBytes(box, good);
				// With the good bytes restored, OK retries the download; the index appearing in dl
				// marks its end.
				World.Tap("DialogCommon(Clone)/ButtonOk");
				Assert.True(EngineHost.RunUntil(() => File.Exists(Dl(Index))));
				Assert.Equal(good, File.ReadAllBytes(Dl("craftparts/box.parts")));
			}
		}

		[Fact]
		public void TheDiffHoldsWhatChangedInCrcOrVersionOrIsMissing()
		{
			World.NewDataFolder();
			AssetInformation Info(string path, uint crc, int version, AssetInformation parent = null)
			{
				var info = ScriptableObject.CreateInstance<AssetInformation>();
				info.assetPath = path; info.assetLocation = AssetLocation.Downloaded; info.crc32 = crc; info.version = version; info.parent = parent;
				return info;
			}
			// Every file but d is put on disk; f belongs to the pack p.
			var before = new List<AssetInformation> { Info("a", 1, 1), Info("b", 1, 1), Info("c", 1, 1), Info("d", 1, 1), Info("f", 1, 1, Info("p", 1, 1)) };
			foreach (var info in before.Where(i => i.assetPath != "d"))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Dl(info.assetPath)));
				File.WriteAllText(Dl(info.assetPath), "");
			}
			// Against before: a unchanged, b new CRC, c new version, d still missing from disk, e
			// new, f unchanged but its pack p has a new CRC, and g added under that same p.
			var now = new List<AssetInformation> { Info("a", 1, 1), Info("b", 2, 1), Info("c", 1, 2), Info("d", 1, 1), Info("e", 1, 1), Info("f", 1, 1, Info("p", 2, 1)) };
			now.Add(Info("g", 1, 1, now[5].parent));
			var manager = AssetLoadManager.Instance;
			// The setter returns an enumerator; draining MoveNext runs it to the end
			// synchronously.
			for (var run = manager.SetAllDownloadedAssetInformationList(before); run.MoveNext(); ) { }
			for (var run = manager.SetAllDownloadedAssetInformationList(now); run.MoveNext(); ) { }

			// The diff names the pack p rather than f or g, and p only once though two children
			// share it.
			Assert.Equal(new[] { "b", "c", "d", "e", "p" }, manager.DiffAssetInformationList.Select(i => i.assetPath));

			// Downloaded (the pack extracted), the same list again holds no difference.
			foreach (var info in now) File.WriteAllText(Dl(info.assetPath), "");
			for (var run = manager.SetAllDownloadedAssetInformationList(now); run.MoveNext(); ) { }
			// p's own file is never written, yet the diff is empty once its children's files
			// exist.
			Assert.Empty(manager.DiffAssetInformationList);
		}

		[Fact]
		public void ClearingTheQueueDropsRunningDownloadsWithoutCallingThemBack()
		{
			using (var server = World.StartServer())
			{
				DownloadQueue.BaseUrl = server.BaseUrl.TrimEnd('/');
				var downloader = Downloader.Instance;
				downloader.poolSize = 2;
				var called = new List<string>();
				foreach (string name in new[] { "box", "plank", "wheel" })
				{
					var info = ScriptableObject.CreateInstance<AssetInformation>();
					info.assetPath = "sprite/" + name + ".spr"; info.assetLocation = AssetLocation.Downloaded;
					// The infos carry no crc32, so CRC checking is turned off.
					var queue = new DownloadQueue(info) { EnableCRCCheck = false };
					// box's success clears the queue while, with a pool of two, another download
					// still runs and one waits; the assertions expect neither to call back or
					// write a file.
					queue.callback.OnDownloadSuccessful += (q, data) => { called.Add(name); downloader.ClearDownloadingQueue(); };
					queue.callback.OnDownloadFailed += q => called.Add(name);
					downloader.Queue(queue);
				}
				Assert.True(EngineHost.RunUntil(() => downloader.QueueEmpty));
				EngineHost.RunFrames(3);

				Assert.Equal(new[] { "box" }, called);
				Assert.Equal(new[] { "sprite/box.spr" }, Files(Dl("")));
			}
		}

		[Fact]
		public void AssetsLoadFromResourcesAndFromDownloadedBundlesWithTheirDependencies()
		{
			using (var server = World.StartServer())
			{
				Launch(server);
				var manager = AssetLoadManager.Instance;
				var local = ScriptableObject.CreateInstance<AssetInformation>();
				local.assetPath = "Prefab/Dialog/DialogCommon"; local.assetType = AssetType.UI;
				// A UI prefab from Resources by path, and the parts master described by an
				// AssetInformation kept in Resources.
				GameAsset dialog = manager.GetAsset(local), master = manager.GetAsset(Resources.Load<AssetInformation>("AssetInformation/CraftPartsMaster"));
				Assert.True(EngineHost.RunUntil(() => dialog.Available && master.Available));
				Assert.Equal("DialogCommon", dialog.Asset.name);

				var categories = ((CraftPartsMaster)master.Asset).categories;
				// The first part of category 0 has a sprite renderer and the third of category 1 a
				// text mesh, as checked below.
				GameAsset box = manager.GetAsset(categories[0].partsInformations[0].parts), text = manager.GetAsset(categories[1].partsInformations[2].parts);
				Assert.True(EngineHost.RunUntil(() => box.Available && text.Available));
				Assert.NotNull(((GameObject)box.Asset).GetComponent<SpriteRenderer>().sprite);
				Assert.NotNull(((GameObject)text.Asset).GetComponent<TextMesh>());

				// More loads asked at once than a frame starts, the first one done as it starts.
				var connecting = ScriptableObject.CreateInstance<AssetInformation>();
				connecting.assetPath = "Prefab/Dialog/Connectting"; connecting.assetType = AssetType.UI;
				// Eight requests: the connecting dialog, every Sprite-type bundle and one more
				// part.
				GameAsset[] many = new[] { connecting }.Concat(manager.AssetBundleFileList.Where(i => i.assetType == AssetType.Sprite))
					.Append(categories[0].partsInformations[1].parts).Select(manager.GetAsset).ToArray();
				Assert.Equal(8, many.Length);
				Assert.True(EngineHost.RunUntil(() => many.All(a => a.Available)));
				Assert.Equal(0, EngineHost.Exceptions);

				// Asking again gives the same GameAsset, so box has two requests; after the second
				// release ReleaseAssetRef returns null and box is no longer available.
				Assert.Same(box, manager.GetAsset(categories[0].partsInformations[0].parts));
				manager.ReleaseAssetRef(box);
				Assert.Null(manager.ReleaseAssetRef(box));
				Assert.False(box.Available);
			}
		}

		[Fact]
		public void AnArchiveSplitInPiecesIsRebuiltFromThemInAnyOrderAndExtracted()
		{
			string dir = TempDir("archive"), big = Path.Combine(dir, "big.bin"), small = Path.Combine(dir, "ちいさい.txt"), archive = Path.Combine(dir, "out", "a.arc");
			// Two and a half split sizes of seeded random bytes, so with the small file the
			// archive is expected in 3 pieces.
			byte[] data = new byte[FileArchiver.SPLIT_SIZE * 5 / 2];
			new System.Random(1).NextBytes(data);
			File.WriteAllBytes(big, data);
			File.WriteAllText(small, "hello");
			// With true, pieces are also written under SPLIT_PATH beside the archive.
			FileArchiver.CreateArchive(archive, new[] { big, small }, true);

			using (var input = File.OpenRead(archive))
			{
				var headers = FileArchiver.ExtractHeaderInfo(input);
				Assert.Equal(new[] { "big.bin", "ちいさい.txt" }, headers.Select(h => h.FileName));
				Assert.Equal(new[] { data.Length, 5 }, headers.Select(h => h.fileSize));
			}
			// Reverse name order, to show the pieces are put back in any order.
			string[] pieces = Directory.GetFiles(Path.Combine(dir, "out", FileArchiver.SPLIT_PATH)).OrderByDescending(p => p).ToArray();
			Assert.Equal(3, pieces.Length);
			string[] files = FileArchiver.ExtractToFile(pieces, Path.Combine(dir, "x"));
			Assert.Equal(data, File.ReadAllBytes(files[0]));
			Assert.Equal("hello", File.ReadAllText(files[1]));

			// A bare file name is archived in the working folder.
			string cwd = Directory.GetCurrentDirectory();
			// The working folder is process-wide, so it is restored in finally even if
			// CreateArchive throws.
			Directory.SetCurrentDirectory(dir);
			try { FileArchiver.CreateArchive("bare.arc", new[] { small }); }
			finally { Directory.SetCurrentDirectory(cwd); }
			Assert.Equal(new[] { "ちいさい.txt" }, FileArchiver.ExtractToFile(Path.Combine(dir, "bare.arc"), Path.Combine(dir, "y")).Select(Path.GetFileName));
		}

		[Fact]
		public void APackOfAssetsIsArchivedAndEachChildExtractedToItsDownloadedPath()
		{
			World.NewDataFolder();
			string res = TempDir("pack");
			var pack = ScriptableObject.CreateInstance<PackedAssetInformations>();
			pack.assetPath = "packedasset/p.pak";
			foreach (string path in new[] { "sprite/a.spr", "craftparts/b.parts" })
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(res, path)));
				File.WriteAllText(Path.Combine(res, path), path);
				var child = ScriptableObject.CreateInstance<AssetInformation>();
				child.assetPath = path; child.assetLocation = AssetLocation.Downloaded;
				pack.assetList.Add(child);
			}
			// Reads each child from res by its path and writes the archive to out under the pack's
			// assetPath, where it is read back below.
			PackedAssetInformationsArchiver.CreateArchive(res, Path.Combine(res, "out"), pack);

			var extractor = PackedAssetInformationExtractor.Instance;
			// ExtractArchive is a coroutine, run on the extractor until the last child appears in
			// dl.
			extractor.StartCoroutine(extractor.ExtractArchive(File.ReadAllBytes(Path.Combine(res, "out", pack.assetPath)), pack));
			Assert.True(EngineHost.RunUntil(() => File.Exists(Dl("craftparts/b.parts"))));
			Assert.Equal("sprite/a.spr", File.ReadAllText(Dl("sprite/a.spr")));
			Assert.Equal("craftparts/b.parts", File.ReadAllText(Dl("craftparts/b.parts")));
		}

		[Fact]
		public void EveryRequestCarriesTheDeviceInformation()
		{
			using (var server = World.StartServer())
			{
				SignIn(server);
				Assert.True(EngineHost.RunUntil(() => server.State.Calls.Count > 0));
				// The first request's header; the expected values are what the device reports in
				// this test setup.
				var header = server.State.Calls[0].Header;
				Assert.Equal(new[] { "android", "Unknown OS Version", "Unity", "Unknown App version", "ja_JP" },
					new[] { "os_name", "os_version", "device_name", "app_version", "locale" }.Select(k => (string)header[k]));
			}
		}
	}
}
