/*
 * Editor-serialized unlock condition for an extra item, holding names, the condition kind, top and
 * bottom description texts, a thumbnail asset reference and a frame color defaulting to opaque
 * black.
 */
using UnityEngine;
using jp.co.zenvelia.resman.res;

namespace jp.co.lanvivia.physics.data {
	public class ExtUnlockCondition : ScriptableObject {

		public string itemName;
		public string displayedItemName;
		public Condition condition;
		[Multiline]
		public string topDescription;
		[Multiline]
		public string bottomDescription;
		public AssetInformation thumbnail;
		public Color frameColor = new Color(0, 0, 0, 1);

		public enum Condition {
			SNS_5Posts = 0,
			
		}
	}
}
