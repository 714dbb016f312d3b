/// <summary>Download priority: waiting Plain assets start before Low ones.</summary>
public enum AssetPRI
{
    DownloadPRI_Plain,
    DownloadPRI_Low,
}
