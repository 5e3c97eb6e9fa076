// A plain stand-in for the Unity engine's UI, not the engine: components that hold their state,
// drawn by nothing.
namespace UnityEngine.UI {
	public class Text : Component {
		public string text = string.Empty;
	}

	public class InputField : Component {
		public string text = string.Empty;
		public bool interactable = true;
	}

	public class Button : Component {
		public bool interactable = true;
	}
}
