using UnityEngine;
using UnityEngine.UI;

namespace DorteTro
{
	public class TextIDHelper : MonoBehaviour {
		public string textID;

		void OnEnable ()
		{
			UpdateText ();
			Language.OnLanguageChanged += UpdateText;
		}

		void OnDisable ()
		{
			Language.OnLanguageChanged -= UpdateText;
		}

		void UpdateText ()
		{
			if (textID == null || textID == string.Empty) {
				return;
			}

			Text textElement = FindUIText ();
			if (textElement != null) {
				textElement.text = Language.GetText (textID);
			}
		}

		private Text FindUIText()
		{
			//check children first in most cases Text element
			//is below this one as it's useful to wrap it in a button element for example
			Text textElement = GetComponentInChildren<Text>();
			//use a Text element on this object if there's no child element
			if (textElement == null) {
				textElement = GetComponent<Text> ();
			}
			return textElement;
		}
	}
}
