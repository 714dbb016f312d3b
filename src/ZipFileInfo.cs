/// <summary>A packed data file (ZipFile, of DataListType ZipFileType) and the name it is unpacked as.</summary>
public class ZipFileInfo
{
    public string ZipFile;
    public string UnZipFile;
    public int ZipFileType;
}
