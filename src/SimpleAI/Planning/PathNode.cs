namespace SimpleAI.Planning
{
    /// <summary>
    /// A node of a planned path.
    /// </summary>
    public class PathNode
    {
    }
}
