/*
 * Declares the graph a cost-based search walks: node count, neighbours of a node, blocked nodes,
 * and G and H costs between nodes.
 */
namespace SimpleAI.Navigation
{
    public interface IPlanningWorld
    {
        // 有效的邻居数
        int GetNeighbors(int index, ref int[] neighbors);

        // 节点总数
        int GetNumNodes();

        // 得到启发值
        float GetHCost(int startNodeIndex, int destNodeIndex);

        // 得到G值
        float GetGCost(int startNodeIndex, int destNodeIndex);

        bool IsNodeBlocked(int index);
    }
}
