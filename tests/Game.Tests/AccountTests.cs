using System.Linq;
using Example;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AccountTests
	{
		[Fact]
		public void FirstLaunchRegistersAfterTheHandoffPromptIsClosed()
		{
			using (var server = World.StartServer())
			{
				TitleScene.Build();
				Assert.True(EngineHost.RunUntil(() => GameObject.Find("DialogInputHandoffCode(Clone)") != null));

				World.Tap("DialogInputHandoffCode(Clone)/ButtonClose");
				Assert.True(EngineHost.RunUntil(() => !string.IsNullOrEmpty(QCraftWebApiPreference.UUID)));

				var account = server.State.Accounts.Single();
				Assert.Equal(account.Uuid, QCraftWebApiPreference.UUID);
				Assert.Equal(account.UserId, QCraftWebApiPreference.UserIdAsInteger);
				Assert.Equal(account.DisplayId, QCraftWebApiPreference.DisplayId);
				Assert.False(string.IsNullOrEmpty(QCraftWebApiPreference.SessionId));
			}
		}
	}
}
