// Stand-in for UnityEngine.ScriptableObject: a data object that is not on a GameObject.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
