using UnityEngine;

/// <summary>The component on a scene's config object (the root of SceneRoot_NAME_config); it carries no data.</summary>
public class SceneConfig : MonoBehaviour
{
}
