/*
 * Lays out count copies of prefab in a 3-column grid inside content for a 640-unit-wide area. It
 * then sets content's height so the ScrollRect can scroll the whole grid. Subclasses override
 * OnInstantiateNode to fill each node, which receives a 1-based id. The build runs once; later
 * calls return early.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ralnezo
{
	public class UIList : MonoBehaviour
	{
		public GameObject prefab;
		public ScrollRect scrollRect;
		public GameObject content;

		//surplus
		public float paddingLeft = 34.0f;
		public float paddingRight = 34.0f;
		public float paddingTop = 34.0f;
		public float paddingBottom = 34.0f;

		bool bMakeList = false;

		public void MakeList(int count)
		{
			// The flag is set only after a completed build, so an early return on a null prefab
			// still lets a later call build the list.
			if (bMakeList)
				return;

			if (prefab == null)
				return;

			var columm = 3;
			var width = prefab.GetComponent<RectTransform>().rect.width;
			var height = prefab.GetComponent<RectTransform>().rect.height;
			// The padding fields are overwritten here, so their inspector values have no effect,
			// and paddingBottom becomes one item height.
			paddingLeft = 34.0f;
			paddingRight = 34.0f;
			paddingTop = 34.0f;
			paddingBottom = height;
			// The leftover width is split between the two column gaps, and the same gap is reused
			// between rows. Example: width 180 gives (640 - 608) / 2 = 16.
			var xGap = (640.0f - (width * columm + paddingLeft + paddingRight)) / (columm - 1);

			for (int i = 0; i < count; ++i)
			{
				var id = i + 1;
				var indexX = i % columm;
				var indexY = i / columm;
				var obj = GameObject.Instantiate(prefab, content.transform);
				// x starts at -320 plus the left padding and steps by width + gap; y steps down by
				// height + gap per row.
				obj.transform.localPosition = new Vector3(-320.0f + paddingLeft + indexX * (width + xGap)
													, -paddingTop + -indexY * (height + xGap), 0.0f);

				OnInstantiateNode(id, obj);
			}

			// For example, count 7 gives 3 rows.
			var lineCount = Mathf.CeilToInt((float)count / (float)columm);

			dcUtil.Log(count.ToString());
			dcUtil.Log(lineCount.ToString());

			// The content height is rows times item height, plus gaps between rows, plus top
			// padding and bottom padding (one item height).
			content.GetComponent<RectTransform>().sizeDelta = new Vector2(0.0f, height * lineCount + xGap * (lineCount - 1) + (paddingTop + paddingBottom));

			dcUtil.Log(content.GetComponent<RectTransform>().sizeDelta.ToString());
			bMakeList = true;
			
		}

		public virtual void OnInstantiateNode(int index, GameObject node)
		{

		}
	}
}
