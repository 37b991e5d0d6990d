/*
 * Records one change as a pair of snapshots, PrevData and NextData, with an action type. Each
 * constructor creates both snapshots empty and sets ActionType to NONE; the parameterised ones
 * also seed PrevData with a single part or with a list of parts. HistoryData holds a part list
 * along with goal and floor condition dictionaries, which start out null.
 */
using UnityEngine;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;

//==================================================
// 履歴クラス
//==================================================
public class CraftHistory {
    /// <summary>
    /// The only snapshot the part-taking constructors fill.
    /// </summary>
    public HistoryData PrevData;
    /// <summary>
    /// Always empty after construction; callers fill it themselves.
    /// </summary>
    public HistoryData NextData;
    public ACTION_TYPE ActionType = ACTION_TYPE.NONE;

    //==================================================
    // コンストラクタ
    //==================================================
    public CraftHistory() {

        ActionType = ACTION_TYPE.NONE;
        PrevData = new HistoryData();
        NextData = new HistoryData();
    }

    //==================================================
    // コンストラクタ(DeployParts)
    //==================================================
    public CraftHistory( DeployParts _dp ) {

        ActionType = ACTION_TYPE.NONE;
        PrevData = new HistoryData();
        NextData = new HistoryData();

        // PrevData now holds exactly this one part.
        PrevData.AddParts( _dp );
    }

    //==================================================
    // コンストラクタ(DeployPartsList)
    //==================================================
    public CraftHistory( List<DeployParts> _dpList ) {
        
        ActionType = ACTION_TYPE.NONE;
        PrevData = new HistoryData();
        NextData = new HistoryData();

        // Parts are appended in list order; a null list makes AddRange throw.
        PrevData.AddParts( _dpList );
    }

    public class HistoryData {

        //==========================================================
        // メンバー
        //==========================================================
        public List<DeployParts> PartsList;
        /// <summary>
        /// Null after construction, and the same holds for FloorCondition, so readers must handle
        /// null.
        /// </summary>
        public Dictionary<string, object> GoalCondition;
	    public Dictionary<string, object> FloorCondition;

        //==================================================
        // コンストラクタ
        //==================================================
        public HistoryData() {

            PartsList = new List<DeployParts>();
            GoalCondition = null;
			FloorCondition = null;
        }

        //==================================================
        // 1つ追加
        //==================================================
        public void AddParts( DeployParts _dp ) {

            PartsList.Add( _dp );
        }

        //==================================================
        // リストで追加
        //==================================================
        public void AddParts( List<DeployParts> _list ) {

            // Appends the given parts after any existing ones without removing duplicates.
            PartsList.AddRange( _list );
        }

        //==================================================
        // リストクリア
        //==================================================
        public void ClearPartList() {

            // Empties only the part list; the two condition dictionaries keep their values.
            PartsList.Clear();
        }
    }
}
