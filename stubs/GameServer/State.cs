// Stand-in for the game server's storage: accounts, sessions, handoff codes, crafts, tags and refused words, in memory.
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>The status_code values of the client's QCraftWebApiErrorCode.</summary>
	public static class ErrorCode
	{
		public const int OK = 0;
		public const int ERROR_BAD_REQUEST = 400;
		public const int ERROR_NG_WORD = 1001;
		public const int ERROR_QUESTION_DATA_SIZE = 1002;
		public const int ERROR_SERVER_EXCEPTION = 500;
		public const int ERROR_SERVER_MAINTENANCE = 503;
	}

	public sealed class Account
	{
		public string Uuid;
		public long UserId;
		public string DisplayId;
		public string Name = string.Empty;
		public int UploadCount;
	}

	public sealed class Craft
	{
		public long CraftId;
		public long UserId;
		public int SlotNo;
		public string Title = string.Empty;
		public int CategoryTagId;
		public string Description = string.Empty;
		public bool PublicFlag;
		/// <summary>The client's packed form: the state (0 not public, 1 public) times 10000000.</summary>
		public int ReleaseState;
		public bool ClearedFlag;
		/// <summary>ThumbnailData JSON (capture_image, capture_width, capture_height), from the craft data; may be null.</summary>
		public JsonObject Thumbnail;
		public JsonObject ThumbnailLarge;
		/// <summary>PartsStorageManager JSON as uploaded.</summary>
		public JsonObject CraftData;
		public string CreatedAt;
		public string AppVersion;
	}

	public sealed class Tag
	{
		public int TagId;
		public string TagName;
		public bool UsableForCreate;
	}

	/// <summary>One API call as received, and the status_code it got.</summary>
	public sealed class Call
	{
		public string Path;
		public JsonObject Header;
		public JsonObject Request;
		public int StatusCode;
	}

	/// <summary>Everything the server knows. Calls run one at a time under a lock on this object.</summary>
	public sealed class State
	{
		public readonly List<Account> Accounts = new List<Account>();
		/// <summary>Live sessions: session id -> user id.</summary>
		public readonly Dictionary<string, long> Sessions = new Dictionary<string, long>();
		/// <summary>Pending handoff codes: code -> user id.</summary>
		public readonly Dictionary<string, long> HandoffCodes = new Dictionary<string, long>();
		public readonly List<Craft> Crafts = new List<Craft>();
		/// <summary>The usable tags' ids are their places in the client's tag dropdown (it sets value = tag id).</summary>
		public readonly List<Tag> Tags = new List<Tag>
		{
			new Tag { TagId = 0, TagName = "ころがし", UsableForCreate = true },
			new Tag { TagId = 1, TagName = "つみあげ", UsableForCreate = true },
			new Tag { TagId = 2, TagName = "はこび", UsableForCreate = true },
			new Tag { TagId = 3, TagName = "公式", UsableForCreate = false },
		};
		/// <summary>Text containing one of these (ignoring case) is refused with ERROR_NG_WORD.</summary>
		public readonly List<string> NgWords = new List<string> { "ばか", "NGWORD" };
		/// <summary>Every API call so far, in order.</summary>
		public ImmutableList<Call> Calls = ImmutableList<Call>.Empty;
		/// <summary>Every content file asked for so far (its path under the content folder), in order.</summary>
		public ImmutableList<string> Files = ImmutableList<string>.Empty;
		/// <summary>Pages of 20 save slots that the craft list offers.</summary>
		public int CraftPageCount = 5;
		/// <summary>An upload with more parts (parts_num) is refused with ERROR_QUESTION_DATA_SIZE.</summary>
		public int MaxParts = 200;
		public long NextUserId = 1;
		public long NextCraftId = 1;
	}
}
