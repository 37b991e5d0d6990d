/*
 * Keeps a thumbnail image as a base64 string of its encoded bytes, together with its width and
 * height. It is built from raw bytes or from a saved dictionary, and LoadCaptureImage turns it
 * back into a Texture2D or a UI sprite. Save and ToJSON write it out under the keys capture_image,
 * capture_width and capture_height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace jp.co.lanvivia.physics.craft
{
/**
 * サムネイルデータマネージャ
 */
public class ThumbnailData
{
    private int         m_ImageWidth = 0;
    private int         m_ImageHeight = 0;
    private string      m_BinaryData = string.Empty;

    public string BinaryData { get { return m_BinaryData; } }
    public int ImageWidth { get { return m_ImageWidth; } }
    public int ImageHeight { get { return m_ImageHeight; } }

    public ThumbnailData()
    {
    }

    public ThumbnailData(byte[] _buf, int _width, int _height)
    {
        // A null buffer leaves the image data at its initial value.
        if( _buf != null ){
            m_BinaryData = System.Convert.ToBase64String(_buf);
        }
        m_ImageWidth = _width;
        m_ImageHeight = _height;
    }

    public ThumbnailData(Dictionary<string, object> _data)
    {
        ParseFromJSON(_data);
    }

    /** ピクチャー取り出し
         */
    public bool LoadCaptureImage(out Texture2D _texture2d)
    {
        _texture2d = null;


        if (m_BinaryData == null)
        {
            return false;
        }

        // LoadImage replaces the texture's size with that of the decoded image, so the width and
        // height given here only set the starting size.
        _texture2d = new Texture2D(m_ImageWidth, m_ImageHeight, TextureFormat.ARGB32, false);
        // Throws FormatException if the stored string is not valid base64.
        byte[] decoded_data = System.Convert.FromBase64String(m_BinaryData);
        if (!_texture2d.LoadImage(decoded_data))
        {
            return false;
        }

        return true;
    }

    public bool LoadCaptureImage(out Texture2D _texture2d, Image _image)
    {
        // When loading fails, the texture made for it is destroyed and the out value is set to
        // null.
        if (!LoadCaptureImage(out _texture2d))
        {
            UnityEngine.Object.Destroy(_texture2d);
            _texture2d = null;
            return false;
        }

        // The sprite covers the stored width and height with a centred pivot at 100 pixels per
        // unit, and the Image's RectTransform is sized to match.
        _image.sprite = Sprite.Create(_texture2d, new Rect(0, 0, m_ImageWidth, m_ImageHeight), new Vector2(0.5f, 0.5f), 100);
        _image.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ImageWidth, m_ImageHeight);

        return true;
    }


    /**
     * セーブ用の辞書に書き出し
     * 作成した辞書を返す
     */
    public Dictionary<string, object> Save()
    {
        // Each call returns a new dictionary; PartsStorageManager.UpdateThumbnail stores it as its
        // thumbnail data.
        Dictionary<string, object> _saveData = new Dictionary<string, object>();
        ToJSON(_saveData);
         return _saveData;
    }

    /** JSONパース
     */
    public void ParseFromJSON(System.Collections.Generic.Dictionary<string, object> _craftData)
    {
        // A missing key keeps the current value for that field.
        if (_craftData.ContainsKey( "capture_image" ))
        {
            m_BinaryData = (string)_craftData[ "capture_image" ];
        }

        if (_craftData.ContainsKey( "capture_width" ))
        {
            m_ImageWidth = (int)(long)_craftData[ "capture_width" ];
        }

        if (_craftData.ContainsKey( "capture_height" ))
        {
            m_ImageHeight = (int)(long)_craftData[ "capture_height" ];
        }
    }

    /** ToJSON
     */
    public void ToJSON(System.Collections.Generic.Dictionary<string, object> _craftData)
    {
        _craftData.Add("capture_image", m_BinaryData);
        _craftData.Add("capture_width", m_ImageWidth );
        _craftData.Add("capture_height", m_ImageHeight );
    }

}

}
