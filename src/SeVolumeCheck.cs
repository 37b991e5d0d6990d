/*
 * Plays the button sound effect each time a pointer is released on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SeVolumeCheck : MonoBehaviour,IPointerUpHandler {

	public void OnPointerUp(PointerEventData _eventData)
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
	}
}
