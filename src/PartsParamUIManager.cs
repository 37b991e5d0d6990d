/*
 * Runs the part settings dialog. On opening it sizes the OK and Cancel buttons to the panel and
 * fills the settings panels from the selected part; on OK it pushes the panels' edits onto the
 * part. The Animator's IsUpdate bool is the shared change flag that the panels' handlers raise,
 * and OK does nothing while it is false. Applying runs each panel's UpdatePartsParam in a fixed
 * order, passing one update flag through all of them. It then resets the panels, reselects,
 * rechecks physics and records history when anything changed.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.lanvivia.qcraft;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;

public class PartsParamUIManager : DialogBase {

    //-------------------------------------------------------
    // Inspector.
    [SerializeField]
    private Animator m_ButtonAnimator;		// 変更があるかどうか判定するコンポーネント
    [SerializeField]
    private Button m_ButtonOk = null;
    [SerializeField]
    private Button m_ButtonCancel = null;

    //-------------------------------------------------------
    // 初期化.
    protected override void Init() {
        base.Init();

        if ( SelectCursor.IsSelect() == false ) {
            return;
        }

        //	パネルスケールに合わせてボタン配置と大きさ調整
        float a_PanelScale_X;

        Vector2 panelSizeDelta = this.GetComponent<RectTransform>().sizeDelta;
        // Example: a panel 800 wide gives 400, so each button becomes 400 wide, with OK centred at
        // x 200 and Cancel at x -200, both at y -50.
        a_PanelScale_X = panelSizeDelta.x / 2.0f;       // パーツ設定用パネルの大きさが1/2のサイズにしてある為

        RectTransform buttonOkTransform = m_ButtonOk.GetComponent<RectTransform>();
        buttonOkTransform.anchoredPosition = new Vector2( a_PanelScale_X / 2.0f , -50.0f );
        buttonOkTransform.sizeDelta = new Vector2( a_PanelScale_X , buttonOkTransform.sizeDelta.y );

        RectTransform buttonCancelTransform = m_ButtonCancel.GetComponent<RectTransform>();
        buttonCancelTransform.anchoredPosition = new Vector2( -( a_PanelScale_X / 2.0f ) , -50.0f );
        buttonCancelTransform.sizeDelta = new Vector2( a_PanelScale_X , buttonCancelTransform.sizeDelta.y );

        // パーツ情報の表示.
        var parts = SelectCursor.GetSelectParts();

        // Loads the selected part into the panels; the panels shown here also leave their
        // initialising state, so later toggle changes count as edits.
        PartsParamMove.SetParam( parts );
        PartsParamWeight.SetParam( parts );
        PartsParamGravityScale.SetParam( parts );
        PartsParamAxis.SetParam( parts );
        PartsParamDesplay.SetParam( parts );
        PartsParamTarget.SetParam( parts );
    }

    //-------------------------------------------------------
    // Publics.
    public void PushBottonOK() {
        // 効果音を再生する.
        SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

        if ( SelectCursor.IsSelect() == false ) {
            CloseDialog();

            return;
        }

        // With no pending change, the dialog stays open and the part is untouched.
        if ( m_ButtonAnimator.GetBool( "IsUpdate" ) == false ) {
            //	ボタン押していないので確定処理をせずに何もしないで終了させる
            return;
        }

        var parts = SelectCursor.GetSelectParts();
        bool update = false;

        // 編集内容をパーツに適用.
        if ( parts.CompareTag( Tag.TAG_GROUP_TEMP ) == true ) {

            // 現在のパーツの状態を履歴一時送りにする.
            HistoryManager.SetTemporarily( parts.GetDeployDataList() );

            // NOTE : 個々のパーツの変更を取る.
            foreach ( var part in parts.GroupList ) {
                // update carries over from earlier panels and earlier members, so once it is true,
                // Axis writes a rotation for every later member.
                var child = part.GetComponent<CraftParts>();

                update = PartsParamAxis.UpdatePartsParam( update , child );
                update = PartsParamMove.UpdatePartsParam( update , child );
                update = PartsParamWeight.UpdatePartsParam( update , child );
                update = PartsParamGravityScale.UpdatePartsParam( update , child );
                update = PartsParamDesplay.UpdatePartsParam( update , child );
                update = PartsParamTarget.UpdatePartsParam( update , child );
            }

            //	棒つなぎのパーツ群を解除する.
            parts.InitGroupTemp( null );
        }
        else {
            // A single part goes through the same panel order as each group member.
            update = PartsParamAxis.UpdatePartsParam( update , parts );
            update = PartsParamMove.UpdatePartsParam( update , parts );
            update = PartsParamWeight.UpdatePartsParam( update , parts );
            update = PartsParamGravityScale.UpdatePartsParam( update , parts );
            update = PartsParamDesplay.UpdatePartsParam( update , parts );
            update = PartsParamTarget.UpdatePartsParam( update , parts );
        }

        //	新規にダイアログを開いた時はOFFにして変更が動かないようにする
        PartsParamAxis.ResetToggle();
        // Resetting clears the renewal flags, so the next opening writes nothing until the user
        // edits again.
        PartsParamMove.ResetToggle();
        PartsParamWeight.ResetToggle();
        PartsParamGravityScale.ResetToggle();
        PartsParamDesplay.ResetToggle();

        // HACK : 選択状態の初期化.
        SelectCursor.Reselect();

        // HACK : 内容の変更により初期状態で動く様になった可能性があるのでチェック.
        CraftModeUIManager.CheckGotoPhysics();

        // Cleared before closing, so the next opening starts with no pending change.
        m_ButtonAnimator.SetBool( "IsUpdate" , false );

        // パーツに変更があった場合は履歴用データを作る.
        if ( update == true ) {
            // History is taken from parts after the group was released, and only when some panel
            // reported a change.
            HistoryManager.SetHistorys( parts.GetDeployDataList() );
        }

        // ダイアログを閉じる.
        CloseDialog();
    }

    //-------------------------------------------------------
    public void PushBottonCancel() {
        // 効果音を再生する.
        SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

        // ダイアログを閉じる.
        CloseDialog();
    }
    //-------------------------------------------------------
    public void ChangeValueRotReset() {
        // 効果音を再生する.
        SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

        // Like ChangeToggleValue, this only marks a pending change; nothing reaches the part until
        // OK.
        m_ButtonAnimator.SetBool( "IsUpdate" , true );
    }

    //-------------------------------------------------------
    public void ChangeToggleValue() {
        // 効果音を再生する.
        SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

        m_ButtonAnimator.SetBool( "IsUpdate" , true );
    }
}
