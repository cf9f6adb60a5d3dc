namespace WELLAVIO.Net
{
	/// <summary>
	/// A prefab that peers may create over the network, registered with NetSystem by name.
	/// runTimeCreated marks prefabs added while the game runs (mod prefabs), which
	/// NetSystem.ClearRunTimePrefabs removes again.
	/// </summary>
	public class NetPrefabDefinition
	{
		public string prefab_name;
		public bool runTimeCreated;
	}
}
