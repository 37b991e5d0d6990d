using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The root objects of the 00_Title scene.
	/// </summary>
	public static class TitleScene
	{
		public static void Build()
		{
			Scene.Object("EventSystem").AddComponent<EventSystem>();

			// SoundManager and WebApiCallManager are built only in this scene; the later scenes
			// use these same objects.
			GameObject sound = Scene.Object("SoundManager");
			SoundManager soundManager = sound.AddComponent<SoundManager>();
			Scene.Set(soundManager, "m_BgmSource", Scene.Object("BGM", sound.transform).AddComponent<AudioSource>());
			Scene.Set(soundManager, "m_SeSource", Scene.Object("SE", sound.transform).AddComponent<AudioSource>());
			// Resources.Load gives null for a missing clip, and the null stays in the list at its
			// index.
			Scene.Set(soundManager, "m_BgmList", Clips("Sound/BGM_Menu", "Sound/BGM_Craft"));
			Scene.Set(soundManager, "m_SeList", Clips("Sound/SE_Button", "Sound/SE_Success"));

			Scene.Object("WebApiCallManager").AddComponent<WebApiCallManager>();

			GameObject canvas = Scene.Object("Canvas");
			canvas.AddComponent<Canvas>();
			Scene.DialogManager(canvas.transform);

			// The title's animation shows the tap-to-start screen once the title is ready.
			GameObject title = Scene.Object("TitleManager", canvas.transform);
			// Reaching the Title state raises OpenTitle and activates TapToStart.
			title.AddComponent<Animator>().entries.Add(new AnimatorEntry { trigger = "Start", state = "Base Layer.Title", events = { "OpenTitle" }, activate = { "TapToStart" } });
			TitleManager titleManager = title.AddComponent<TitleManager>();
			Scene.Set(titleManager, "m_AppVersionText", Scene.Object("AppVersion", title.transform).AddComponent<Text>());
			GameObject tapToStart = Scene.Object("TapToStart", title.transform);
			tapToStart.AddComponent<Image>();
			tapToStart.AddComponent<Button>().onClick.AddListener(titleManager.GotoMainMenu);
			// TapToStart stays hidden until the Start trigger's Title state activates it.
			tapToStart.SetActive(false);
		}

		static List<AudioClip> Clips(params string[] paths)
		{
			List<AudioClip> clips = new List<AudioClip>();
			foreach (string path in paths)
			{
				clips.Add(Resources.Load<AudioClip>(path));
			}
			return clips;
		}
	}
}
