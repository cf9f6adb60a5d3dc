/// <summary>
/// One entry of a loot table: the item and its weight, the chance of being picked against the
/// other entries' weights.
/// </summary>
public class LootTableItem<T>
{
    public T item;
    public int weight;

    public LootTableItem(T item, int weight)
    {
        this.item = item;
        this.weight = weight;
    }
}
