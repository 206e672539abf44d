// Stand-in for UnityEngine.AudioClip: a named asset with no sample data.
namespace UnityEngine
{
	public class AudioClip : Object { }
}
