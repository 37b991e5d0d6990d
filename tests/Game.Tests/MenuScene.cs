using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Example;
using GameServer;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
	/// <summary>
	/// The 01_MainMenu scene reached as the game reaches it: the title signs in to a guest account of the server's and
	/// the tap to start loads the menu (its roots are built as it loads, Example.Scene); crafts for the account.
	/// </summary>
	public static class MenuScene
	{
		/// <summary>The title over a guest account with this name, until it has downloaded the content.</summary>
		public static Account Account(Server server, string name = "たろう")
		{
			return CraftScene.Title(server, name);
		}

		/// <summary>A craft in the account's slot, with a 4x4 PNG thumbnail.</summary>
		public static Craft Craft(Server server, Account account, int slot, string title, bool cleared = false, int releaseState = 0)
		{
			Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
			JsonObject thumbnail = new JsonObject { ["capture_image"] = Convert.ToBase64String(tex.EncodeToPNG()), ["capture_width"] = 4, ["capture_height"] = 4 };
			Craft k = new Craft
			{
				CraftId = server.State.NextCraftId++, UserId = account.UserId, SlotNo = slot, Title = title, CategoryTagId = 1,
				Description = title + "の説明", ClearedFlag = cleared, PublicFlag = releaseState != 0, ReleaseState = releaseState,
				CraftData = new JsonObject(), Thumbnail = thumbnail, ThumbnailLarge = (JsonObject)thumbnail.DeepClone(),
				CreatedAt = "2016-03-01 14:05:00", AppVersion = "1.0.0",
			};
			server.State.Crafts.Add(k);
			return k;
		}

		/// <summary>Taps to start on the title and runs until the craft list and its thumbnails are shown.</summary>
		public static MainMenuManager Build()
		{
			EngineHost.RunUntil(() => GameObject.Find("Canvas/TitleManager/TapToStart") != null);
			World.Tap("Canvas/TitleManager/TapToStart");
			EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<SaveSlotCheck>() != null);
			EngineHost.RunFrames(2);
			Settle();
			return UnityEngine.Object.FindObjectOfType<MainMenuManager>();
		}

		/// <summary>Runs until no call, thumbnail load, fade or dialog is under way; no script may have thrown.</summary>
		public static void Settle()
		{
			EngineHost.RunUntil(() => GameObject.Find("SlotThumbnailLoader") == null && FadeManager.Instance == null && DialogManager.IsClose());
			EngineHost.RunFrames(2);
			Xunit.Assert.Equal(0, EngineHost.Exceptions);
		}

		/// <summary>The save slot with this number.</summary>
		public static SaveSlotCheck Slot(int no)
		{
			return Array.Find(GameObject.Find("PageCraft").GetComponentsInChildren<SaveSlotCheck>(), s => s.SlotID == no);
		}

		/// <summary>The open dialog of this type, once it has opened.</summary>
		public static T Open<T>() where T : DialogBase
		{
			EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null);
			EngineHost.RunFrames(2);
			Xunit.Assert.Equal(0, EngineHost.Exceptions);
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		public static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<Text>().text;
		}
	}
}
