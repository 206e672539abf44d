// Stand-in for the Mosframe UI plug-in's SessionContext: SessionState (unused) only holds a reference to one.
namespace Mosframe
{
	public class SessionContext
	{
	}
}
