/*
 * Unlocked buttons show at full opacity and take input; locked ones fade to 25% alpha and block
 * both interaction and raycasts.
 */
using UnityEngine;

public class UnlockableButtonScript : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup m_CanvasGroup;

	public void CheckToUnlock(bool _ToUnlock)
	{
		if (_ToUnlock) {
			m_CanvasGroup.alpha 			= 1.0f;
			m_CanvasGroup.interactable 		= true;
			m_CanvasGroup.blocksRaycasts 	= true;
		} else {
			m_CanvasGroup.alpha 			= 0.25f;
			m_CanvasGroup.interactable 		= false;
			m_CanvasGroup.blocksRaycasts 	= false;
		}
	}
}
