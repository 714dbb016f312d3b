using UnityEngine;

/// <summary>
/// The files packed in one bundle asset: their names and bytes, in the same order. bin0, bin1 and
/// bin2 are the first three files.
/// </summary>
public class FileHolder : ScriptableObject
{
    public string[] names;
    public byte[][] bins;

    public byte[] bin0 { get { return GetFileBin(0); } }
    public byte[] bin1 { get { return GetFileBin(1); } }
    public byte[] bin2 { get { return GetFileBin(2); } }

    byte[] GetFileBin(int index)
    {
        return bins != null && index < bins.Length ? bins[index] : null;
    }

    /// <summary>
    /// Returns null when no file has that name.
    /// </summary>
    public byte[] GetFileBinByName(string name)
    {
        if (names == null)
        {
            return null;
        }
        int index = System.Array.IndexOf(names, name);
        return index < 0 ? null : GetFileBin(index);
    }
}
