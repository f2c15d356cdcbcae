/*
 * Declares the handler signature for events carrying an SFCElementEventArgs.
 */
namespace PELTELOR.ElreVia.SFCObject
{
	public delegate void SFCElementEventHandler(object sender, SFCElementEventArgs e);
}
