using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resets the toggles under this object so only the default one is on.
/// </summary>
public class JournalDefaultButtonScript : MonoBehaviour {

	[SerializeField] private Toggle toggleDefault;
	// Use this for initialization
	void Start () {
		toggleDefault.isOn = true;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ToggleDefault() {

		Toggle[] toggles = GetComponentsInChildren<Toggle>();

		foreach (var item in toggles) {
			item.isOn = false;
		}
		// Set after clearing all, so the default ends up on even if it is among them.
		toggleDefault.isOn = true;
	}
}
