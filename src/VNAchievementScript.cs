/*
 * Rebuilds the achievements panel on each Init call: the rows made by the last call are destroyed
 * and forgotten, then each achievement in the game's achievement data gets a copy of the row
 * template, shown with the achievement's name and locked or unlocked according to whether the game
 * data records that id as unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The extras' achievements panel: one row for every achievement, locked until it is unlocked.
/// </summary>
public class VNAchievementScript : MonoBehaviour
{
    [SerializeField] private UnlockableButtonScript m_RowTemplate;
    [SerializeField] private RectTransform m_Rows;
    private readonly List<GameObject> m_CurrentRows = new List<GameObject>();

    public void Init()
    {
        foreach (GameObject row in m_CurrentRows)
        {
            Destroy(row);
        }
        m_CurrentRows.Clear();
        foreach (VNAchievement achievement in GameUtility.GetAchivementsData().achievements)
        {
            UnlockableButtonScript row = Instantiate(m_RowTemplate);
            row.gameObject.SetActive(true);
            // Passing false keeps the row's own layout values instead of its world position when
            // it joins the list.
            row.transform.SetParent(m_Rows, false);
            row.GetComponentInChildren<Text>().text = achievement.name;
            row.CheckToUnlock(GameUtility.GetGameData().isAchivementUnlocked(achievement.id));
            m_CurrentRows.Add(row.gameObject);
        }
    }
}
