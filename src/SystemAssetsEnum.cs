/// <summary>
/// Indexes into the lists of SystemAssets, one enum a list. No code names a value yet, so the
/// enums hold none.
/// </summary>
public class SystemAssetsEnum {
    public enum UI { }
    public enum Sprite { }
    public enum ScriptableObject { }
    public enum Binary { }
    public enum Audio { }
}
