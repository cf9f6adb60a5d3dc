/*
 * Four prefab variants; an unset field defaults to PREFAB_PROXY, value zero.
 */
namespace WELLAVIO.Net
{
	public enum PrefabType
	{
		PREFAB_PROXY,
		PREFAB_OWNER,
		PREFAB_HOST,
		PREFAB_DEDICATED
	}
}
