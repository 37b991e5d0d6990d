/*
 * Gives static access to the AssetInformation lists set on one SystemAssets component in the
 * scene, found with FindObjectOfType on first use and cached. Each getter indexes its list by the
 * enum value cast to int, so each list must follow its enum's order. A value past the list's end
 * throws ArgumentOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;
using jp.co.zenvelia.resman.res;
using jp.co.zenvelia.resman.util;

public class SystemAssets : MonoBehaviour {

    public List<AssetInformation> scriptableObjects;
    public List<AssetInformation> binaries;
    public List<AssetInformation> uis;
    public List<AssetInformation> sprites;
    public List<AssetInformation> audios;

    private static SystemAssets instance;

    public static SystemAssets Instance {
        get {
            // The search repeats while no component is found, and after the cached one is
            // destroyed, since Unity's == null is true for destroyed objects.
            if (instance == null)
                instance = GameObject.FindObjectOfType<SystemAssets>();
            return instance;
        }
    }

    public static AssetInformation GetScriptableObjectInfo(SystemAssetsEnum.ScriptableObject type) {
        return Instance.scriptableObjects [(int)type];
    }

    public static AssetInformation GetBinaryInfo(SystemAssetsEnum.Binary type) {
        return Instance.binaries [(int)type];
    }

    public static AssetInformation GetUIInfo(SystemAssetsEnum.UI type) {
        return Instance.uis [(int)type];
    }

    public static AssetInformation GetSpriteInfo(SystemAssetsEnum.Sprite type) {
        return Instance.sprites [(int)type];
    }

    public static AssetInformation GetAudioInfo(SystemAssetsEnum.Audio type) {
        return Instance.audios [(int)type];
    }
}
