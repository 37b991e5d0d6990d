using UnityEngine;

/// <summary>
/// MenuPageのベース
/// </summary>
public class MenuPageBase : MonoBehaviour {
	/// <summary>
	/// ページの親
	/// </summary>
	protected GameObject m_PageParant;

	/// <summary>
	/// 一度でもビューに表示されたか
	/// </summary>
	protected bool m_IsInitView;

	/// <summary>
	/// 生成されたときに呼び出される
	/// </summary>
	void Awake() {
		AwakeProcess();
	}

	/// <summary>
	/// 起動時に呼び出される
	/// </summary>
	protected virtual void AwakeProcess() {
	}

	/// <summary>
	/// このページを表示する
	/// </summary>
	/// <param name="_flag"></param>
	public virtual void SetViewPage(bool _flag) {
		if(m_PageParant) {
			// A page whose parent object is not set yet ignores the call.
			m_PageParant.SetActive(_flag);
		}
	}
}
