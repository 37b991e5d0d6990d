/*
 * Lets static calls control a grid camera and its child object "Grid" through the last instance to
 * wake. ViewGrid shows or hides both together, and ChangeCameraScale moves the grid and changes
 * the camera's orthographic size.
 */
using UnityEngine;

using jp.co.lanvivia.physics.craft;

public class GridManager : MonoBehaviour {
    
    private static GridManager m_Instance;

    private Camera m_GridCamera;
    private GameObject m_GridParant;

    //==================================================
    // Awake 
    //==================================================
    void Awake() {

        m_Instance = this;
        m_GridCamera = this.GetComponent<Camera>();
        // Requires a direct child named "Grid"; without one, reading gameObject throws.
        m_GridParant = this.transform.Find("Grid").gameObject;
    }

    //==================================================
    // グリッド表示 
    //==================================================
    public static void ViewGrid( bool _flag ) {

        // Instance無し
        if( m_Instance == null ) {
            return;
        }

        m_Instance.m_GridParant.SetActive( _flag );
        // The object and the camera are toggled together, so a hidden grid is also not rendered.
        m_Instance.m_GridCamera.enabled = _flag;
    }

    //==================================================
    // グリッド決定時カメラ変更
    //==================================================
    public static void ChangeCameraScale( float _x, float _y, float _size ) {
         // Instance無し
        if( m_Instance == null ) {
            // Without an instance neither the grid position nor the camera zoom changes.
            return;
        }

        // グリッド座標変更
		m_Instance.m_GridParant.transform.localPosition = new Vector3( _x, _y, 5.0f );

		// ズーム率変更
        m_Instance.m_GridCamera.orthographicSize = _size;
    }
}
