/*
 * Copies texts from a save slot into display labels through their I18NUI components.
 * ChangeSavePointNumber shows an empty label for empty text and the start label for "0". For any
 * other value it shows the number after the save-point label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowCurrentSaveFileScene : MonoBehaviour {
	public GameObject showTextObj;
	public Text number;
	public Text savePointText;
	public Text savePointNumber;
	
	public void ChangeShowText (Text text) {
		showTextObj.GetComponent<I18NUI> ().setText (text.text);
	}
	public void ChangeSavePointNumber (Text text)
	{
		if (string.IsNullOrEmpty (text.text))
		{
			savePointText.GetComponent<I18NUI> ().setText (string.Empty);
		}
		else
		{
			savePointText.GetComponent<I18NUI> ().setText ("存档点");
		}
		// This check runs after the first branch, so "0" also clears the label set there.
		if (text.text == "0")
		{
			number.GetComponent<I18NUI> ().setText ("开始");
			savePointText.GetComponent<I18NUI> ().setText (string.Empty);
		} else
		{
			number.GetComponent<I18NUI> ().setText (text.text);
		}
		savePointNumber.GetComponent<I18NUI> ().setText (savePointText.text + " " + number.text);
	}
}
