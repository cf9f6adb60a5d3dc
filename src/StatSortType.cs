/// <summary>
/// Sort order, with Ascending as 0 and Descending as 1.
/// </summary>
public enum StatSortType{
Ascending, Descending}
