using UnityEngine;
using UnityEngine.UI;

public class JournalTextColorChanger : MonoBehaviour {

	public Text text;
	public Toggle toggle;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// On shows white text; off shows a muted brown.
	/// </summary>
	public void Switcher() {
		if (toggle.isOn) {
			text.color = Color.white;
		} else {
			text.color = new Color (0.498f, 0.424f, 0.376f);
		}
	}
}
