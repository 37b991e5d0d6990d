// 効果音とBGMの番号 : SoundManager のクリップリストの添字.
// 0 はボタン音、1 は成功音 (BGM は 0 がメニュー、1 がクラフト).
public enum SOUNDLIST { TAP = 0 }
public enum SOUNDDATA_SE { OK_BUTTON_SE = 0 }
public enum eSeClipIndex { UISE_YES = 0 }
public static class MessageSE_Id { public const int OK = 0; }
public static class SceneDefine { public enum SE { SE_DECISION = 0, SE_SUCCESS = 1 } }
