// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity engine). Nothing is drawn: a material
// keeps its shader, colour and main texture; Shader.Find gives one blank shader per name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (!_shaders.TryGetValue(name, out Shader shader) || shader == null)
				_shaders[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Material : Object
	{
		[SerializeField] private Shader _shader;
		[SerializeField] private Color _color = Color.white;
		[SerializeField] private Texture _mainTexture;

		// For the engine's loaders (blank or serialized materials).
		internal Material() { }

		public Material(Shader shader)
		{
			_shader = shader;
			_color = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader
		{
			get => _shader ?? (_shader = Shader.Find("Default"));
			set => _shader = value;
		}

		public Color color
		{
			get => _color;
			set => _color = value;
		}

		public Texture mainTexture
		{
			get => _mainTexture;
			set => _mainTexture = value;
		}

		public void CopyPropertiesFromMaterial(Material m)
		{
			_shader = m._shader;
			_color = m._color;
			_mainTexture = m._mainTexture;
		}
	}
}
