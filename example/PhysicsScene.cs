using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The root objects of the 03_Physics scene: the play field of 02_Craft with the play's retry and exit buttons.
	/// </summary>
	public static class PhysicsScene
	{
		public static void Build()
		{
			GameObject events;
			RectTransform canvas = CraftScene.Screen(out events);
			PhysicsPlayManager play = Scene.Object("PhysicsPlayManager", canvas).AddComponent<PhysicsPlayManager>();
			GameObject retry = Scene.Object("ButtonRetry", canvas), exit = Scene.Object("ButtonExit", canvas);
			retry.AddComponent<Button>().onClick.AddListener(play.PushRetry);
			exit.AddComponent<Button>().onClick.AddListener(play.PushExit);
			Scene.Set(Scene.Set(Scene.Set(play, "m_Canvas", canvas), "m_ButtomRetryRT", retry.transform), "m_ButtomExitRT", exit.transform);
			CraftScene.Field(canvas);
		}
	}
}
