/*
 * Keeps a single guide frame, created from a Resources prefab on first activation and parented to
 * the main camera, and rescales it and its two lines to the zoom level. Before that instance
 * exists, SetScale and deactivation do nothing.
 */
using UnityEngine;
using jp.co.lanvivia.physics.craft.define;

/// <summary>
/// ズーム時に表示されるガイドラインの枠.
/// </summary>
public class ZoomGuideFrame : MonoBehaviour {

	private static ZoomGuideFrame m_Instance;
	
	[SerializeField] private LineRenderer[] m_LineList;
	private float m_FrameHeight = 10;

	public static void SetScale(float _scale) {
		
		if(m_Instance == null)
			return;

		m_Instance.transform.localScale = new Vector3(_scale , _scale , 1.0f);

		// The lines grow by 0.05 plus 0.05 divided by the scale; e.g. at scale 0.2, adjust = 0.05
		// + 0.25 = 0.3, so each line runs from 0.3 to -(10 + 0.3).
		float adjust = 0.05f + 0.05f / _scale;

		m_Instance.m_LineList[0].SetPosition(0 , new Vector3(0 , adjust , 0));
		m_Instance.m_LineList[0].SetPosition(1 , new Vector3(0 , -m_Instance.m_FrameHeight - adjust , 0));

		m_Instance.m_LineList[1].SetPosition(0 , new Vector3(0 , adjust , 0));
		m_Instance.m_LineList[1].SetPosition(1 , new Vector3(0 , -m_Instance.m_FrameHeight - adjust , 0));
	}

	
	public static void SetActive(bool _flag) {

		if(m_Instance == null) {
			if(_flag == false)
				return;

			// The frame sits one unit in front of the camera at its centre, so it moves with the
			// view.
			GameObject frameObject = Instantiate(Resources.Load(CraftPrefabPath.ZOOM_FRAME)) as GameObject;
			
			m_Instance = frameObject.GetComponent<ZoomGuideFrame>();
			m_Instance.transform.SetParent(Camera.main.transform);
			m_Instance.transform.localPosition = new Vector3(0.0f , 0.0f, 1.0f);
		}
		
		m_Instance.gameObject.SetActive(_flag);
	}
	
}
