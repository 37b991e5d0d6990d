/*
 * Posts messages through SNSManager to Twitter, with or without a craft image, and to LINE, from a
 * singleton component made on demand. Each Twitter coroutine first stops with a dialog if the
 * device has no network, then requests OAuth and checks once per frame, for at most 60 frames,
 * until access is granted; otherwise it gives up without a message. The image path then fetches
 * the craft's large thumbnail into m_Thumbnail, falls back to a stored small thumbnail, loads it
 * into m_Texture and posts it as PNG bytes. Both fields are kept between posts and cleared before
 * each fetch, which also destroys the previous texture.
 */
using System.Collections;
using UnityEngine;
using jp.co.lanvivia.physics.craft.webapi;

public class ShareSnsConnector : MonoBehaviour
{
	private static ShareSnsConnector m_Instance;

	private jp.co.lanvivia.physics.craft.ThumbnailData m_Thumbnail;
	private Texture2D m_Texture;

	private bool m_isInit = true;

	public static ShareSnsConnector Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject go = new GameObject("ShareSnsConnector");
				m_Instance = go.AddComponent<ShareSnsConnector>();
			}

			return m_Instance;
		}
	}

	public void InitSNS()
	{
		if (!m_isInit)
		{
			return;
		}

		m_isInit = false;
	}

	public void PostToTwitter(string _msg)
	{
		this.StartCoroutine(this.TweetMessage(_msg));
	}

	private IEnumerator TweetMessage(string _msg)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			// 圏外の場合は何かメッセージを出してその場から一歩も動けない
			
			DialogManager.StartDialogCommon("現在圏外の状態であるため、通信が行えません。\n電波状況の良い場所に移動していただき、\n再度お試しください。", null,
			                                "OK", null, null,
			                                null, null);
			yield break;
		}

		SNSManager.OAuthRequest();

		// Counts frames, not seconds: 60 frames is about one second at 60 fps.
		int timeout = 0;
		while (!SNSManager.IsAccessTwitter() && timeout < 60)
		{
			yield return null;
			timeout++;
		}
		// A timeout ends the coroutine with no dialog and no post.
		if (timeout >= 60)
		{
			yield break;
		}

		SNSManager.PostTweet(_msg, "_j");
	}

	public void PostToTwitterWithPicture(string _msg, long _craftID)
	{
		this.StartCoroutine(this.TweetWithImage(_msg, _craftID));
	}

	private IEnumerator TweetWithImage(string _msg, long _craftID)
	{
		// 何故か1フレーム待たないとSharedJpgImageがnullになるしそのまま通信しようとしてエラーになるのでこの下に記述しないで下さい
		yield return null;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			// 圏外の場合は何かメッセージを出してその場から一歩も動けない

			DialogManager.StartDialogCommon("現在圏外の状態であるため、通信が行えません。\n電波状況の良い場所に移動していただき、\n再度お試しください。", null,
			                                "OK", null, null,
			                                null, null);
			yield break;
		}

		SNSManager.OAuthRequest();

		int timeout = 0;
		while (!SNSManager.IsAccessTwitter() && timeout < 60)
		{
			yield return null;
			timeout++;
		}
		if (timeout >= 60)
		{
			yield break;
		}

		// Sets m_Thumbnail to the large image from the server or the small fallback thumbnail; with
		// no response and its retry declined it stays null, and nothing is posted.
		yield return GetThumbnailLarge(_craftID);

		// Stays null only when the fetch produced neither thumbnail, including a slot whose JSON
		// had no thumbnail key.
		if (this.m_Thumbnail == null)
		{
			yield break;
		}

		// The texture written to m_Texture stays held after posting, and RemoveThumbnail destroys
		// it at the start of the next image post.
		this.m_Thumbnail.LoadCaptureImage(out this.m_Texture);

		// The texture is encoded to PNG bytes, which are sent together with the message.
		SNSManager.PostTweet(_msg, this.m_Texture.EncodeToPNG(), "_j");
	}

	private IEnumerator GetThumbnailLarge(long _craftID)
	{
		jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLarge webApi = jp.co.lanvivia.physics.craft.webapi.WebApiFactory.CreateWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLarge>();

		webApi.Request.CraftID = _craftID;

		// Clearing before the call means the previous craft's thumbnail cannot survive a failed
		// fetch, and the null check below then picks the fallback.
		this.RemoveThumbnail();

		yield return base.StartCoroutine(WebApiCallManager.Instance.ExecWebApi<jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLarge, jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLargeRequest, jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLargeResponse>(webApi, true, delegate(jp.co.lanvivia.physics.craft.webapi.QCraftWebApiGetThumbnailLargeResponse _response)
		{
			int lastErrorCode = _response.GetLastErrorCode();

			if (lastErrorCode == jp.co.lanvivia.physics.craft.webapi.QCraftWebApiErrorCode.OK)
			{
				// Even on OK the response thumbnail may be null, and the fallback below still
				// runs.
				this.m_Thumbnail = _response.Thumbnail;
			}

			// Fallback whenever the reply held no thumbnail. In the menu it reads the slot chosen
			// in SceneStraideData.SlotData, and during crafting it reads the small thumbnail of
			// the slot being edited.
			if (this.m_Thumbnail == null)
			{
				// なんらかのエラーを吐いた場合はスロットデータに入っているサムネイルを保存する
				
				if (jp.co.lanvivia.physics.craft.CraftStateManager.PlayMode == jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.MENU)
				{
					// In menu mode SceneStraideData.SlotData must be set. Its Thumbnail may itself
					// be null, and then nothing is posted.
					this.m_Thumbnail = SceneStraideData.SlotData.Thumbnail;
				}
				else
				{
					// クラフト中はエディットに入ってるスロット情報からサムネを持ってくる
					this.m_Thumbnail = new jp.co.lanvivia.physics.craft.ThumbnailData(jp.co.lanvivia.physics.craft.PhysicsPersonalManager.EditData.ThumbnailSmall);
				}
			}

			// A dialog that was held while the call ran is restarted once the thumbnail has been
			// chosen.
			if (DialogManager.IsHoldDialog())
			{
				DialogManager.RestartHoldDialog();
			}
		}));

		Destroy(webApi.gameObject);
		webApi = null;
	}

	public void PostToLine(string _msg)
	{
		// LINE posts skip the reachability check and the coroutine; the message goes straight to
		// SNSManager.
		SNSManager.PostLine(_msg);
	}

	private void RemoveThumbnail()
	{
		this.m_Thumbnail = null;

		if (this.m_Texture != null)
		{
			// Texture2D is a Unity object whose memory is not freed by garbage collection alone,
			// so it is destroyed explicitly.
			UnityEngine.Object.Destroy(this.m_Texture);
			this.m_Texture = null;
		}
	}
}
