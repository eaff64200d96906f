// Stand-in for the Unity engine's drawing and sound (UnityEngine). Nothing is drawn or played: these
// keep what the game sets so that it can be read back.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		public void RecalculateNormals ()
		{
		}

		public void RecalculateBounds ()
		{
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
	}

	public class Renderer : Component
	{
		public Material material = new Material ();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Canvas : Behaviour
	{
	}

	public enum ParticleSystemCurveMode
	{
		Constant, Curve, TwoCurves, TwoConstants
	}

	public class ParticleSystem : Component
	{
		public MinMaxCurve rate = new MinMaxCurve { constant = 10, constantMin = 10, constantMax = 10 };
		public bool isStopped;

		public EmissionModule emission => new EmissionModule { system = this };

		public void Stop ()
		{
			isStopped = true;
		}

		public struct EmissionModule
		{
			internal ParticleSystem system;

			// Writes back to its system, as the engine's module does.
			public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value; }
		}

		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin, constantMax, constant;
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}
}
