using ObriTro;
using UnityEngine;

public class VNCreditsCanvas : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Close() {
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
        // Closes every open popup, not just this canvas.
        Service.Get<PopupService>().CloseAllPopups();
	}
}
