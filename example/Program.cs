using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The start: does Unity's part for each scene the game loads, from 00_Title on, against the game server stand-in,
	/// and prints what the game does. Standard input is the touch screen, a line each: `tap PATH`, `type PATH TEXT`,
	/// `toggle PATH`, `touch PATH [X Y]`, `drag PATH X1 Y1 X2 Y2`, `show PATH` (see Touches).
	/// </summary>
	public static class Program
	{
		const int FRAME_LIMIT = 20000;
		const int QUIET_FRAMES = 600;
		const int SETTLE_FRAMES = 30;
		const int FRAME_MILLISECONDS = 16;

		public static int Main(string[] args)
		{
			if (args.Length > 0)
			{
				Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.GetFullPath(args[0]));
			}
			string data = Application.persistentDataPath;
			using (GameServer.Server server = GameServer.Server.Start(GameServer.Server.FreePort()))
			{
				Environment.SetEnvironmentVariable("GAME_WEBAPI_URL", server.BaseUrl);
				Environment.SetEnvironmentVariable("GAME_CONTENT_URL", server.BaseUrl.TrimEnd('/'));
				Console.WriteLine("data folder: " + data);
				Console.WriteLine("game server stand-in: " + server.BaseUrl);
				string stateFile = System.IO.Path.Combine(data, "server-state.json");
				ServerState.Load(server.State, stateFile);

				Watch watch = new Watch(data);
				SceneManager.sceneLoaded += (scene, mode) =>
				{
					Console.WriteLine("scene loaded: " + scene.name);
					Scene.Build(scene.name);
				};
				Scene.Build("00_Title");

				// The game runs on, a frame at a time, while the player is yet to touch.
				BlockingCollection<string> lines = new BlockingCollection<string>();
				// ReadLine blocks, so input is read on a thread of its own. As a background thread
				// it does not hold the process open at exit.
				new Thread(() =>
				{
					for (string read; (read = Console.In.ReadLine()) != null; )
					{
						lines.Add(read);
					}
					// After CompleteAdding, IsCompleted turns true once every line already read
					// has been taken.
					lines.CompleteAdding();
				}) { IsBackground = true }.Start();
				string line;
				while (!lines.IsCompleted && !EngineHost.QuitRequested && EngineHost.Exceptions == 0)
				{
					// When no line comes within 16 ms, one frame runs.
					if (!lines.TryTake(out line, FRAME_MILLISECONDS))
					{
						EngineHost.RunFrame();
						watch.Check();
						continue;
					}
					line = line.Trim();
					if (line.Length == 0 || line.StartsWith("#"))
					{
						continue;
					}
					// The path runs to the end of the line where nothing follows it.
					string verb = line.Split(' ')[0];
					// tap, toggle and show split into two parts, so their path may hold spaces.
					// The other verbs split into three: "drag A/B 1 2 3 4" gives drag, A/B and "1
					// 2 3 4".
					string[] words = line.Split(new[] { ' ' }, verb == "tap" || verb == "toggle" || verb == "show" ? 2 : 3);
					string path = words.Length > 1 ? words[1] : string.Empty;
					GameObject target = null;
					int settled = 0;
					bool found = EngineHost.RunUntil(() =>
					{
						// Any printed change starts the count of settled frames again from zero.
						settled = watch.Check() ? 0 : settled + 1;
						target = Touches.Find(path);
						// A finger waits for the game to settle, as a player does: no scene fade covering the screen and
						// nothing new for a moment.
						return target != null && target.activeInHierarchy && FadeManager.Instance == null && settled >= SETTLE_FRAMES || EngineHost.QuitRequested || EngineHost.Exceptions > 0;
					}, FRAME_LIMIT);
					// This breaks out rather than returning, so the final wait and the state save
					// still run.
					if (EngineHost.Exceptions > 0 || EngineHost.QuitRequested)
					{
						break;
					}
					if (!found)
					{
						Console.WriteLine("never appeared: " + path);
						// Exit code 2 returns at once and skips the final wait and the state save.
						return 2;
					}
					Console.WriteLine("> " + line);
					switch (words[0])
					{
						case "tap":
							// onClick is invoked directly, without going through the EventSystem
							// or the button's interactable state.
							target.GetComponent<Button>().onClick.Invoke();
							break;
						case "type":
							// Into an InputField, ending the edit; a Slider is set to the number, a Dropdown to the option.
							string text = words.Length > 2 ? words[2] : string.Empty;
							InputField input = target.GetComponent<InputField>();
							Dropdown dropdown = target.GetComponent<Dropdown>();
							// The option is -1 when there is no Dropdown or no option has that
							// text.
							int option = dropdown == null ? -1 : dropdown.options.FindIndex(o => o.text == text);
							if (input != null)
							{
								input.text = text;
								// Setting text raises only onValueChanged, so the end of the edit
								// is raised here.
								input.onEndEdit.Invoke(input.text);
							}
							else if (dropdown != null && option < 0)
							{
								Console.WriteLine("no such option: " + line);
								return 2;
							}
							else if (dropdown != null)
							{
								dropdown.value = option;
							}
							else
							{
								// The number is parsed with the invariant culture, so "0.5" reads
								// the same in any locale.
								target.GetComponent<Slider>().value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
							}
							break;
						case "toggle":
							Toggle toggle = target.GetComponent<Toggle>();
							// Setting isOn raises the toggle's onValueChanged.
							toggle.isOn = !toggle.isOn;
							break;
						case "touch":
						case "drag":
						case "show":
							if (!Touches.Run(words[0], target, words.Length > 2 ? words[2] : string.Empty))
							{
								Console.WriteLine("bad points: " + line);
								return 2;
							}
							break;
						default:
							Console.WriteLine("unknown action: " + words[0]);
							return 2;
					}
				}

				// Then until nothing more happens.
				int quiet = 0;
				// The run ends once nothing has changed for 600 frames in a row, or after
				// FRAME_LIMIT frames.
				EngineHost.RunUntil(() =>
				{
					quiet = watch.Check() ? 0 : quiet + 1;
					return quiet >= QUIET_FRAMES || EngineHost.QuitRequested || EngineHost.Exceptions > 0;
				}, FRAME_LIMIT);
				if (EngineHost.QuitRequested)
				{
					Console.WriteLine("the game quit");
				}
				// State is saved after an exception too.
				ServerState.Save(server.State, stateFile);
				// Exit codes: 0 for a clean run, 1 when an exception was raised; input errors
				// return 2 above.
				return EngineHost.Exceptions > 0 ? 1 : 0;
			}
		}

		/// <summary>The server stand-in keeps its state in memory: the example keeps it in the data folder between runs.</summary>
		class ServerState
		{
			/// <summary>
			/// The fields are public fields, not properties, so they are only written and read with
			/// IncludeFields.
			/// </summary>
			static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
			public List<GameServer.Account> Accounts;
			public List<GameServer.Craft> Crafts;
			public Dictionary<string, long> HandoffCodes;
			public long NextUserId;
			public long NextCraftId;

			public static void Load(GameServer.State state, string file)
			{
				// With no file, the server starts empty.
				if (!File.Exists(file))
				{
					return;
				}
				ServerState saved = JsonSerializer.Deserialize<ServerState>(File.ReadAllText(file), Options);
				state.Accounts.AddRange(saved.Accounts);
				state.Crafts.AddRange(saved.Crafts);
				foreach (KeyValuePair<string, long> code in saved.HandoffCodes)
				{
					// Add throws on a key that is already present.
					state.HandoffCodes.Add(code.Key, code.Value);
				}
				state.NextUserId = saved.NextUserId;
				state.NextCraftId = saved.NextCraftId;
			}

			public static void Save(GameServer.State state, string file)
			{
				lock (state)
				{
					ServerState saved = new ServerState { Accounts = state.Accounts, Crafts = state.Crafts, HandoffCodes = state.HandoffCodes, NextUserId = state.NextUserId, NextCraftId = state.NextCraftId };
					File.WriteAllText(file, JsonSerializer.Serialize(saved, Options));
				}
			}
		}

		/// <summary>Prints what the game has done since the last look.</summary>
		class Watch
		{
			readonly string data;
			readonly Dictionary<string, string> seen = new Dictionary<string, string>();
			readonly HashSet<string> files = new HashSet<string>();
			readonly Dictionary<string, int> counts = new Dictionary<string, int>();

			public Watch(string data)
			{
				this.data = data;
				Directory.CreateDirectory(data);
				// Files already present at the start are never reported as downloads.
				files.UnionWith(Directory.GetFiles(data, "*", SearchOption.AllDirectories));
			}

			public bool Check()
			{
				bool changed = false;
				DialogManager manager = UnityEngine.Object.FindObjectOfType<DialogManager>();
				DialogBase dialog = manager == null ? null : manager.m_Dialog;
				changed |= Show("dialog", dialog == null ? null : Path(dialog.transform) + Texts(dialog.transform));
				changed |= Show("user id", QCraftWebApiPreference.UserId);
				changed |= Show("uuid", QCraftWebApiPreference.UUID);
				changed |= Show("display id", QCraftWebApiPreference.DisplayId);
				List<string> tags = CategoryTagManager.GetTagListToUsable();
				changed |= Show("craft tags", tags == null ? null : string.Join(", ", tags));
				changed |= Show("user name", SceneStraideData.UserName);
				GameObject tapToStart = GameObject.Find("Canvas/TitleManager/TapToStart");
				changed |= Show("title", tapToStart != null && tapToStart.activeInHierarchy ? "ready: tap Canvas/TitleManager/TapToStart" : null);
				changed |= Show("play mode", CraftStateManager.PlayMode.ToString());
				CraftParts part = SelectCursor.GetSelectParts();
				// "none" prints only after some part was selected before; until then nothing
				// prints.
				changed |= Show("part selected", part != null ? Touches.PathOf(part.transform) : seen.ContainsKey("part selected") ? "none" : null);
				changed |= Show("history length", HistoryManager.HistorySize > 0 ? HistoryManager.HistorySize.ToString() : null);
				changed |= Show("clear", GoalManager.State == GoalManager.GOAL_STATE.CLEAR ? "cleared" : null);
				WebViewObject view = UnityEngine.Object.FindObjectOfType<WebViewObject>();
				changed |= Show("web page", view != null && view.GetVisibility() ? view.Url : null);
				changed |= Each("post", SNSManager.Posts, p => p.Service + (p.Image != null ? " with a picture: " : ": ") + p.Message.Replace("\n", " "));
				changed |= Each("mail", SNSManager.Mails, m => m[0] + " to " + m[1]);
				changed |= Each("alert", SNSManager.Alerts, a => a[0] + ": " + a[1]);
				changed |= Show("clipboard", UtilityPlugin.ClipBoard);
				// The data folder is scanned every 30th frame.
				if (EngineHost.FrameCount % 30 == 0)
				{
					// files.Add is true only for a path not seen before, so each new file is
					// printed once, in sorted order.
					foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories).Where(f => files.Add(f)).OrderBy(f => f))
					{
						Console.WriteLine("downloaded: " + System.IO.Path.GetRelativePath(data, file));
						changed = true;
					}
				}
				return changed;
			}

			/// <summary>Prints the items a list has gained since the last look.</summary>
			bool Each<T>(string what, List<T> list, Func<T, string> describe)
			{
				int before;
				// A list not seen before starts from a count of 0.
				counts.TryGetValue(what, out before);
				counts[what] = list.Count;
				// Only items past the last count are printed. A list that shrinks prints nothing,
				// and its count drops to the new size.
				foreach (T item in list.Skip(before))
				{
					Console.WriteLine(what + ": " + describe(item));
				}
				return list.Count > before;
			}

			bool Show(string what, string value)
			{
				string before;
				seen.TryGetValue(what, out before);
				// A value that stays null prints nothing. A change to null or an empty string
				// still counts as a change but prints nothing.
				if (before == value)
				{
					return false;
				}
				seen[what] = value;
				if (!string.IsNullOrEmpty(value))
				{
					Console.WriteLine(what + ": " + value);
				}
				return true;
			}

			static string Path(Transform t)
			{
				return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
			}

			static string Texts(Transform t)
			{
				string texts = string.Join(" | ", t.GetComponentsInChildren<Text>().Select(x => x.text.Replace("\n", " ")).Where(x => x.Length > 0));
				string buttons = string.Join(", ", t.GetComponentsInChildren<Button>().Select(b => b.name));
				return (texts.Length > 0 ? " [" + texts + "]" : string.Empty) + (buttons.Length > 0 ? " buttons: " + buttons : string.Empty);
			}
		}
	}
}
