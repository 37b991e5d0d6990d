/*
 * Settings for one craft part: an id, a name, thumbnail and parts asset references, and physics
 * values. These default to unit scale, mass 1 and gravity scale 1. The part also holds a child
 * list hidden from the Inspector, and CraftPartsMaster groups the categories of parts.
 */
using UnityEngine;
using System.Collections.Generic;
using jp.co.zenvelia.resman.res;

namespace jp.co.lanvivia.qcraft {
	public class CraftPartsInformation : ScriptableObject {

		public string uuid;
		public string partsName;
		public AssetInformation thumbnail;
		public AssetInformation parts;
		public bool isKinematic;
		public Vector3 centerPoint = Vector3.zero;
		public Vector3 scale = new Vector3(1f, 1f, 1f);
		public float mass = 1f;
		public float gravityScale = 1f;
		[HideInInspector]
		public List<CraftPartsInformation> children = new List<CraftPartsInformation>();
	}

	public class CraftPartsMaster : ScriptableObject {
		public List<CraftPartsCategory> categories = new List<CraftPartsCategory>();
	}
}
