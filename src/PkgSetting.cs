using UnityEngine;

/// <summary>
/// Names of the packages and resources the client loads, and fixed values of its views.
/// </summary>
public static class PkgSetting
{
    /// <summary>The package with the data lists of the other packages.</summary>
    public const string PkgAllSceneAsset = "allconfig.ab";

    /// <summary>Data list alias and file of the language package.</summary>
    public const string NameLangCN = "lang_cn";

    /// <summary>Resources text with the phrases shown before the language package loads.</summary>
    public const string NameSystemLang = "phrase_messagecode_system_cn";

    /// <summary>The scene object of the gray atlas that cooldowns are drawn with.</summary>
    public const string PkgAtlasGrayTexturePath = "Atlas/GrayAtlas";

    /// <summary>Tag of the windows that stay loaded while hidden.</summary>
    public const string PkgGuiPreloadTag = "GuiPreload";

    /// <summary>Scale of an item icon (NGUI sprites are scaled to their size in pixels).</summary>
    public static readonly Vector3 UIIconScale = new Vector3(60f, 60f, 1f);
}
