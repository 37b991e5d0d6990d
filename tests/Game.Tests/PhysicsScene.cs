using System.Collections.Generic;
using System.Text.Json.Nodes;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Craft data for the physics jobs, as the game saves it.
	/// </summary>
	public static class PhysicsScene
	{
		/// <summary>A part as the craft saves it: a clear range (239) is 2 x 2 and fixed.</summary>
		public static DeployParts Part(string uuid, string tag, float x, float y)
		{
			bool range = uuid == SpecalPartsUUID.PARTS_CLEAR_RANGE;
			return new DeployParts { ObjectName = tag + x, Uuid = uuid, PartsTag = tag, Position = new Vector3(x, y, 2f), Scale = range ? new Vector3(2f, 2f, 1f) : Vector3.one, IsKinematic = range };
		}

		/// <summary>Craft data as the game uploads it: the parts and the goal settings now.</summary>
		public static JsonObject Data(params DeployParts[] parts)
		{
			Dictionary<string, object> json = new Dictionary<string, object>();
			PartsStorageManager.CreateData(parts.Length, new List<DeployParts>(parts), GoalManager.ToJSON(), null, false, null, null, "ゴール", 1, "").ToJSON(json);
			return JsonNode.Parse(MiniJSON.Json.Serialize(json)).AsObject();
		}
	}
}
