// Stand-in for the Unity engine's rendering (UnityEngine): renderers, text meshes and cameras as plain state; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        /// The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? allCameras.FirstOrDefault();
        public static Camera[] allCameras => Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
    }
}
