// Stand-in for Unity's UI (UnityEngine.UI), not Unity's code: a Text holds its text, an Image is shown while enabled.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
	}
}
