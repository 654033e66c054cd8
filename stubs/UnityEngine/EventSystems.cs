// Stand-in for UnityEngine.EventSystems: EventSystem's drag threshold.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public int pixelDragThreshold { get; set; } = 10;
	}
}
