// Stand-in for UnityEngine.EventSystems: the UIBehaviour base and EventSystem's drag threshold.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public int pixelDragThreshold { get; set; } = 10;
	}
}
