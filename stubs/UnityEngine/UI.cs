// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems): the values that the scripts set and
// read, no drawing and no event system. A ScrollRect's drag moves its content by the pointer's delta.
namespace UnityEngine.UI {
	using UnityEngine.EventSystems;

	public class Graphic : MonoBehaviour {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Button : MonoBehaviour { }

	public class Shadow : MonoBehaviour {
		public Vector2 effectDistance;
	}

	public class ScrollRect : MonoBehaviour {
		public RectTransform content;

		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) => content.anchoredPosition += eventData.delta;
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 delta;
	}
}

namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		public bool blocksRaycasts = true;
	}
}
