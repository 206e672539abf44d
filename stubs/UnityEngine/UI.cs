// Stand-in for the UnityEngine.UI namespace: the code only names it in using directives; no UI type is used.
namespace UnityEngine.UI
{
	internal static class UINamespace
	{
	}
}
