// Stand-in for the Unity engine: the UI and event system types (UnityEngine.UI.Text, Canvas, raycasts that find nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
	}
	public class Text : Graphic
	{
		public string text = "";
	}
	public class GraphicRaycaster : EventSystems.BaseRaycaster
	{
		public override void Raycast(EventSystems.PointerEventData eventData, List<EventSystems.RaycastResult> resultAppendList) { }
	}
}

namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public abstract class BaseRaycaster : MonoBehaviour
	{
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}

	// No raycasters are registered, so a raycast finds nothing.
	public class EventSystem : MonoBehaviour
	{
		static EventSystem shared;
		public static EventSystem current
		{
			get { return shared ??= new EventSystem(); }
		}
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
	}
}
