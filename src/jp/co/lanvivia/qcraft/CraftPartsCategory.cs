/*
 * Names a group of craft parts and holds its parts list, which starts empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace jp.co.lanvivia.qcraft {
	public class CraftPartsCategory : ScriptableObject {
		public string displayName;
		public List<CraftPartsInformation> partsInformations = new List<CraftPartsInformation>();
	}
}
