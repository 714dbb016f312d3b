using UnityEngine;

/// <summary>
/// One text file of a bundle (a JSON list of data files, a path map).
/// </summary>
public class TextFileHolder : ScriptableObject
{
    public string bin;
}
