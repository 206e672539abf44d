// Stand-in for UnityEngine.Renderer and UnityEngine.Animator: plain components (no rendering, no animation).
namespace UnityEngine
{
	public class Renderer : Component { }

	public class Animator : Behaviour { }
}
