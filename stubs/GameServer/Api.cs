// Stand-in for the game server's web API: every endpoint the client's QCraftWebApi* classes call, answered from State.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class Api
	{
		sealed class Refused : Exception
		{
			public readonly int Code;
			public Refused(int code) { Code = code; }
		}

		sealed class Context
		{
			public State S;
			public JsonObject Header;
			public JsonObject Request;
			public Account User;
			public string Session;
			public JsonObject Reply = new JsonObject { ["status_code"] = ErrorCode.OK, ["session_id"] = null };
		}

		static readonly Dictionary<string, Action<Context>> Handlers = new Dictionary<string, Action<Context>>
		{
			["/user/create"] = Create,
			["/user/auth"] = Auth,
			["/user/update"] = UpdateUser,
			["/user/craftdata"] = UserData,
			["/user/createhandoff"] = CreateHandoff,
			["/user/executehandoff"] = ExecuteHandoff,
			["/user/finishhandoff"] = c => Spend(c.S, c.User.UserId),
			["/tag/list"] = TagList,
			["/craft/craftlist"] = CraftList,
			["/craft/detail"] = Detail,
			["/craft/upload"] = Upload,
			["/craft/update"] = UpdateCraft,
			["/craft/release"] = Release,
			["/craft/thumbnail"] = c => c.Reply["thumbnail"] = AnyCraft(c).Thumbnail?.DeepClone() ?? new JsonObject(),
			["/craft/thumbnaillarge"] = c => c.Reply["thumbnail"] = AnyCraft(c).ThumbnailLarge?.DeepClone() ?? new JsonObject(),
			["/craft/checkngword"] = c => Check(c.S, (string)c.Request["check_text"]),
			["/craft/downloadslot"] = c => c.Reply["craft_data"] = (OwnSlot(c, (int)c.Request["slot_no"]) ?? throw new Refused(ErrorCode.ERROR_BAD_REQUEST)).CraftData.DeepClone(),
			["/debug/download"] = c => c.Reply["craft_data"] = AnyCraft(c).CraftData.DeepClone(),
		};

		/// <summary>The calls that need no session: they hand one out.</summary>
		static readonly string[] Open = { "/user/create", "/user/auth", "/user/executehandoff" };

		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static bool Handles(string path)
		{
			return Handlers.ContainsKey(path);
		}

		/// <summary>Answers one call: {"header": {...}, "request": {...}} in, {"status_code", "session_id" (when OK), ...} out.</summary>
		public static string Answer(State s, string path, string text)
		{
			lock (s)
			{
				Call call = new Call { Path = path };
				Context c = new Context { S = s };
				try
				{
					JsonObject body = JsonNode.Parse(text).AsObject();
					call.Header = c.Header = body["header"].AsObject();
					call.Request = c.Request = body["request"].AsObject();
					if (!Open.Contains(path))
					{
						// A lost session (unknown, or not this user's) is a bad request.
						string session = (string)c.Header["session_id"];
						long owner;
						if (session == null || !s.Sessions.TryGetValue(session, out owner) || owner != (long?)c.Header["user_id"])
						{
							throw new Refused(ErrorCode.ERROR_BAD_REQUEST);
						}
						c.Session = session;
						c.User = s.Accounts.Find(a => a.UserId == owner);
					}
					Handlers[path](c);
					c.Reply["session_id"] = c.Session;
				}
				catch (Exception e)
				{
					// A body that is not the call's JSON shape is a bad request too.
					c.Reply = new JsonObject { ["status_code"] = e is Refused ? ((Refused)e).Code : ErrorCode.ERROR_BAD_REQUEST };
				}
				call.StatusCode = (int)c.Reply["status_code"];
				s.Calls = s.Calls.Add(call);
				return c.Reply.ToJsonString(Options);
			}
		}

		static void Create(Context c)
		{
			Account a = new Account { Uuid = Guid.NewGuid().ToString(), UserId = c.S.NextUserId++ };
			a.DisplayId = a.UserId.ToString("D9");
			c.S.Accounts.Add(a);
			SignIn(c, a);
		}

		static void Auth(Context c)
		{
			string uuid = (string)c.Request["uu_id"];
			SignIn(c, c.S.Accounts.Find(a => a.Uuid == uuid) ?? throw new Refused(ErrorCode.ERROR_BAD_REQUEST));
		}

		/// <summary>A new session for the account, and its ids in the reply.</summary>
		static void SignIn(Context c, Account a)
		{
			c.Session = Guid.NewGuid().ToString("N");
			c.S.Sessions[c.Session] = a.UserId;
			c.Reply["uu_id"] = a.Uuid;
			c.Reply["user_id"] = a.UserId;
			c.Reply["display_id"] = a.DisplayId;
		}

		static void UpdateUser(Context c)
		{
			string name = (string)c.Request["name"];
			Check(c.S, name);
			c.User.Name = name ?? string.Empty;
		}

		/// <summary>
		/// The statistics of target_user_id. No call reports plays, clears by others, likes, favourites,
		/// mylists or reports, so those counts are 0 here and in the craft details.
		/// </summary>
		static void UserData(Context c)
		{
			long id = (long)c.Request["target_user_id"];
			Account a = c.S.Accounts.Find(x => x.UserId == id) ?? throw new Refused(ErrorCode.ERROR_BAD_REQUEST);
			c.Reply["user_data"] = new JsonObject
			{
				["user_id"] = a.UserId,
				["name"] = a.Name,
				["played_count"] = 0,
				["cleared_count"] = 0,
				["favorite_count"] = 0,
				["thumbsup_count"] = 0,
				["upload_count"] = a.UploadCount,
				["release_count"] = c.S.Crafts.Count(k => k.UserId == a.UserId && k.PublicFlag),
				["mylist_count"] = 0,
				["report_count"] = 0,
			};
		}

		/// <summary>A new code replaces the user's pending one.</summary>
		static void CreateHandoff(Context c)
		{
			Spend(c.S, c.User.UserId);
			string code;
			do
			{
				code = new string(Random.Shared.GetItems("ABCDEFGHJKLMNPQRSTUVWXYZ23456789".ToCharArray(), 10));
			} while (c.S.HandoffCodes.ContainsKey(code));
			c.S.HandoffCodes[code] = c.User.UserId;
			c.Reply["handoff_code"] = code;
		}

		/// <summary>Signs in as the code's account; the code stays pending until /user/finishhandoff.</summary>
		static void ExecuteHandoff(Context c)
		{
			long owner;
			if (!c.S.HandoffCodes.TryGetValue((string)c.Request["handoff_code"] ?? string.Empty, out owner))
			{
				throw new Refused(ErrorCode.ERROR_BAD_REQUEST);
			}
			SignIn(c, c.S.Accounts.Find(a => a.UserId == owner));
		}

		static void Spend(State s, long userId)
		{
			foreach (string code in s.HandoffCodes.Where(kv => kv.Value == userId).Select(kv => kv.Key).ToList())
			{
				s.HandoffCodes.Remove(code);
			}
		}

		static void TagList(Context c)
		{
			JsonArray list = new JsonArray();
			foreach (Tag t in c.S.Tags)
			{
				list.Add(new JsonObject { ["tag_id"] = t.TagId, ["tag_name"] = t.TagName, ["usable_for_create"] = t.UsableForCreate });
			}
			c.Reply["tag_data_list_count"] = list.Count;
			c.Reply["tag_data_list"] = list;
		}

		/// <summary>The request has no fields: the list is the session user's own slots, by slot number.</summary>
		static void CraftList(Context c)
		{
			JsonArray list = new JsonArray(c.S.Crafts.Where(k => k.UserId == c.User.UserId).OrderBy(k => k.SlotNo).Select(SlotData).ToArray());
			c.Reply["craft_page_count"] = c.S.CraftPageCount;
			c.Reply["craft_slot_data_list_count"] = list.Count;
			c.Reply["craft_slot_data_list"] = list;
		}

		/// <summary>The details of the listed crafts that exist, in the order asked.</summary>
		static void Detail(Context c)
		{
			JsonArray list = new JsonArray();
			foreach (JsonNode id in c.Request["craft_id_list"].AsArray())
			{
				Craft k = c.S.Crafts.Find(x => x.CraftId == (long)id);
				if (k == null)
				{
					continue;
				}
				JsonArray stars = new JsonArray();
				for (int star = 1; star <= 5; star++)
				{
					stars.Add(new JsonObject { ["star_num"] = star, ["count"] = 0 });
				}
				list.Add(new JsonObject
				{
					["craft_id"] = k.CraftId,
					["title"] = k.Title,
					["craft_user_id"] = k.UserId,
					["craft_user_name"] = c.S.Accounts.Find(a => a.UserId == k.UserId).Name,
					["category_tag_id"] = k.CategoryTagId,
					["description"] = k.Description,
					["created_at"] = k.CreatedAt,
					["app_version"] = k.AppVersion,
					["release_state"] = k.ReleaseState,
					// Written with a decimal point: the client reads it as a double.
					["star_aggregated"] = JsonNode.Parse("0.0"),
					["star_count_list"] = stars,
					["played_count"] = 0,
					["cleared_count"] = 0,
					["thumbsup_count"] = 0,
					["mylist_count"] = 0,
				});
			}
			c.Reply["craft_detail_data_list"] = list;
		}

		/// <summary>Stores the craft in the user's slot (the slot keeps its craft id); title, tag, description, cleared flag and thumbnails come from the craft data.</summary>
		static void Upload(Context c)
		{
			int slot = (int)c.Request["slot_no"];
			JsonObject data = c.Request["craft_data"].AsObject();
			bool publicFlag = (bool)c.Request["public_flag"];
			if ((int?)data["parts_num"] > c.S.MaxParts)
			{
				throw new Refused(ErrorCode.ERROR_QUESTION_DATA_SIZE);
			}
			Check(c.S, (string)data["title"], (string)data["description"]);
			Craft k = OwnSlot(c, slot);
			if (k == null)
			{
				k = new Craft { CraftId = c.S.NextCraftId++, UserId = c.User.UserId, SlotNo = slot };
				c.S.Crafts.Add(k);
			}
			k.CraftData = data.DeepClone().AsObject();
			k.Title = (string)data["title"] ?? string.Empty;
			k.CategoryTagId = (int?)data["category_tag_id"] ?? 0;
			k.Description = (string)data["description"] ?? string.Empty;
			k.ClearedFlag = (bool?)data["cleared_flag"] ?? false;
			k.Thumbnail = data["thumbnail"]?.DeepClone().AsObject();
			k.ThumbnailLarge = data["thumbnail_large"]?.DeepClone().AsObject();
			// Milliseconds, so a re-upload always changes it: the client's thumbnail cache compares it.
			k.CreatedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
			k.AppVersion = (string)c.Header["app_version"];
			Publish(k, publicFlag);
			c.User.UploadCount++;
			c.Reply["craft_id"] = k.CraftId;
		}

		/// <summary>Sets title, tag and description, in the stored craft data too (a download gives what the list shows).</summary>
		static void UpdateCraft(Context c)
		{
			Craft k = OwnCraft(c);
			JsonObject d = c.Request["craft_update_data"].AsObject();
			Check(c.S, (string)d["title"], (string)d["description"]);
			k.CraftData["title"] = k.Title = (string)d["title"] ?? string.Empty;
			k.CraftData["category_tag_id"] = k.CategoryTagId = (int?)d["category_tag_id"] ?? 0;
			k.CraftData["description"] = k.Description = (string)d["description"] ?? string.Empty;
			c.Reply["craft_slot_data"] = SlotData(k);
		}

		/// <summary>The request holds only craft_id: a private craft is made public, a public one private.</summary>
		static void Release(Context c)
		{
			Craft k = OwnCraft(c);
			Publish(k, !k.PublicFlag);
			c.Reply["craft_slot_data"] = SlotData(k);
		}

		static void Publish(Craft k, bool publicFlag)
		{
			k.PublicFlag = publicFlag;
			k.ReleaseState = publicFlag ? 10000000 : 0;
		}

		static JsonNode SlotData(Craft k)
		{
			return new JsonObject
			{
				["craft_id"] = k.CraftId,
				["slot_no"] = k.SlotNo,
				["category_tag_id"] = k.CategoryTagId,
				["release_state"] = k.ReleaseState,
				["app_version"] = k.AppVersion,
				["created_at"] = k.CreatedAt,
				["title"] = k.Title,
				["description"] = k.Description,
				["clear_flag"] = k.ClearedFlag,
				["public_flag"] = k.PublicFlag,
			};
		}

		static Craft OwnSlot(Context c, int slot)
		{
			return c.S.Crafts.Find(k => k.UserId == c.User.UserId && k.SlotNo == slot);
		}

		static Craft OwnCraft(Context c)
		{
			Craft k = AnyCraft(c);
			return k.UserId == c.User.UserId ? k : throw new Refused(ErrorCode.ERROR_BAD_REQUEST);
		}

		static Craft AnyCraft(Context c)
		{
			long id = (long)c.Request["craft_id"];
			return c.S.Crafts.Find(k => k.CraftId == id) ?? throw new Refused(ErrorCode.ERROR_BAD_REQUEST);
		}

		/// <summary>ERROR_NG_WORD when a text holds a refused word.</summary>
		static void Check(State s, params string[] texts)
		{
			if (texts.Any(t => t != null && s.NgWords.Any(w => t.Contains(w, StringComparison.OrdinalIgnoreCase))))
			{
				throw new Refused(ErrorCode.ERROR_NG_WORD);
			}
		}
	}
}
