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
	/// The 01_MainMenu scene's roots, over a guest account registered through the game's own call from the title's
	/// roots (its SoundManager and WebApiCallManager stay over the load of 01_MainMenu), and crafts for the account.
	/// </summary>
	public static class MenuScene
	{
		/// <summary>The title's roots, a registered account with the tag list, then the load of 01_MainMenu.</summary>
		public static Account Account(Server server, string name = "たろう")
		{
			TitleScene.Build();
			GameObject title = GameObject.Find("Canvas/TitleManager");
			title.SetActive(false);
			UnityEngine.Object.Destroy(title);
			Call(WebApiFactory.CreateWebApi<QCraftWebApiRegisterUserAccount>(), (QCraftWebApiRegisterUserAccountResponse r) =>
			{
				QCraftWebApiPreference.UserIdAsInteger = r.UserId;
				QCraftWebApiPreference.UUID = r.UUID;
			});
			Call(WebApiFactory.CreateWebApi<QCraftWebApiGetCategoryTagList>(), (QCraftWebApiGetCategoryTagListResponse r) => CategoryTagManager.SetTagList(r.TagDataList));
			Account account = server.State.Accounts.Find(a => a.Uuid == QCraftWebApiPreference.UUID);
			SceneStraideData.UserName = account.Name = name;
			UnityEngine.SceneManagement.SceneManager.LoadScene("01_MainMenu");
			EngineHost.RunFrame();
			return account;
		}

		/// <summary>Runs one of the game's API calls through WebApiCallManager and waits for its reply.</summary>
		static void Call<Q, R>(WebApi<Q, R> api, Action<R> done) where Q : WebApiRequest, new() where R : WebApiResponse, new()
		{
			bool called = false;
			WebApiCallManager.Instance.StartCoroutine(WebApiCallManager.Instance.ExecWebApi(api, false, r => { done(r); called = true; }, false));
			EngineHost.RunUntil(() => called);
			UnityEngine.Object.Destroy(api.gameObject);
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

		/// <summary>Builds the menu roots as the title leaves it (slot, page, mode) and runs until the craft list and its thumbnails are shown.</summary>
		public static MainMenuManager Build(int selectedSlot = 0)
		{
			SceneStraideData.SelectSaveSlotID = selectedSlot;
			SceneStraideData.NextMenuPage = jp.co.lanvivia.physics.craft.define.MENU_PAGE.CRAFT;
			CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.MENU;
			MainMenuManager manager = Roots();
			EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<SaveSlotCheck>() != null);
			EngineHost.RunFrames(2);
			Settle();
			return manager;
		}

		/// <summary>The roots of 01_MainMenu, as its scene file holds them.</summary>
		public static MainMenuManager Roots()
		{
			Scene.Object("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			GameObject canvasObject = Scene.Object("Canvas");
			canvasObject.AddComponent<Canvas>();
			Transform canvas = canvasObject.transform;

			GameObject header = Scene.Object("MainMenuHeader", canvas);
			header.AddComponent<Animator>().entries.Add(Entry("Close", "Base Layer.Close"));
			List<Button> buttons = new List<Button>();
			foreach (string page in new[] { "Craft", "Ranking", "Help", "Option", "Info" })
			{
				GameObject b = Scene.Object("Button" + page, header.transform);
				buttons.Add(b.AddComponent<Button>());
				buttons[buttons.Count - 1].targetGraphic = b.AddComponent<Image>();
			}
			Scene.Set(header.AddComponent<MainMenuHeader>(), "m_ButtonList", buttons.ToArray());

			GameObject pageCraft = Scene.Object("PageCraft", canvas);
			GameObject content = Scene.Object("Content", Scene.Object("ScrollView", Scene.Object("SelectPage", pageCraft.transform).transform).transform);
			content.AddComponent<VerticalLayoutGroup>();
			ScrollRect scroll = content.transform.parent.gameObject.AddComponent<ScrollRect>();
			scroll.content = (RectTransform)content.transform;
			MenuPageCraft craft = Scene.Set(pageCraft.AddComponent<MenuPageCraft>(), "m_ScrollView", scroll);
			Scene.Object("PageIndexMarker", canvas).AddComponent<PageIndexMarker>();

			GameObject menu = Scene.Object("MainMenuManager", canvas);
			Animator animator = menu.AddComponent<Animator>();
			foreach (string page in new[] { "Craft:CraftList", "Ranking:Ranking", "Help:Help", "Option:Option", "Info:Info" })
			{
				string[] p = page.Split(':');
				animator.entries.Add(Entry(p[0], "Base Layer." + p[1], p[0] + "AnimaEnd"));
			}
			animator.entries.Add(Entry("Close", "Base Layer.Close"));
			// The menu's opening animation starts the first page.
			animator.entries.Add(Entry("", "Base Layer.Open", "Init"));
			MainMenuManager manager = menu.AddComponent<MainMenuManager>();
			Scene.Set(manager, "m_Canvase", canvas.GetComponent<Canvas>());
			Scene.Set(manager, "m_PageCraft", craft);
			Scene.Set(manager, "m_PageRanking", Scene.Object("PageRanking", canvas).AddComponent<MenuPageRanking>());
			Scene.Set(manager, "m_PageShop", Scene.Object("PageShop", canvas).AddComponent<MenuPageShop>());
			Scene.Set(manager, "m_PageHelp", Scene.Object("PageHelp", canvas).AddComponent<MenuPageHelp>());
			Scene.Set(manager, "m_PageOption", Scene.Object("PageOption", canvas).AddComponent<MenuPageOption>());
			Scene.Set(manager, "m_PageInfo", Scene.Object("PageInfo", canvas).AddComponent<MenuPageInfo>());
			UnityEngine.Events.UnityAction[] pushes = { manager.PushCraft, manager.PushRanking, manager.PushHelp, manager.PushOption, manager.PushInfo };
			for (int i = 0; i < pushes.Length; i++)
			{
				buttons[i].onClick.AddListener(pushes[i]);
			}

			Scene.DialogManager(canvas);
			return manager;
		}

		/// <summary>Runs until no call, thumbnail load or dialog is under way; no script may have thrown.</summary>
		public static void Settle()
		{
			EngineHost.RunUntil(() => GameObject.Find("SlotThumbnailLoader") == null && DialogManager.IsClose());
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

		static AnimatorEntry Entry(string trigger, string state, params string[] events)
		{
			return new AnimatorEntry { trigger = trigger, state = state, events = new List<string>(events) };
		}
	}
}
