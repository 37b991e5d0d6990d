/*
 * Renders this object's camera at a requested size into a temporary render texture and copies the
 * pixels into a new Texture2D, which can also be set as the sprite of a UI Image. Awake records
 * the camera, its original target texture and this instance, then switches the camera off. Every
 * static entry point goes through that instance and returns false or does nothing if Awake has not
 * run. GetCapture writes the requested size into the width and height fields before
 * CaptureRendering reads them. The culling-mask helpers choose which layers end up in the capture.
 */
using UnityEngine;
using UnityEngine.UI;

using jp.co.lanvivia.physics.craft;

public class CaptureManager : MonoBehaviour {
    
    /// <summary>
    /// Set in Awake, so if several instances wake, the last one to wake is the one used.
    /// </summary>
    private static CaptureManager m_Instance;

    private Camera m_CaptureCamera;
    /// <summary>
    /// The camera's own target texture, put back after each capture so its other rendering keeps
    /// drawing to the same place.
    /// </summary>
    private RenderTexture m_ZoomRenderTexture;
    [SerializeField]
    private int m_RenderWidth = 960;
    [SerializeField]
    private int m_RenderHeight = 640;

    //==================================================
    // Awake 
    //==================================================
    void Awake() {

        m_Instance = this;
        m_CaptureCamera = GetComponent<Camera>();
        m_ZoomRenderTexture = m_CaptureCamera.targetTexture;
        // Kept off so it only draws when Render is called explicitly or when EnableCamera turns
        // it on.
        m_CaptureCamera.enabled = false;
    }

    //==================================================
    // キャプチャ取得(小) 
    //==================================================
    public static bool GetCaptureSmall( out Texture2D _texture ) {

        // The small capture is 162x128; the large variant doubles both sides to 324x256.
        return GetCapture( 162, 128, out _texture );
    }

    public static bool GetCaptureSmall( out Texture2D _texture, Image _image ) {

        return GetCapture( 162, 128, out _texture, _image );
    }

    //==================================================
    // キャプチャ取得(大) 
    //==================================================
    public static bool GetCaptureLarge( out Texture2D _texture ) {

        return GetCapture( 324, 256, out _texture );
    }

    public static bool GetCaptureLarge( out Texture2D _texture, Image _image ) {

        return GetCapture( 324, 256, out _texture, _image );
    }
    
    //==================================================
    // キャプチャ取得 
    //==================================================
    public static bool GetCapture( int _w, int _h, out Texture2D _texture, Image _image ) {

        // 取得失敗
        if( GetCapture( _w, _h, out _texture ) == false ) {

            // Nothing is assigned to the Image on failure, and the out texture is null.
            return false;
        }

        // テクスチャー反映
        _image.sprite = Sprite.Create( 
                _texture, 
                new Rect( 0f, 0f, _texture.width, _texture.height), 
                new Vector2(0.5f, 0.5f), 
                100f );

        // The image rect is sized to the texture's pixel dimensions, so a small capture gets a
        // 162x128 sizeDelta.
        RectTransform rect = _image.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2( _texture.width, _texture.height );

        return true;
    }

    //==================================================
    // キャプチャ取得 
    //==================================================
    public static bool GetCapture( int _w, int _h, out Texture2D _texture ) {

        // An out parameter must be assigned before the early return.
        _texture = null;

        // Instance無し
        if( m_Instance == null ) {

            return false;
        }
        m_Instance.m_RenderWidth = _w;
        m_Instance.m_RenderHeight = _h;

        // キャプチャ
        return m_Instance.CaptureRendering( out _texture );
    }

    //==================================================
    // キャプチャ処理 
    //==================================================
    private bool CaptureRendering( out Texture2D _texture ) {

        // Assigned up front so the out parameter has a value before any Unity call runs.
        _texture = null;

        //=======================
        // テンポラリバッファ生成
        RenderTexture rt = RenderTexture.GetTemporary( 
                m_RenderWidth, 
                m_RenderHeight, 
                16); 

        //=======================
        // テクスチャ2D生成
        m_CaptureCamera.targetTexture = rt;
        // Enabled only for the duration of the capture; the cleanup below switches it off again.
        m_CaptureCamera.enabled = true;

        // カメラ描画
        m_CaptureCamera.Render();

        // Created with the same size as the render texture and without mipmaps, so ReadPixels
        // fills it completely.
        _texture = new Texture2D( 
            m_RenderWidth, 
            m_RenderHeight,
            TextureFormat.ARGB32,
            false);
                        
        // カメラ情報を適用する.
        RenderTexture.active = rt;
        // ReadPixels copies from RenderTexture.active, and at this point the camera's target is
        // rt, the buffer that was just rendered.
        RenderTexture.active = m_CaptureCamera.targetTexture;

        Rect rctReadPixel = new Rect(
            0,
            0,
            m_RenderWidth,
            m_RenderHeight
        );
        // Copies the whole rect into the texture starting at its origin; Apply on the next line
        // uploads the copied pixels to the GPU.
        _texture.ReadPixels( rctReadPixel, 0, 0 );
        _texture.Apply();

        //=======================
        // 後始末
        m_CaptureCamera.enabled = false;
        // The original target is restored before rt is released, so the camera never keeps
        // pointing at a released buffer.
        m_CaptureCamera.targetTexture = m_ZoomRenderTexture;
        RenderTexture.ReleaseTemporary( rt );
        // Clearing the active target keeps later reads or draws from using the released buffer.
        RenderTexture.active = null;

        return true;
    }

    //==================================================
    // カメラ有効化 
    //==================================================
    public static void EnableCamera( bool _flag ) {
        
        // Instance無し
        if( m_Instance == null ) {
            return;
        }

        // Lets callers run the camera continuously instead of only during a capture.
        m_Instance.m_CaptureCamera.enabled = _flag;
    }

    //==================================================
    // キャプチャレイヤー追加 
    //==================================================
    public static void AddCullingMask( string _layerName ) {
        // Converts the layer name to an index and passes it on to the int overload.
        AddCullingMask( LayerMask.NameToLayer( _layerName ) );
    }

    public static void AddCullingMask( int _layer ) {

        // Instance無し
        if( m_Instance == null ) {
            return;
        }

        // Sets the layer's bit, so layer 8 ORs in 0x100; adding a layer that is already set
        // changes nothing.
        m_Instance.m_CaptureCamera.cullingMask |= (1 << _layer);
    }

    //==================================================
    // キャプチャレイヤー削除 
    //==================================================
    public static void SubCullingMask( string _layerName ) {
        SubCullingMask( LayerMask.NameToLayer( _layerName ) );
    }

    public static void SubCullingMask( int _layer ) {
        
        // Instance無し
        if( m_Instance == null ) {
            return;
        }

        // Clears the layer's bit and leaves every other layer as it was.
        m_Instance.m_CaptureCamera.cullingMask &= ~( 1 << _layer );
    }
}
