/// <summary>
/// Despite the name, this is a singly linked list kept in ascending cost order through
/// nextListElem, so ExtractFirst returns the cheapest node.
/// </summary>
public class ModAIMinHeap
{

	ModAISearchNode listHead;

	public bool HasNext()
	{
		return listHead != null;
	}

	public void Add(ModAISearchNode item)
	{
		if (listHead == null)
		{
			listHead = item;
			return;
		}

		// The item goes in front of the head when it costs no more than the head.
		if (item.cost <= listHead.cost)
		{
			item.nextListElem = listHead;
			listHead = item;
			return;
		}

		var listPtr = listHead;
		// Equal costs go after the existing ones, so ties come out first-in, first-out.
		while (listPtr.nextListElem != null && listPtr.nextListElem.cost < item.cost)
		{
			listPtr = listPtr.nextListElem;
		}

		item.nextListElem = listPtr.nextListElem;
		listPtr.nextListElem = item;
	}

	/// <summary>
	/// The list must not be empty; check HasNext first.
	/// </summary>
	public ModAISearchNode ExtractFirst()
	{
		var node = listHead;
		listHead = listHead.nextListElem;
		return node;
	}
}
