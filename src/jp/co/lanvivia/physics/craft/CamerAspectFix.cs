/*
 * On start, shrinks the attached camera's viewport so it keeps the target height-to-width ratio,
 * centring the smaller rect. Each direction can be switched off by its flag.
 */
using UnityEngine;

namespace jp.co.lanvivia.physics.craft
{
	public class CamerAspectFix : MonoBehaviour
	{
		public bool m_IsWidthChange = true;
		public bool m_IsHeightChange = true;
		public float m_TargetWidth = 960.0f;
		public float m_TargetHeight = 640.0f;

		void Start()
		{
			var camera = gameObject.GetComponent<Camera>();

			// 目標となるアスペクト比
			float targetAspect		= m_TargetHeight / m_TargetWidth;
			// 現在のアスペクト比
			float myaspect			= ( (float)Screen.height / (float)Screen.width );
			// カメラサイズの調整を行うかどうか
			if( targetAspect > myaspect )
			{
				// width側の調整が許可されていなかったら何もしない
				if( !m_IsWidthChange )
				{
					return;
				}

				// Example: a 960x640 target gives a ratio of 0.667 and a 2400x1080 screen gives
				// 0.45. The factor is 0.45 / 0.667 = 0.675, so the rect starts at x = 0.1625 and
				// is 0.675 wide.
				float magicFactor		= ( myaspect ) / targetAspect;
				camera.rect				= new Rect( ( 1.0f - magicFactor ) * 0.5f, 0.0f , magicFactor , 1.0f );
			}
			else
			{
				if( !m_IsHeightChange )
				{
					return;
				}

				float magicFactor		= targetAspect / myaspect;
				camera.rect				= new Rect( 0.0f , ( 1.0f - magicFactor ) * 0.5f , 1.0f , magicFactor );
			}
		}
	}
}
