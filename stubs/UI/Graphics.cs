// Stand-in for Unity's UI widgets (UnityEngine.UI Graphic, Text, Image, Button; Canvas, CanvasGroup), written from the game's calls: plain holders of the values set.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems {
	/// <summary>Base of the UI components.</summary>
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}

	public class Text : Graphic {
		public virtual string text { get; set; } = "";
	}

	public class Image : Graphic {
		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		float m_FillAmount = 1f;
	}

	public class Selectable : UIBehaviour {
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable { }
}

namespace UnityEngine {
	public sealed class Canvas : Behaviour {
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasGroup : Behaviour {
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		float m_Alpha = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
