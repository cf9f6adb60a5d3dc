/*
 * Parameterless callback, so handlers are passed no slot values.
 */
namespace WELLAVIO.Net
{
	public delegate void SlotsChangedEventHandler();
}
