/*
 * Fills the craft ranking list. InitData makes one row per detail record under the scroll content,
 * then a coroutine fetches each row's thumbnail one request at a time. The request object in
 * flight is kept in a field so that it can be destroyed if this component goes away mid-request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RankingCraftData : MonoBehaviour
{
	[SerializeField]
	private ScrollRect m_DataListView;

	/// <summary>初期化しているかどうか</summary>
	private bool m_IsInitialized;
	public bool IsInitialized{ get{ return m_IsInitialized; } }

	private GameObject _currentWebApi = null;

	public void InitData( List<CraftDetailData> _detailDataList )
	{
		// アイテム生成処理
		List<CraftDataItem> dataItemList = new List<CraftDataItem>();
		_detailDataList.ForEach( _detailData =>
		{
			dataItemList.Add(CraftDataItem.LoadPrefab (m_DataListView.content, _detailData));
		});
		StartCoroutine( StartLoadThumbnail(dataItemList) );

		// The flag is set as soon as the rows exist, and thumbnails keep arriving afterwards.
		m_IsInitialized = true;
	}

	private IEnumerator StartLoadThumbnail( List<CraftDataItem> _dataItemList )
	{
		foreach( CraftDataItem item in _dataItemList )
		{
			if( item == null )
				continue;

			if( item.DetailData == null )
				continue;
			
			// Waiting on each request keeps at most one thumbnail call running at a time.
			yield return GetThumbnail( item.DetailData.CraftID, item );
		}
	}

	private IEnumerator GetThumbnail(long _craftID, CraftDataItem _item)
	{
		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnail webApi
			= jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnail>();
		webApi.Request.CraftID = _craftID;

		_currentWebApi = webApi.gameObject;

		yield return StartCoroutine(WebApiCallManager.Instance.ExecWebApi(
			webApi,
			true,
			_response =>
			{
				int errorCode = _response.GetLastErrorCode();
				if (errorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)//正常にサムネイルが来た時だけサムネイルを設定する
				{
					if( _item != null )
						_item.SetThumbnail(_response.Thumbnail);
				}
				else
				{
					Debug.Log ("QCraftWebApiGetThumbnail CraftID = " + _craftID + " error=" + errorCode);
				}
			},
			false));
	
		if (webApi != null)
		{
			Destroy(webApi.gameObject);
			webApi = null;
		}

		_currentWebApi = null;
	}

	private void OnDestroy()
	{
		// A coroutine stops when its object is destroyed, so the cleanup after the request would
		// never run. This removes the pending request object instead.
		if (_currentWebApi != null)
			Destroy (_currentWebApi);
	}
}
