// Stand-in for UnityEngine.UI.Text (Unity UI): a label that keeps its text; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		[SerializeField] private string _text = string.Empty;

		public string text
		{
			get => _text;
			set => _text = value;
		}
	}
}
