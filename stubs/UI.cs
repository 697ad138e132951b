// Stand-in for Unity's UI package (UnityEngine.UI, and the UnityEngine.U2D namespace the game names):
// only the members the game calls.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.U2D
{
    /// <summary>Only here so that the namespace exists.</summary>
    public class SpriteAtlas : Object { }
}
