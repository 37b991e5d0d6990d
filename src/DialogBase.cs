/*
 * Base component for dialogs and UI panels loaded from prefabs. The static StartDialog and StartUI
 * load a prefab from Resources, parent it under the given RectTransform, call
 * EventSystemMonitor.SetActive(false) and then call the subclass's Init. Instantiate runs Awake on
 * an active prefab, so AwakeProcess runs before Init. OpenAnimaEnd runs OpenedProcess and calls
 * SetActive(true). CloseDialog either fires the Animator's Close trigger or calls CloseAnimaEnd
 * directly. CloseAnimaEnd runs ClosedProcess, notifies DialogManager and destroys the object
 * unless IsClosedHold is set.
 */
using UnityEngine;

public abstract class DialogBase : MonoBehaviour
{
	private Animator	m_Animator;
	/// <summary>
	/// Set once the Close trigger has fired, so CloseDialog acts only once. ReInit clears it. It
	/// stays false when there is no Animator.
	/// </summary>
	private bool		m_IsClose;
	/// <summary>
	/// When true, CloseAnimaEnd still runs ClosedProcess and DialogManager.CloseDialog but keeps
	/// the GameObject, so the same instance can be reopened with ReInit.
	/// </summary>
	private bool		m_IsClosedHold;
	private bool		m_IsConnect;

	public bool IsClose
	{
		get { return m_IsClose; }
	}

	public bool IsClosedHold
	{
		get { return m_IsClosedHold; }
		set { m_IsClosedHold = value; }
	}

	public bool IsConnect
	{
		get { return m_IsConnect; }
		set { m_IsConnect = value; }
	}


	/**
		 * 生成時の初期化
	 */
	private void Awake ()
	{
		// May be null. In that case CloseDialog skips the animation and finishes closing at once.
		m_Animator				= this.GetComponent<Animator> ();

		AwakeProcess ();
	}


	/**
		 * 破棄
	 */
	private void OnDestroy ()
	{
		DestroyProcess();
	}


	/**
         * ダイアログを生成して開く
         * @param _parant
         * @param _path
         */
	public static DialogBase StartDialog ( RectTransform _parant, string _path )
	{
		// The as-cast yields null when the loaded asset is not a GameObject, and then null is
		// returned before anything is parented.
		GameObject dialog = Instantiate ( Resources.Load( _path ) ) as GameObject;
		if ( dialog == null )
		{
			return null;
		}

		// 親オブジェクトに登録
		RectTransform dialogTransform = dialog.GetComponent<RectTransform>();
		dialogTransform.SetParent( _parant );
		dialogTransform.anchoredPosition = Vector2.zero;
		// At scale zero the dialog stays invisible until something scales it up. StartUI uses
		// scale one instead.
		dialogTransform.localScale = Vector3.zero;

		// ダイアログが開いている場合は、タップを効かなくする
		EventSystemMonitor.SetActive ( false );

		// ダイアログクラスのインスタンスを取得して、初期化関数を呼び出す
		DialogBase dialogCs = dialog.GetComponent<DialogBase>();
		// If the prefab has no DialogBase subclass, the instance is destroyed and the caller gets
		// null.
		if ( dialogCs == null )
		{
			Destroy ( dialog );
			return null;
		}

		// 子クラスの初期化関数を呼ぶ
		dialogCs.Init ();

		return dialogCs;
	}


	/**
	 * UIを開く
	 */
	public static DialogBase StartUI ( RectTransform _parant, string _path )
	{
		GameObject dialog = Instantiate ( Resources.Load( _path ) ) as GameObject;

		// 親オブジェクトに登録
		RectTransform dialogTransform = dialog.GetComponent<RectTransform>();
		dialogTransform.SetParent( _parant );
		dialogTransform.anchoredPosition3D = Vector3.zero;
		// Copies the parent's sizeDelta as is, so a parent sizeDelta of 1080x1920 becomes the
		// panel's sizeDelta of 1080x1920.
		dialogTransform.sizeDelta = _parant.sizeDelta;
		dialogTransform.localScale = Vector3.one;

		// ダイアログが開いている場合は、タップを効かなくする
		EventSystemMonitor.SetActive ( false );

		// ダイアログクラスのインスタンスを取得して、初期化関数を呼び出す
		DialogBase dialogCs = dialog.GetComponent<DialogBase>();

		// 子クラスの初期化関数を呼ぶ
		dialogCs.Init ();

		return dialogCs;
	}


	/**
	 * ダイアログ再起動（MessageBoxでの処理に使用）
	 */
	public void ReInit ()
	{
		// Clearing both flags lets CloseDialog run again and lets the next close destroy the
		// object. Init then fills in the reused instance.
		m_IsClosedHold	= false;
		m_IsClose		= false;
		Init();
	}


	/// <summary>
	/// 初期化
	/// 継承で上書きが前提
	/// </summary>
	protected virtual void AwakeProcess ()
	{
	}

	/// <summary>
	/// 初期化
	/// 継承で上書きが前提
	/// </summary>
	protected virtual void Init ()
	{
	}


	/// <summary>
	/// オープン完了時
	/// </summary>
	protected virtual void OpenedProcess ()
	{
	}

	/// <summary>
	/// クローズ完了時
	/// </summary>
	protected virtual void ClosedProcess ()
	{
	}

	/// <summary>
	/// デストロイ時
	/// 継承で上書きが前提
	/// </summary>
	protected virtual void DestroyProcess ()
	{
	}


	/**
     * ダイアログを閉じる（アニメータ）
     */
	public void CloseDialog ()
	{
		// クローズ処理が1度だけ実行される様にする
		if ( true == m_IsClose )
		{
			// Calls after the Close trigger has fired are ignored, so the trigger is not set
			// twice.
			return;
		}

		// アニメーションが存在するなら
		if(m_Animator != null)
		{
			// ダイアログが開いているので、画面のタップは無効にしておく
			EventSystemMonitor.SetActive ( false );
			
			m_Animator.SetTrigger("Close");
			m_IsClose = true;
		}
		// それ以外
		else
		{
			// 閉じ終わりの処理をそのまま呼ぶ
			CloseAnimaEnd ();
		}
	}

	/// <summary>
	/// Runs the subclass's OpenedProcess before input is switched back on.
	/// </summary>
	public void OpenAnimaEnd()
	{
		OpenedProcess ();
		// ダイアログが開き終わったので、画面のタップは有効にする
		EventSystemMonitor.SetActive ( true );
	}

	public void CloseAnimaEnd()
	{
		// ClosedProcess runs before DialogManager is told and before any Destroy, so subclasses
		// can still use their fields.
		ClosedProcess ();
		// ダイアログの管理から削除する
		DialogManager.CloseDialog ();

		// A held dialog skips Destroy, so OnDestroy and DestroyProcess do not run yet.
		if (IsClosedHold) {
			return;
		}

		Destroy (this.gameObject);
	}
}
