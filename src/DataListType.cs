/// <summary>Kind of a file of the data list (a static config's ZipFileType names it).</summary>
public enum DataListType
{
    AssetBundle,
    Zip,
}
