using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The root objects of the 01_MainMenu scene; SoundManager and WebApiCallManager come over from the title.
	/// </summary>
	public static class MenuScene
	{
		public static void Build()
		{
			Scene.Object("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			GameObject canvasObject = Scene.Object("Canvas");
			canvasObject.AddComponent<Canvas>();
			Transform canvas = canvasObject.transform;

			GameObject header = Scene.Object("MainMenuHeader", canvas);
			header.AddComponent<Animator>().entries.Add(Scene.Entry("Close", "Base Layer.Close"));
			List<Button> buttons = new List<Button>();
			foreach (string page in new[] { "Craft", "Ranking", "Help", "Option", "Info" })
			{
				GameObject b = Scene.Object("Button" + page, header.transform);
				buttons.Add(b.AddComponent<Button>());
				// Each button's target graphic is its own Image.
				buttons[buttons.Count - 1].targetGraphic = b.AddComponent<Image>();
			}
			Scene.Set(header.AddComponent<MainMenuHeader>(), "m_ButtonList", buttons.ToArray());

			GameObject pageCraft = Scene.Object("PageCraft", canvas);
			Transform selectPage = Scene.Object("SelectPage", pageCraft.transform).transform;
			GameObject content = Scene.Object("Content", Scene.Object("ScrollView", selectPage).transform);
			content.AddComponent<VerticalLayoutGroup>();
			// The ScrollRect sits on ScrollView, the parent of Content, and scrolls Content.
			ScrollRect scroll = content.transform.parent.gameObject.AddComponent<ScrollRect>();
			scroll.content = (RectTransform)content.transform;
			MenuPageCraft craft = Scene.Set(pageCraft.AddComponent<MenuPageCraft>(), "m_ScrollView", scroll);
			Scene.Object("PageIndexMarker", selectPage).AddComponent<PageIndexMarker>();

			GameObject menu = Scene.Object("MainMenuManager", canvas);
			Animator animator = menu.AddComponent<Animator>();
			foreach (string page in new[] { "Craft:CraftList", "Ranking:Ranking", "Help:Help", "Option:Option", "Info:Info" })
			{
				// Each entry is "trigger:state". For example, "Craft:CraftList" gives trigger
				// Craft, state Base Layer.CraftList and event CraftAnimaEnd.
				string[] p = page.Split(':');
				animator.entries.Add(Scene.Entry(p[0], "Base Layer." + p[1], p[0] + "AnimaEnd"));
			}
			animator.entries.Add(Scene.Entry("Close", "Base Layer.Close"));
			// The menu's opening animation starts the first page.
			animator.entries.Add(Scene.Entry("", "Base Layer.Open", "Init"));
			MainMenuManager manager = menu.AddComponent<MainMenuManager>();
			Scene.Set(manager, "m_Canvase", canvas.GetComponent<Canvas>());
			Scene.Set(manager, "m_PageCraft", craft);
			Scene.Set(manager, "m_PageRanking", Scene.Object("PageRanking", canvas).AddComponent<MenuPageRanking>());
			// The shop page has no header button and no trigger of its own.
			Scene.Set(manager, "m_PageShop", Scene.Object("PageShop", canvas).AddComponent<MenuPageShop>());
			Scene.Set(manager, "m_PageHelp", Scene.Object("PageHelp", canvas).AddComponent<MenuPageHelp>());
			Scene.Set(manager, "m_PageOption", Scene.Object("PageOption", canvas).AddComponent<MenuPageOption>());
			Scene.Set(manager, "m_PageInfo", Scene.Object("PageInfo", canvas).AddComponent<MenuPageInfo>());
			// pushes[i] goes to buttons[i], so this order must match the button order at 195:
			// Craft, Ranking, Help, Option, Info.
			UnityEngine.Events.UnityAction[] pushes = { manager.PushCraft, manager.PushRanking, manager.PushHelp, manager.PushOption, manager.PushInfo };
			for (int i = 0; i < pushes.Length; i++)
			{
				buttons[i].onClick.AddListener(pushes[i]);
			}

			// The dialog manager comes last, so it is the last child of the canvas.
			Scene.DialogManager(canvas);
		}
	}
}
