using System.Collections.Generic;

/// <summary>
/// The looks of one sex of a race: the hairstyles to choose from (&lt;hair&gt;&lt;MeshList .../&gt;).
/// </summary>
public class SexClass
{
    public class Part
    {
        public List<MeshClass> MeshList = new List<MeshClass>();
    }

    public Part hair = new Part();
}
