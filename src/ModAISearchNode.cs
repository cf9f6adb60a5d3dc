/// <summary>
/// Search record holding a navigation node, two costs and two links. nextListElem chains it into
/// ModAIMinHeap's cost-sorted list.
/// </summary>
public class ModAISearchNode
{

	public ModAINavigation node;
	public float cost;
	public float pathCost;
	public ModAISearchNode next;
	public ModAISearchNode nextListElem;

	public ModAISearchNode(ModAINavigation node, float cost, float pathCost, ModAISearchNode next)
	{
		this.node = node;
		this.cost = cost;
		this.pathCost = pathCost;
		this.next = next;
	}
}
