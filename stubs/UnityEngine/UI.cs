// Stand-in for Unity's UI text: it only holds what would be drawn.
namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
	}
}
