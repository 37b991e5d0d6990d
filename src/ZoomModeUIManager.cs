/*
 * Drives zoom mode for the craft view. A slider whose value is clamped to 1..5 sets the main
 * camera's orthographic size, one-pointer drags pan the camera within limits that widen as the
 * view zooms in, and a two-pointer pinch moves the slider. Each zoom or pan change is sent to
 * GridManager with the offset negated. Pointers are tracked by ID: added on pointer down,
 * refreshed on drag and removed on pointer up. Exactly two tracked pointers turn a drag into a
 * pinch.
 */
using System.Collections.Generic;
using UnityEngine;
using jp.co.lanvivia.physics;
using jp.co.lanvivia.physics.craft;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// ズームモードUI.
/// </summary>
public class ZoomModeUIManager : MonoBehaviour , IDragHandler , IPointerDownHandler , IPointerUpHandler {

	/// <summary>
	/// Set in Awake for the static ResetZoom and RestartZoom, which return without touching the
	/// camera while it is null.
	/// </summary>
	private static ZoomModeUIManager m_Instance;
	private Vector3 m_PrevPos = Vector3.zero;
	
	[SerializeField] private Camera m_UICamera;
	[SerializeField] private Slider m_Slider;

	public float m_CameraX;
	public float m_CameraY;
	public float m_MaxMoveX;
	public float m_MaxMoveY;
	private bool m_IsDrag;
	/// <summary>
	/// One entry per pointerId; OnDrag only replaces entries that OnPointerDown added.
	/// </summary>
	private List<PointerEventData> m_EventDataList = new List<PointerEventData>();
	/// <summary>
	/// Finger spacing at the previous pinch step; -1 means no baseline, so the next two-pointer
	/// drag records one instead of zooming.
	/// </summary>
	[SerializeField] private float m_TwoPointDistance = -1;
	private Vector3 m_ZoomPosition = Vector3.zero;


	[SerializeField] private RectTransform m_Canvas;

	private Animator m_Animator;

	private void Awake() {
		
		m_Instance = this;
		
		m_Animator = this.GetComponent<Animator>();
	}

	private void Start() {

		// Buttons and sliders directly under Left_UI and Right_UI shift by a quarter of the width
		// beyond 810, left by +change and right by -change; e.g. a width of 970 gives 40. Other
		// children keep their positions.
		float change = (m_Canvas.rect.width - 810.0f) / 4.0f;

		Transform leftUI = this.transform.FindChild("Left_UI");
		foreach(RectTransform rt in leftUI.GetComponent<RectTransform>())
		{
			if(rt.GetComponent<Button>() == null && rt.GetComponent<Slider>() == null)
				continue;

			rt.anchoredPosition = new Vector2(change,rt.anchoredPosition.y);
		}

		Transform rightUI = this.transform.FindChild("Right_UI");
		foreach(RectTransform rt in rightUI.GetComponent<RectTransform>())
		{
			if(rt.GetComponent<Button>() == null && rt.GetComponent<Slider>() == null)
				continue;
			
			rt.anchoredPosition = new Vector2(-change,rt.anchoredPosition.y);
		}
	}

	private void Update() {

	}

	/// <summary>
	/// 拡大縮小状態をリセットする.
	/// </summary>
	public void PushButtonZoomReset() {

		// Size 5 is the widest view, where both pan limits are 0.
		m_Slider.value = 5.0f;
	}

	/// <summary>
	/// 拡大縮小モードを終了する.
	/// </summary>
	public void PushBottonZoomModeEnd() {

		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
		
		// Sends the current offset and size to GridManager once more before play mode returns to
		// CRAFT.
		GridManager.ChangeCameraScale(-m_CameraX , -m_CameraY , Camera.main.orthographicSize);

		CaptureManager.EnableCamera(false);
		
		CraftStateManager.PlayMode = CraftStateManager.PLAY_MODE.CRAFT;
	}

	/// <summary>
	/// スライダーの値を変更する.
	/// </summary>
	public void ChangeSliderValue() {

		ChangeZoomValue(m_Slider.value);
	}

	/// <summary>
	/// ズームの値を変更する.
	/// </summary>
	/// <param name="_value">値</param>
	/// <returns>無し</returns>
	private void ChangeZoomValue(float _value) {

		_value = Mathf.Max(1.0f ,_value);
		_value = Mathf.Min(5.0f , _value);

		Camera.main.orthographicSize = _value;

		// The X limit is 27.5% wider than the Y limit; e.g. size 3 gives MaxMoveY = 2 and MaxMoveX
		// = 2 + 0.55 = 2.55, and size 5 gives 0 for both, locking the camera at the centre.
		m_MaxMoveX = 5.0f - _value + (5.0f - _value) * 0.275f;
		m_MaxMoveY = 5.0f - _value;

		// The current position is clamped again against the new limits, so zooming out pulls an
		// off-centre camera back inside.
		m_CameraX = CheckCameraPositionX(Camera.main.transform.localPosition.x);
		m_CameraY = CheckCameraPositionY(Camera.main.transform.localPosition.y);

		Camera.main.transform.localPosition = new Vector3(m_CameraX , m_CameraY, -5.0f);

		GridManager.ChangeCameraScale(-m_CameraX , -m_CameraY , Camera.main.orthographicSize);

		// The frame scale is size / 5: 1 at size 5 and 0.2 at size 1.
		ZoomGuideFrame.SetScale(_value * 0.2f);
	}


	public void SetActive(bool _flag) {
		if(_flag) {
            this.gameObject.SetActive(true);

			m_Slider.value = Camera.main.orthographicSize;

			CaptureManager.EnableCamera(true);

			ZoomGuideFrame.SetActive(true);
		} else {
			if(this.gameObject.activeSelf == false)
				return;

            // The Close trigger is set only when the base layer is not already in CraftUI_Close,
            // so repeated calls during the animation neither retrigger it nor disable the event
            // system again.
            AnimatorStateInfo currentState = m_Animator.GetCurrentAnimatorStateInfo(0);
            int currentStateHash = currentState.fullPathHash;
            if (currentStateHash != Animator.StringToHash("Base Layer.CraftUI_Close")) {

                m_Animator.SetTrigger("Close");

				// Input stays blocked until CloseUI turns the event system monitor back on.
				EventSystemMonitor.SetActive(false);
            }
		}
	}

	/// <summary>
	/// CloseUI runs at the end of the close animation and undoes what SetActive(true)
	/// turned on.
	/// </summary>
	public void CloseUI() {

		EventSystemMonitor.SetActive(true);

		this.gameObject.SetActive(false);

		CaptureManager.EnableCamera(false);

		ZoomGuideFrame.SetActive(false);
	}

	public void OnDrag(PointerEventData _eventData) {

		PointerEventData trackedData = null;
		trackedData = m_EventDataList.Find(x => x.pointerId == _eventData.pointerId);

		// Swapping in the latest event data lets TwoPointTouchZoom read current positions.
		if(trackedData != null) {
			m_EventDataList.Remove(trackedData);
			m_EventDataList.Add(_eventData);
		}

		// Exactly two tracked pointers means a pinch; any other count pans with this event's
		// pointer.
		if(m_EventDataList.Count == 2) {
			TwoPointTouchZoom();
		} else {

			// Leaving pinch drops the baseline, so the next pinch starts fresh.
			m_TwoPointDistance = -1;

			// The first drag event after a press only records a start point, because m_PrevPos
			// still holds the previous gesture.
			if(!m_IsDrag) {
				m_PrevPos = m_UICamera.ScreenToWorldPoint(_eventData.position);
				m_IsDrag = true;
				return;
			}
			Vector3 nowPos = m_UICamera.ScreenToWorldPoint(_eventData.position);
			// The camera moves opposite to the finger, measured in UI-camera world units, and is
			// clamped to the pan limits.
			Vector3 move = m_PrevPos - nowPos;

			m_CameraX = CheckCameraPositionX(Camera.main.transform.localPosition.x + move.x);
			m_CameraY = CheckCameraPositionY(Camera.main.transform.localPosition.y + move.y);

			Camera.main.transform.localPosition = new Vector3(m_CameraX , m_CameraY, -5.0f);

			GridManager.ChangeCameraScale(-m_CameraX , -m_CameraY , Camera.main.orthographicSize);

			m_PrevPos = nowPos;
		}
	}

	/// <summary>
	/// 2点移動によるズーム操作.
	/// </summary>
	/// <returns>無し</returns>
	private void TwoPointTouchZoom() {

		Vector2 firstTouchPosition = m_EventDataList[0].position;
		Vector2 secondTouchPosition = m_EventDataList[1].position;

		if(m_TwoPointDistance < 0.0f) {
			// The first two-pointer step records the spacing and the world point under the
			// midpoint, without zooming.
			m_TwoPointDistance = Mathf.Abs(Vector2.Distance(firstTouchPosition , secondTouchPosition));

			Vector2 calcPos = (firstTouchPosition + secondTouchPosition) / 2.0f ;
			m_ZoomPosition = Camera.main.ScreenToWorldPoint(calcPos);
		} else {
			float distance = Mathf.Abs(Vector2.Distance(firstTouchPosition , secondTouchPosition));
			
			// Spreading the fingers lowers the size, which zooms in: 200 pixels of added spacing
			// take 1 off; e.g. spacing going from 300 to 500 subtracts 1.
			m_Slider.value -= (distance - m_TwoPointDistance) / 200.0f;

			// The camera jumps to the stored pinch point, and ChangeZoomValue then clamps it to
			// the pan limits.
			Camera.main.transform.position = m_ZoomPosition;

			ChangeZoomValue(m_Slider.value);

			m_TwoPointDistance = distance;
		}
	}

	private float CheckCameraPositionX(float _x) {
		_x = Mathf.Max(_x , -m_MaxMoveX);
		_x = Mathf.Min(_x , m_MaxMoveX);

		return _x;
	}

	private float CheckCameraPositionY(float _y) {
		_y = Mathf.Max(_y , -m_MaxMoveY);
		_y = Mathf.Min(_y , m_MaxMoveY);
		
		return _y;
	}

	public void OnPointerDown(PointerEventData _eventData) {
		// Each press resets the drag flag, so the next drag event sets a new pan start point.
		m_IsDrag = false;

		PointerEventData trackedData = null;
		trackedData = m_EventDataList.Find(x => x.pointerId == _eventData.pointerId);

		// A second down event for a pointer ID already tracked is ignored, keeping one entry per
		// pointer.
		if(trackedData != null) {
			return;
		}

		m_EventDataList.Add(_eventData);
	}

	public void OnPointerUp(PointerEventData _eventData) {
		m_IsDrag = false;

		PointerEventData trackedData = null;
		trackedData = m_EventDataList.Find(x => x.pointerId == _eventData.pointerId);

		if(trackedData != null) {
			m_EventDataList.Remove(trackedData);
			// Lifting a tracked pointer clears the pinch baseline, so a later second finger starts
			// a new pinch.
			m_TwoPointDistance = -1;
		}
	}


	/// <summary>
	/// Restores the default full view (size 5, centred) without touching the slider or the stored
	/// offsets, which RestartZoom can reapply later.
	/// </summary>
	public static void ResetZoom() {

		if(m_Instance == null)
			return;

		Camera.main.transform.localPosition = new Vector3(0.0f , 0.0f , -5.0f);
		Camera.main.orthographicSize = 5.0f;
	}

	public static void RestartZoom() {

		if(m_Instance == null)
			return;

		// Reapplies the stored offset and the slider value after ResetZoom; the pan limits are not
		// recomputed.
		Camera.main.transform.localPosition = new Vector3(m_Instance.m_CameraX , m_Instance.m_CameraY , -5.0f);
		Camera.main.orthographicSize = m_Instance.m_Slider.value;
	}
}
