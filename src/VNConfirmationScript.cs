/*
 * Drives a yes/no confirmation popup: Init fills in the question, optional button labels and the
 * callbacks, and each button handler plays the click sound, closes the topmost popup and then runs
 * its stored callback, if any.
 */
using ObriTro;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

public class VNConfirmationScript : MonoBehaviour {

	[SerializeField] private GameObject m_questionText;
	[SerializeField] private Text m_ButtonTextYes;
	[SerializeField] private Text m_ButtonTextNo;


	private BELRENEXAction onYes;
	private BELRENEXAction onNo;

	/// <summary>
	/// Callbacks default to null, so a button with no action only closes the popup; a label is
	/// replaced only when both the new text and its label component are present, otherwise the
	/// prefab's label stays.
	/// </summary>
	public void Init( string message, BELRENEXAction yesAction = null, BELRENEXAction noAction = null, string buttonTextYes = null, string buttonTextNo = null ) {
		m_questionText.GetComponent<Text>( ).text = message;

		onYes = yesAction;
		onNo = noAction;

		if ( buttonTextYes != null && m_ButtonTextYes != null ) {
			m_ButtonTextYes.text = buttonTextYes;
		}

		if ( buttonTextNo != null && m_ButtonTextNo != null ) {
			m_ButtonTextNo.text = buttonTextNo;
		}
	}

	// Update is called once per frame
	void Update () {
        
	}

	public void Yes() {
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
        Service.Get<PopupService>().CloseTopestPopup( );

		if ( onYes != null ) {
			onYes.InvokeEvent();
		}
	}


	public void Cancel() {
        Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
        Service.Get<PopupService>().CloseTopestPopup( );


		if ( onNo != null ) {
			onNo.InvokeEvent( );
		}
	}

	

}
