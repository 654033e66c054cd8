// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshPro and TextMeshProUGUI holding their text as plain data.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		string m_text = "";

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
