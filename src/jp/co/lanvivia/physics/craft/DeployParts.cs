/*
 * Saves and restores one placed part as a string-keyed dictionary of plain values: ToJSON writes
 * every field, vectors as number lists and group members as a nested list, and ParseFromJSON reads
 * them back, keeping the current value for each absent key. ParseFromJsonArray and ToJsonArray map
 * whole lists through these two methods, and they call each other for GroupList, so a group nested
 * at any depth round-trips. SetTransformParam then applies the stored position, Euler rotation and
 * scale to a transform as local values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jp.co.lanvivia.physics.craft
{
    /// <summary>
    /// One placed part as saved and as kept in the history; a group holds its members in
    /// GroupList, their transforms relative to the group.
    /// </summary>
    public class DeployParts
	{
        /// <summary>
        /// ParseFromJSON and ToJSON share these keys; renaming one makes data already saved under
        /// the old key load with the defaults.
        /// </summary>
        private const string KEY_OBJECT_NAME = "object_name";           //!< オブジェクト名
        private const string KEY_UUID = "uuid";                         //!< パーツUUID
        private const string KEY_PARTS_TAG = "parts_tag";               //!< タグ
        private const string KEY_TEXT_MESSAGE = "text_message";         //!< テキスト
        private const string KEY_POSITION = "position";                 //!< 座標 [x, y, z]
        private const string KEY_ROTATION = "rotation";                 //!< 回転(オイラー角) [x, y, z]
        private const string KEY_SCALE = "scale";                       //!< 拡大率 [x, y, z]
        private const string KEY_CENTER_POINT = "center_point";         //!< 中心点(ヒンジ軸) [x, y]
        private const string KEY_IS_KINEMATIC = "is_kinematic";         //!< 固定
        private const string KEY_IS_HINGE = "is_hinge";                 //!< ヒンジ
        private const string KEY_IS_REVERSAL_X = "is_reversal_x";       //!< X反転
        private const string KEY_IS_REVERSAL_Y = "is_reversal_y";       //!< Y反転
        private const string KEY_WEIGHT = "weight";                     //!< 重さ
        private const string KEY_GRAVITY_SCALE = "gravity_scale";       //!< 重力
        private const string KEY_GROUP_LIST = "group_list";             //!< グループの子

        public string ObjectName { get; set; }
        public string Uuid { get; set; }
        public string PartsTag { get; set; }
        public string TextMessage { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public Vector3 Scale { get; set; }
        public Vector2 CenterPoint { get; set; }
        public bool IsKinematic { get; set; }
        public bool IsHinge { get; set; }
        public bool IsReversalX { get; set; }
        public bool IsReversalY { get; set; }
        public float Weight { get; set; }
        public float GravityScale { get; set; }
        public List<DeployParts> GroupList { get; set; }

        /// <summary>
        /// These are what ParseFromJSON leaves for missing keys: scale 1, weight 1 and gravity
        /// scale 1, so a part saved without them still has size and mass; GroupList starts empty
        /// rather than null.
        /// </summary>
        public DeployParts()
        {
            ObjectName = string.Empty;
            Uuid = string.Empty;
            PartsTag = string.Empty;
            TextMessage = string.Empty;
            Position = Vector3.zero;
            Rotation = Vector3.zero;
            Scale = Vector3.one;
            CenterPoint = Vector2.zero;
            Weight = 1f;
            GravityScale = 1f;
            GroupList = new List<DeployParts>();
        }

        /** トランスフォームに配置
         *  isCenter: only the unused special-part builders pass false; the transform is set the same way.
         */
        public void SetTransformParam(Transform _transform, bool isCenter = true)
        {
            _transform.localPosition = Position;
            // Rotation holds Euler angles in degrees, so (0, 0, 90) becomes a quarter turn about
            // Z.
            _transform.localRotation = Quaternion.Euler(Rotation);
            _transform.localScale = Scale;
        }

        /** パースJSONオブジェクト（数値はlongでもdoubleでも読む）
         */
        public void ParseFromJSON(Dictionary<string, object> _json)
        {
            // Strings and booleans are cast directly, so a value of another type throws
            // InvalidCastException.
            if (_json.ContainsKey(KEY_OBJECT_NAME)) { ObjectName = (string)_json[KEY_OBJECT_NAME]; }
            if (_json.ContainsKey(KEY_UUID)) { Uuid = (string)_json[KEY_UUID]; }
            if (_json.ContainsKey(KEY_PARTS_TAG)) { PartsTag = (string)_json[KEY_PARTS_TAG]; }
            if (_json.ContainsKey(KEY_TEXT_MESSAGE)) { TextMessage = (string)_json[KEY_TEXT_MESSAGE]; }
            if (_json.ContainsKey(KEY_POSITION)) { Position = ParseVector((List<object>)_json[KEY_POSITION]); }
            if (_json.ContainsKey(KEY_ROTATION)) { Rotation = ParseVector((List<object>)_json[KEY_ROTATION]); }
            if (_json.ContainsKey(KEY_SCALE)) { Scale = ParseVector((List<object>)_json[KEY_SCALE]); }
            // ParseVector returns a Vector3; assigning it to the Vector2 CenterPoint drops z.
            if (_json.ContainsKey(KEY_CENTER_POINT)) { CenterPoint = ParseVector((List<object>)_json[KEY_CENTER_POINT]); }
            if (_json.ContainsKey(KEY_IS_KINEMATIC)) { IsKinematic = (bool)_json[KEY_IS_KINEMATIC]; }
            if (_json.ContainsKey(KEY_IS_HINGE)) { IsHinge = (bool)_json[KEY_IS_HINGE]; }
            if (_json.ContainsKey(KEY_IS_REVERSAL_X)) { IsReversalX = (bool)_json[KEY_IS_REVERSAL_X]; }
            if (_json.ContainsKey(KEY_IS_REVERSAL_Y)) { IsReversalY = (bool)_json[KEY_IS_REVERSAL_Y]; }
            // Convert.ToSingle accepts a boxed long or double, so 2 and 2.0 both give 2f.
            if (_json.ContainsKey(KEY_WEIGHT)) { Weight = Convert.ToSingle(_json[KEY_WEIGHT]); }
            if (_json.ContainsKey(KEY_GRAVITY_SCALE)) { GravityScale = Convert.ToSingle(_json[KEY_GRAVITY_SCALE]); }
            // The whole GroupList is replaced, not merged, by members parsed recursively.
            if (_json.ContainsKey(KEY_GROUP_LIST)) { GroupList = ParseFromJsonArray((List<object>)_json[KEY_GROUP_LIST]); }
        }

        /** JSONオブジェクトに書き出し
         */
        public void ToJSON(Dictionary<string, object> _json)
        {
            // Dictionary.Add throws if a key is already there, so the target must not hold any of
            // these keys.
            _json.Add(KEY_OBJECT_NAME, ObjectName);
            _json.Add(KEY_UUID, Uuid);
            _json.Add(KEY_PARTS_TAG, PartsTag);
            _json.Add(KEY_TEXT_MESSAGE, TextMessage);
            // Vectors go out as lists of boxed floats; CenterPoint gets only two entries, which
            // ParseVector reads with z = 0.
            _json.Add(KEY_POSITION, new List<object> { Position.x, Position.y, Position.z });
            _json.Add(KEY_ROTATION, new List<object> { Rotation.x, Rotation.y, Rotation.z });
            _json.Add(KEY_SCALE, new List<object> { Scale.x, Scale.y, Scale.z });
            _json.Add(KEY_CENTER_POINT, new List<object> { CenterPoint.x, CenterPoint.y });
            _json.Add(KEY_IS_KINEMATIC, IsKinematic);
            _json.Add(KEY_IS_HINGE, IsHinge);
            _json.Add(KEY_IS_REVERSAL_X, IsReversalX);
            _json.Add(KEY_IS_REVERSAL_Y, IsReversalY);
            _json.Add(KEY_WEIGHT, Weight);
            _json.Add(KEY_GRAVITY_SCALE, GravityScale);
            _json.Add(KEY_GROUP_LIST, ToJsonArray(GroupList));
        }

        /// <summary>
        /// A list of 2 numbers gives z = 0.
        /// </summary>
        private static Vector3 ParseVector(List<object> _list)
        {
            // Fewer than two entries throws ArgumentOutOfRangeException, and entries after the
            // third are ignored: [1, 2, 3, 4] gives (1, 2, 3).
            Vector3 v = Vector3.zero;
            v.x = Convert.ToSingle(_list[0]);
            v.y = Convert.ToSingle(_list[1]);
            if (_list.Count > 2) { v.z = Convert.ToSingle(_list[2]); }
            return v;
        }

        public static List<object> ToJsonArray(List<DeployParts> _src)
        {
            List<object> _returnValue = new List<object>();
            // Each part is written into its own new dictionary, so ToJSON never meets a key twice;
            // a null list throws.
            foreach (DeployParts _data in _src)
            {
                Dictionary<string, object> _json = new Dictionary<string, object>();
                _data.ToJSON(_json);
                _returnValue.Add(_json);
            }
            return _returnValue;
        }

        public static List<DeployParts> ParseFromJsonArray(List<object> _jsonArray)
        {
            List<DeployParts> _returnValue = new List<DeployParts>();
            // foreach casts each element to Dictionary<string, object>, so any other element type
            // throws InvalidCastException; an empty array gives an empty list.
            foreach (Dictionary<string, object> _json in _jsonArray)
            {
                DeployParts _data = new DeployParts();
                _data.ParseFromJSON(_json);
                _returnValue.Add(_data);
            }
            return _returnValue;
        }
	}
}
