/*
 * Fills a timeline header's title, month and day labels and shows or hides its new-entry marker,
 * as the journal controller sets them.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalTimelineHeader : MonoBehaviour {
	[SerializeField] private Text m_Title;
	[SerializeField] private Text m_MonthText;
	[SerializeField] private Text m_DayText;
	[SerializeField] private GameObject m_NewIndicator;

	public void SetTitle(string title) {
		m_Title.text = title;
	}

	public void SetMonthText(string month) {
		m_MonthText.text = month;
	}

	public void SetDayText(string day) {
		m_DayText.text = day;
	}

	/// <summary>
	/// Toggles the marker's whole GameObject, so hiding it also hides its children.
	/// </summary>
	public void SetNewIndicatorActive(bool value) {
		m_NewIndicator.gameObject.SetActive (value);
	}
}
