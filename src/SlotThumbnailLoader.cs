/*
 * Fetches server thumbnails for save slots one at a time on a lazily created instance, then
 * destroys that instance once the list is done. StartLoadThumbnail copies the slots, sorts them by
 * SlotID and starts the loop. The loop skips null slots, slots without data and slots that already
 * have a cached thumbnail, and requests each remaining slot by its craft ID. Setting IsLoadBreak
 * ends the loop before the next slot and makes a response that is still in flight discard its
 * thumbnail; a loop ended this way does not destroy the GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;

//==================================================
// サムネイル取得クラス
//==================================================
public class SlotThumbnailLoader : MonoBehaviour{

    private static SlotThumbnailLoader m_Instance = null;
    /// <summary>
    /// Checked before each slot and again when a response arrives; only the setter below changes
    /// it.
    /// </summary>
    private bool m_IsLoadBreak = false;
    private List<SaveSlotCheck> m_SlotList = new List<SaveSlotCheck>();

    //==================================================
    // インスタンス取得(Singleton) 
    //==================================================
    public static SlotThumbnailLoader Instance {

        get {

            if( m_Instance == null ) {

                GameObject obj = new GameObject( "SlotThumbnailLoader" );
                m_Instance = obj.AddComponent<SlotThumbnailLoader>();
            }
            return m_Instance;
        }
    }

    //==================================================
    // 読込中断設定
    //==================================================
    public static bool IsLoadBreak {
		set{
            
            // Unlike Instance, this setter never creates an instance; without one the value is
            // dropped.
            if( m_Instance == null ) {
                return;
            }
			m_Instance.m_IsLoadBreak = value;
		}
	}

    //==================================================
    // 最大スロット数読込開始
    //==================================================
    public static void StartLoadThumbnail( SaveSlotCheck[] _list ) {
		
        if( Instance == null ) {
            return;
        }

        if( _list == null ) {
            return;
        }
        
        Instance.m_SlotList.Clear();
        Instance.m_SlotList.AddRange( _list );
        // Sorts in ascending SlotID order, so IDs 3, 1, 2 are fetched as 1, 2, 3.
        Instance.m_SlotList.Sort((SaveSlotCheck slot1, SaveSlotCheck slot2) => slot1.SlotID - slot2.SlotID );
        // The list was copied above, so later changes to the caller's array do not affect this
        // run.
        Instance.StartCoroutine(Instance.StartLoadThumbnail());
    }

    //==================================================
    // 最大スロット数読込
    //==================================================
    private IEnumerator StartLoadThumbnail() {
		
        foreach( SaveSlotCheck slot in m_SlotList ) {
            if( m_IsLoadBreak == true ) {
                
                // 読込中断
                yield break;
            }

            if( slot == null ) {
                continue;
            }

            if( slot.SlotData == null ) {
                continue;
            }

            // Cached slots cost no request.
            if( slot.IsCachedThumbnail() == true ) {
                
                // 読込済
                continue;
            }

           // サムネイル読込
           yield return GetThumbnail( slot.SlotData.CraftID, slot );
        }
		
		// After Destroy, Unity's null comparison treats m_Instance as null, so the next Instance
		// access creates a new loader.
		Destroy(this.gameObject);
        yield break;
    }

    //==================================================
    // サムネイル取得
    //==================================================
    private IEnumerator GetThumbnail( long _craftID, SaveSlotCheck _slot ) {
        
        QCraftWebApiGetThumbnail webApi = WebApiFactory.CreateWebApi<QCraftWebApiGetThumbnail>();
        webApi.Request.CraftID = _craftID;

        yield return StartCoroutine(
            WebApiCallManager.Instance.ExecWebApi<QCraftWebApiGetThumbnail, QCraftWebApiGetThumbnailRequest, QCraftWebApiGetThumbnailResponse>(
            webApi,
            showConnecting:true, 
            afterProcess:(QCraftWebApiGetThumbnailResponse _response) => {
                
                // A failed fetch is only logged, and the loop moves on to the next slot.
                int error = _response.GetLastErrorCode();
                if(error == QCraftWebApiErrorCode.OK) {
                    
                    // A break requested during the request keeps the thumbnail from being applied.
                    if( m_IsLoadBreak == false ) {
                        if( _slot != null ) {
                            _slot.SetThumbnail( _response.Thumbnail );
                        }
                    }
                } else {

                    // エラー
                    Debug.Log( "QCraftWebApiGetThumbnail CraftID = " + _craftID + " error=" + error );
                }
            },
            showLostConnection:false ) );

        // webAPI削除
        if (webApi != null) {
            // The API object is destroyed after the call, whether it succeeded or failed.
            Destroy( webApi.gameObject );
            webApi = null;
        }
    }
}
