using ObriTro;
using UnityEngine;

public class VNUIManager
{
    /// <summary>
    /// The in-game popups, in the order of VNManager's popup screens after NONE.
    /// </summary>
    public enum VNPopupScreen
    {
        NONE,
        JOURNAL,
        RELATIONSHIP
    }
}

/// <summary>
/// The side bar's "new" badges.
/// </summary>
public class VNSideBarScript : MonoBehaviour
{
    public GameObject NewJournalTextObject;
    public GameObject NewRelationshipTextObject;
}

/// <summary>
/// The in-game scene: the current chapter, the in-game popups and the side bar.
/// </summary>
public class VNManager : MonoBehaviour
{
    public static VNManager Instance;

    /// <summary>
    /// The name of each chapter from the first: the prologue, the chapter's character, then the epilogue.
    /// </summary>
    private static readonly string[] chapterNames = { "Prologue", "Hannah", "Zachary", "Marianne", "Rebecca", "Ashton", "Luke", "Epilogue" };

    public bool m_NewJournalFound;
    public bool m_NewRelationshipFound;
    public VNSideBarScript vnSideBarScript;

    [SerializeField] private GameObject[] m_PopupScreens;
    [SerializeField] private EndChapterShopController m_EndChapterShop;

    public string CurrentChapterName
    {
        get { return chapterNames[GameUtility.GetGamePlayer().currentChapter - 1]; }
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows that in-game popup and hides the others; NONE hides them all.
    /// </summary>
    public void ChangePopup(VNUIManager.VNPopupScreen screen)
    {
        for (int i = 0; i < m_PopupScreens.Length; i++)
        {
            m_PopupScreens[i].SetActive(i == (int)screen - 1);
        }
    }

    /// <summary>
    /// Plays the next chapter, or, while the store sells it (2 to 7) and it is locked, shows its
    /// end-of-chapter offer and stays in this chapter.
    /// </summary>
    public void handleNextChapter()
    {
        int next = GameUtility.GetGamePlayer().currentChapter + 1;
        if (next >= 2 && next <= 7 && !GameUtility.GetGameData().isDLCUnlocked(next.ToString()))
        {
            Instantiate(m_EndChapterShop).Init(next.ToString());
            return;
        }
        GameUtility.GetGamePlayer().currentChapter = next;
        Service.Get<SceneService>().VNSceneScreen();
    }
}
