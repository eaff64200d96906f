// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems) and scene
// management (UnityEngine.SceneManagement). Nothing is drawn; a text's preferred width is
// estimated from its length and font size.
using System.Linq;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;

		public float preferredWidth => (text ?? string.Empty).Split ('\n').Max (line => line.Length) * fontSize * 0.5f;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}

	public class ScrollRect : Behaviour
	{
		public float horizontalNormalizedPosition;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown (PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp (PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		// Takes effect at the end of the frame.
		public static void LoadScene (string sceneName)
		{
			Engine.pendingScene = sceneName;
		}

		public static Scene GetActiveScene ()
		{
			return new Scene { name = Engine.activeScene };
		}
	}
}
