using System.Collections.Generic;
using System.IO;
using System.Linq;
using jp.co.lanvivia.FileArchiver;
using jp.co.lanvivia.physics.craft.webapi;
using Xunit;

namespace Game.Tests
{
	public class BuildTests
	{
		[Fact]
		public void ArchiveThenExtractGivesTheSameFiles()
		{
			string dir = World.NewDataFolder();
			string src = Path.Combine(dir, "src");
			Directory.CreateDirectory(src);
			File.WriteAllText(Path.Combine(src, "a.txt"), "first file");
			File.WriteAllBytes(Path.Combine(src, "部品.bin"), new byte[] { 0, 1, 2, 255 });
			string[] files = Directory.GetFiles(src).OrderBy(f => f).ToArray();

			FileArchiver.CreateArchive(Path.Combine(dir, "out", "all.pak"), files);
			string[] extracted = FileArchiver.ExtractToFile(Path.Combine(dir, "out", "all.pak"), Path.Combine(dir, "x"));

			Assert.Equal(files.Select(Path.GetFileName), extracted.Select(Path.GetFileName));
			for (int i = 0; i < files.Length; i++)
			{
				Assert.Equal(File.ReadAllBytes(files[i]), File.ReadAllBytes(extracted[i]));
			}
		}

		[Fact]
		public void SavedRequestIsRestoredFromPreferences()
		{
			World.NewDataFolder();
			QCraftWebApiPreference.SerializeWebApi(new QCraftWebApiHandOffRequest { HandOffCode = "ABC-123" }, "test.request");

			var restored = QCraftWebApiPreference.DeSerializeWebApi<QCraftWebApiHandOffRequest>("test.request");

			Assert.Equal("ABC-123", restored.HandOffCode);
		}

		[Fact]
		public void ResponseParsesJsonTextAndKeepsTheSession()
		{
			World.NewDataFolder();
			var json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(
				"{\"status_code\":0,\"session_id\":\"s-1\",\"uu_id\":\"u-1\",\"user_id\":42,\"display_id\":\"D42\"}");
			var response = new QCraftWebApiRegisterUserAccountResponse();

			Assert.True(response.ParseFromJSON(json));
			Assert.Equal(42, response.UserId);
			Assert.Equal("D42", response.DisplayId);
			Assert.Equal("s-1", QCraftWebApiPreference.SessionId);
		}
	}
}
