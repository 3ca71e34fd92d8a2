// Stand-in for UnityEngine.TextAsset (Unity engine): a text or binary file under Resources
// (<path>.xml, .txt or .bytes; see Resources.LoadFile).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];

		public string text => Encoding.UTF8.GetString(m_bytes);

		public byte[] bytes => m_bytes;
	}
}
