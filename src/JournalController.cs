using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the journal by section (Timeline, EMansion, Profiles); only one section is built at a
/// time, and its spawned UI is tracked in m_CurrentSpreadContents so it can be destroyed on every
/// page change.
/// </summary>
public class JournalController : MonoBehaviour {

	/// <summary>
	/// Never assigned in this class, so it stays null unless set elsewhere.
	/// </summary>
	public static JournalController m_JournalController;				//A Singleton of this object

	[Header("Journal Transition Settings")]
	[SerializeField]
	[Tooltip("Journal CanvasGroup")]
	private CanvasGroup m_CanvasGroup;									//Controls visibility of every UIs within Journal Panel
	[SerializeField]
	[Tooltip("Controls fade speed and visibility when moving between pages")]
	private float m_FadeTime;											//duration in which it takes to finish fading speed (follow tween speed)

	[SerializeField]
	[Tooltip("Journal Section Buttons that control journal content")]
	private GameObject[] m_JournalSectionControls;						//parent transform that holds controls buttons
	[SerializeField]
	[Tooltip("Journal side buttons that navigate within journal package pages")]
	private GameObject[] m_JournalSequenceButtons;                      //parent transform that holds sequence buttons
	[SerializeField]
	[Tooltip("Left and Right frame where content are placed")]
	private RectTransform[] m_JournalSides;                             //The 2 rect transform of the right and left page

	[Header("Journal Content Prefabs")]
	[SerializeField]
	[Tooltip("Prefab of Timeline journal content showing text")]
	private GameObject[] m_JournalContents;                             //prefabs used for instantiation
	[SerializeField]
	[Tooltip("Prefab of Timeline journal content showing images")]
	private GameObject m_JournalImage;									//prefab of Timeline journal content showing images
	[SerializeField]
	[Tooltip("Prefab of Ermengarde Mansion page spread")]
	private GameObject m_EMansionContainer;								//prefab of Ermengarde Mansion page spread
	[SerializeField]
	[Tooltip("Prefab of Ermengarde Mansion page content with images")]
	private GameObject m_EMansionImage;									//prefab of Ermengarde Mansion page content with images
	[SerializeField]
	[Tooltip("Prefab of Ermengarde Mansion page content with texts")]
	private GameObject m_EMansionText;                                  //prefab of Ermengarde Mansion page content with texts

	[SerializeField]
	[Tooltip("Prefab of Profile journal content showing portrait images")]
	private GameObject m_ProfilePortrait;								//prefab of Profile journal content showing portrait images
	[SerializeField]
	[Tooltip("Prefab of Profile journal content showing name text")]
	private GameObject m_ProfileName;									//prefab of Profile journal content showing name text
	[SerializeField]
	[Tooltip("Prefab of Profile journal content showing bio texts")]
	private GameObject m_ProfileBio;									//prefab of Profile journal content showing bio texts
	[SerializeField]
	[Tooltip("Prefab of Profile journal content showing description texts")]
	private GameObject m_ProfileDesc;									//prefab of Profile journal content showing description texts
	[SerializeField]
	[Tooltip("Prefab of Profile journal content showing footer image")]
	private GameObject m_ProfileFoot;                                   //prefab of Profile journal content showing footer image

	[Header("Misc. Graphical Components")]
	[SerializeField]
	[Tooltip("Animation component of the journal's page flip transition")]
	private GameObject m_PageFlip;										//Animation components of the journal's page flip transition
	[SerializeField]
	[Tooltip("Animation component of the journal's bookmarks transition")]
	private GameObject m_BookMark;										//Animation components of the journal's bookmarks transition
	[SerializeField]
	[Tooltip("New Indicators for Journal Sections")]
	private GameObject[] m_SectionNewTexts;                             //Catching newly unlocked journal entries
	[SerializeField]
	[Tooltip("New Indicators for each Timeline Pages")]
	private GameObject[] m_TimelineNewTexts;                            //Catching newly unlocked journal entries
	[SerializeField]
	[Tooltip("New Indicators for each Profile Pages")]
	private GameObject[] m_ProfileNewTexts;                             //Catching newly unlocked journal entries

	private IList<int> m_UnlockedPages;
    /// <summary>
    /// Starts at TotalSections so the first LoadJournalSection(0) differs from the current section
    /// and really builds the Timeline.
    /// </summary>
    private JournalSections m_CurrentSection = JournalSections.TotalSections;
    /// <summary>
    /// Spread numbers start at 1 once a section is opened; ChangePage moves it and leftPage is
    /// always m_CurrentSpread - 1, so spread 3 shows unlocked page index 2.
    /// </summary>
    private int m_CurrentSpread = 0;													//Controls the current page spread within a package
	private List<GameObject> m_CurrentSpreadContents = new List<GameObject>();			//Holds created UIs, as if it is inventory of current page spread
	private int m_CurrentProfile = 0;													//Variable holder for which profile is currently opened

	private int m_CurrentTab = 0;
	private int m_CurrentPackage = 0;

	private int leftPage = 0;
	private int rightPage = 1;
	private string headerString;
	
	/// <summary>
	/// Set at the end of Start so OnEnable does not rebuild before Start has run once.
	/// </summary>
	private bool m_isInitiated;															//Protection from different flags in scene loadings
	/// <summary>
	/// While true, section, timeline and profile switches are ignored until TransitionContent
	/// finishes.
	/// </summary>
	private bool m_isTransitioning;														//Protection from pressing buttons successively

	/// <summary>
	/// Keyed by unlocked page id; entries are added as false in OpenJournalPackage and flipped to
	/// true when the page is displayed, so the indexer in DisplayJournalPageContent needs the key
	/// added first.
	/// </summary>
	private Dictionary<int, bool> m_TimelineUnlocked = new Dictionary<int, bool>();
	/// <summary>
	/// -1 means no timeline is selected; -2 is a temporary guard used while toggles are reset.
	/// </summary>
	private int m_CurrentTimeline = -1;													//Controls the selected Timeline Tab
	private Dictionary<int, string> m_TimelineContents = new Dictionary<int, string>(); //Header text for each Timeline Pages
	private List<string[]> m_HeaderContents = new List<string[]>();                     //Header text for each Timeline Pages

	/// <summary>
	/// Indices 0-2 fill the left page and 3-5 the right page of the EMansion spread, so at most six
	/// unlocked pages are shown.
	/// </summary>
	private int[] sets = {0,1,2,3,4,5};													//To be used in EMansion for iterations

	private bool m_bypassSound;															//Disables sound while initiating

	private VNJournalData m_journalData;
	
	/// <summary>
	/// Initialization for this script
	/// </summary>
	void Start(){

		// Headers must exist before LoadJournalSection(0) reaches CreateMobileHeader, which
		// indexes m_HeaderContents by package.
		InitiateTimelineContents ();

		foreach (GameObject obj in m_JournalContents) {
			obj.SetActive (false);
		}

		// Keeps the first timeline open silent; OpenTimeline clears this flag after one use.
		m_bypassSound = true;
		LoadJournalSection(0);
		m_CanvasGroup.GetComponent<TweenFade>().fadeTime = m_FadeTime;
		m_CanvasGroup.GetComponent<TweenFade>().defaultFadeTime = m_FadeTime;
		m_isInitiated = true;
	}

	void Awake() {
		// Fetched in Awake so the data is ready before Start or OnEnable build any page.
		m_journalData = GameUtility.GetJournalData ();
	}

	/// <summary>
	/// Reloads the current section when the journal is shown again
	/// </summary>
	void OnEnable () {
		if (m_isInitiated) {
			m_bypassSound = true;
			// The cast value equals m_CurrentSection, so LoadJournalSection's guard skips the
			// rebuild; only the indicators below are refreshed.
			LoadJournalSection ((int)m_CurrentSection);
			SetNewIndicators ();
		}
	}

	/// <summary>
	/// Catch unseen elements
	/// </summary>
	private void SetNewIndicators() {
		// Tab index i is 0 Timeline, 1 EMansion, 2 Profiles; the player's entry category is i + 1.
		// m_SectionNewTexts needs at least as many slots as tabs.
		for (int i = 0; i < m_journalData.VNJournalTabs.Count; i++) {
			if (m_SectionNewTexts [i] == null)
				continue;
			m_SectionNewTexts [i].SetActive (false);
			for (int j = 0; j < m_journalData.VNJournalTabs [i].VNJournalPackages.Count; j++) {
				// Timeline and Profile markers are per package, so m_TimelineNewTexts and
				// m_ProfileNewTexts need one element per package of their tab.
				if (i == 0) {
					m_TimelineNewTexts [j].SetActive (false);
				}
				else if (i == 2) {
					m_ProfileNewTexts [j].SetActive (false);

					// Profiles are marked new by package id, not page id.
					if (GameUtility.GetGamePlayer ().IsJournalEntryNew (m_journalData.VNJournalTabs [i].VNJournalPackages [j].id, i + 1)) {
						m_ProfileNewTexts [j].SetActive (true);
						m_SectionNewTexts [i].SetActive (true);
					}
				}
				for (int k = 0; k < m_journalData.VNJournalTabs [i].VNJournalPackages [j].VNJournalPages.Count; k++) {
					// Profiles skip the per-page scan; their new state was checked by package
					// above.
					if (i == 2){
						break;
					}

					if(GameUtility.GetGamePlayer ().IsJournalEntryNew (m_journalData.VNJournalTabs [i].VNJournalPackages [j].VNJournalPages [k].id, i + 1)){
						if(i == 0){
							m_TimelineNewTexts [j].SetActive (true);
							m_SectionNewTexts [i].SetActive (true);
						} else if (i == 1) {
							m_SectionNewTexts [i].SetActive (true);
						}
					}
				}

			}
		}
	}

	/// <summary>
	/// Opens the specific journal section according to buttons
	/// </summary>
	/// <param name="_WhichSection">Which journal section to show.</param>
	public void LoadJournalSection(int _WhichSection){

        // Reopening the current section, or any press during a transition, is ignored.
        if (_WhichSection != (int)m_CurrentSection && !m_isTransitioning)
        {
			// Destroys the previous section's UI before the new one is built.
			ClearJournalContentObjects();

			switch ((JournalSections)_WhichSection){
            case (JournalSections.Timeline):
					// -2 makes the OpenTimeline call triggered by the toggle reset return early,
					// so the timeline is not opened twice; -1 then lets OpenTimeline(0) proceed.
					m_CurrentTimeline = -2;
					m_JournalSectionControls[_WhichSection].GetComponent<JournalDefaultButtonScript>().ToggleDefault();
					m_CurrentTimeline = -1;
					OpenTimeline(0);
					break;
                
            case (JournalSections.EMansion):
					ObriTro.Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
					OpenEMansion (0);
					break;
                
            case (JournalSections.Profiles):
					m_CurrentProfile = -1;
					m_JournalSectionControls[_WhichSection].GetComponent<JournalDefaultButtonScript>().ToggleDefault();
					OpenProfile (0);
					break;
			}
            // Recorded after the switch, so the open methods above still see the previous section.
            m_CurrentSection = (JournalSections)_WhichSection;
            // Only the chosen section's control group stays visible.
            foreach (GameObject obj in m_JournalSectionControls) {
                obj.SetActive(false);
            }
            m_JournalSectionControls[_WhichSection].SetActive(true);
        }
	}

	/// <summary>
	/// Holds transition functions wrapped in a single coroutine
	/// </summary>
	/// <param name="_Action">The Action method to trigger after a transition</param>
	private IEnumerator TransitionContent (UnityEngine.Events.UnityAction _Action, bool m_isReverse) {

		//Journal Panel CanvasGroup blocks raycast
		m_CanvasGroup.blocksRaycasts = false;
		//disables buttons on bookmarks
		m_isTransitioning = true;

		//Turns tween graphics off
		ControlFade (false);
		//Wait before transitioning the next items
		yield return new WaitForSeconds(m_FadeTime + 0.05f);

		//Plays the sound
		ObriTro.Service.Get<SoundService>().PlayOneShot("PageFlipSFX");
		//Animates
		PageFlipControl (m_isReverse);
		//Wait before transitioning to the next items
		yield return new WaitForSeconds(0.5f);

		//Transitions to the page that is supposed to open
		_Action();

		//Turns tween graphics on
		ControlFade (true);
		//Wait before transitioning the next items
		yield return new WaitForSeconds(m_FadeTime + 0.05f);

		//Allows other button presses
		m_isTransitioning = false;
		//Journal Panel CanvasGroup allows raycast
		m_CanvasGroup.blocksRaycasts = true;

		yield return null;
	}

	//MouseOver event listener
	public void OnMouseEnter(){
		ObriTro.Service.Get<SoundService> ().PlayOneShot ("MouseHoverButton", null, 0.35f, 1f);
	}

	/// <summary>
	/// Close button action.
	/// </summary>
	public void CloseJournal() {
		VNManager.Instance.ChangePopup (VNUIManager.VNPopupScreen.NONE);
		ObriTro.Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
	}

	private void CreateHeader(string headerContent, JournalSides journalSide, bool isNew) {
		GameObject header = Instantiate (m_JournalContents [1]);
		header.SetActive (true);
		header.transform.SetParent (m_JournalSides[(int)journalSide], false);
		JournalTimelineHeader t = header.GetComponent<JournalTimelineHeader> ();
		t.SetTitle (headerContent);
		t.SetNewIndicatorActive (isNew);
		m_CurrentSpreadContents.Add (header);
	}
	/// <summary>
	/// Unlike CreateHeader this reuses the m_JournalContents[1] prefab object itself, not a copy,
	/// and relies on ClearJournalContentObjects hiding it again. The index must be below 17, the
	/// number of header rows.
	/// </summary>
	private void CreateMobileHeader(int headerContentIndex, bool isNew) {
		GameObject header = m_JournalContents [1];
		header.SetActive (true);
		JournalTimelineHeader t = header.GetComponent<JournalTimelineHeader> ();
		t.SetTitle (m_HeaderContents[headerContentIndex][0]);
		t.SetMonthText (m_HeaderContents[headerContentIndex][1]);
		t.SetDayText (m_HeaderContents[headerContentIndex][2]);
		t.SetNewIndicatorActive (isNew);
	}

	/// <summary>
	/// Controls visibility of page/sequencing controls depending on the situation
	/// </summary>
	private void MinUnlockedChecker () {
		if (m_UnlockedPages == null) {
			SetControlsVisibility (false, false, false);
        }
		else if (m_CurrentSpread == 1 && m_UnlockedPages.Count <= 1) {
			SetControlsVisibility (false, false, false);
        }
    else if (m_CurrentSpread == 1 && m_CurrentTab == 1 && m_UnlockedPages.Count <= 6) {
      SetControlsVisibility (false, false, false);
    }
		else if (m_CurrentTab == 2) {	//For Profiles
			SetControlsVisibility (false, false, false);
		}
		else {
			// On the first spread only Next is shown; Previous stays hidden.
			SetControlsVisibility (true, false, false);
		}
	}

    #region Shared Actions

    /// <summary>
    /// Loads specified timeline & swaps toggle
    /// </summary>
    /// <param name="_timeline">Timeline.</param>
    public void OpenTimeline(int _timeline) {
		// Timeline and profiles use no top offset; EMansion uses 50.
		this.ResizeJournalContentRect (0);
		//Execute action if page is previously turned on.
		if (m_CurrentTimeline == -2)
			return;

		// Reselecting the open timeline does nothing.
		if (_timeline != m_CurrentTimeline && !m_isTransitioning) {
            m_CurrentSpread = 1;
			leftPage = 0;
			rightPage = 1;
            MinUnlockedChecker();

			if (!m_bypassSound) {
				ObriTro.Service.Get<SoundService>().PlayOneShot("MouseButtonClick");
			}
			else
				m_bypassSound = false;

            m_CurrentTimeline = _timeline;
			ClearJournalContentObjects ();
			OpenTimelineTab(m_CurrentTimeline); 
		}
	}

	/** Ermengarde Mansion **/
	/// <summary>
	/// Loads Ermegarde Mansion content
	/// </summary>
	/// <param name="_GetSpread">Specified Spread to openNormally 0</param>
	public void OpenEMansion(int _GetSpread) {
		//Content spacing
		this.ResizeJournalContentRect (50);

		m_CurrentSpread = 1;
		leftPage = 0;
		rightPage = 1;
		MinUnlockedChecker();
		ClearJournalContentObjects ();

		CreateHeader ("Ermengarde Mansion", JournalSides.Left, false);
		CreateHeader ("Ermengarde Mansion", JournalSides.Right, false);
		headerString = "Ermengarde Mansion";
		OpenEMansionTab(0);
	}

	/// <summary>
	/// Opens a Profile Page.
	/// </summary>
	/// <param name="_WhoseProfile">Whose profile.</param>
	public void OpenProfile(int _WhoseProfile)
	{
		this.ResizeJournalContentRect (0);
		m_CurrentSpread = 1;
		leftPage = 0;
		rightPage = 1;
		MinUnlockedChecker();

		// Reselecting the open profile does nothing; LoadJournalSection resets it to -1 so that
		// profile 0 opens.
		if (_WhoseProfile != m_CurrentProfile && !m_isTransitioning)
		{
			//Update our profile flag
			m_CurrentProfile = _WhoseProfile;

			//Play sound
			ObriTro.Service.Get<SoundService>().PlayOneShot("MouseButtonClick");

			//Clear Journal Content
			ClearJournalContentObjects();

			//Create Profile UI
			OpenProfileTab (m_CurrentProfile);
		}
	}

    #endregion

    #region Page Sequencing
    /// <summary>
    /// Changes spreads either by going next or by going back.
    /// </summary>
    /// <param name="_isNext">If set to <c>true</c> next spread.</param>
    public void ChangePage(bool _isNext) {
		// Holds the count of unlocked pages for the current tab, so reaching it means the last
		// spread; e.g. with 3 pages, spread 3 hides Next.
		float maxPages = m_UnlockedPages.Count;

		if (_isNext) {
            m_CurrentSpread++;
			leftPage = m_CurrentSpread - 1;
            // Spread and leftPage change at once, but content is rebuilt only inside the delayed
            // action, after the fade-out.
            if (m_CurrentSpread == 1 && m_UnlockedPages.Count > 1)
            {
                StartCoroutine(TransitionContent(delegate { SetControlsVisibility(true, false, true); }, false));
            }
            else if (m_CurrentSpread == maxPages)
            {
                StartCoroutine(TransitionContent(delegate { SetControlsVisibility(false, true, true); }, false));
            }
            else
            {
                StartCoroutine(TransitionContent(delegate { SetControlsVisibility(true, true, true); }, false));
            }
        }
		else {
            m_CurrentSpread--;
			leftPage = m_CurrentSpread - 1;
			if (m_CurrentSpread == 1 && m_UnlockedPages.Count > 1) {
				StartCoroutine(TransitionContent(delegate { SetControlsVisibility(true, false, true); }, true));
			}
			else if (m_CurrentSpread == maxPages)
			{
                StartCoroutine(TransitionContent(delegate { SetControlsVisibility(false, true, true); }, true));
            }
            else
            {
                StartCoroutine(TransitionContent(delegate { SetControlsVisibility(true, true, true); }, true));
            }
        }
	}

	/// <summary>
	/// When clearJournalContent is true the current package is rebuilt from m_CurrentTab and
	/// m_CurrentPackage before the buttons are set; index 1 is Next and 0 is Previous.
	/// </summary>
	private void SetControlsVisibility (bool isNextButtonVisible, bool isPrevButtonVisible, bool clearJournalContent) {
		if (clearJournalContent) {

			ClearJournalContentObjects ();
			OpenJournalPackage ((JournalSections)m_CurrentTab, m_CurrentPackage);

			m_JournalSequenceButtons [1].SetActive (isNextButtonVisible);
			m_JournalSequenceButtons [0].SetActive (isPrevButtonVisible);
		} 
		else {
			m_JournalSequenceButtons [1].SetActive (isNextButtonVisible);
			m_JournalSequenceButtons [0].SetActive (isPrevButtonVisible);
		}
	}
	#endregion

	#region AUXILIARIES

	private void InitiateTimelineContents () {
		//Timeline Header Contents ( NULL contents are not included in Unlocked Page count )
		m_HeaderContents.Add (new string[] {"Monday", "OCT", "17"});
		m_HeaderContents.Add (new string[] {"Tuesday", "OCT", "18"});
		m_HeaderContents.Add (new string[] {"Wednesday", "OCT", "19"});
		m_HeaderContents.Add (new string[] {"Thursday", "OCT", "20"});
		m_HeaderContents.Add (new string[] {"Friday", "OCT", "21"});
		m_HeaderContents.Add (new string[] {"Saturday", "OCT", "22"});
		m_HeaderContents.Add (new string[] {"Sunday", "OCT", "23"});
		m_HeaderContents.Add (new string[] {"Monday", "OCT", "24"});
		m_HeaderContents.Add (new string[] {"Tuesday", "OCT", "25"});
		m_HeaderContents.Add (new string[] {"Wednesday", "OCT", "26"});
		m_HeaderContents.Add (new string[] {"Thursday", "OCT", "27"});
		m_HeaderContents.Add (new string[] {"Friday", "OCT", "28"});
		m_HeaderContents.Add (new string[] {"Saturday", "OCT", "29"});
		m_HeaderContents.Add (new string[] {"Sunday", "OCT", "30"});
		m_HeaderContents.Add (new string[] {"Monday", "OCT", "31"});
		m_HeaderContents.Add (new string[] {"Tuesday", "NOV", "1"});
		m_HeaderContents.Add (new string[] {"Wednesday", "NOV", "2"});
	}
	/// <summary>
	/// Clears the journal content objects.
	/// </summary>
	private void ClearJournalContentObjects () {
		//Destroy every created objects
		foreach (GameObject t in m_CurrentSpreadContents) {
			Destroy (t);
		}
		//Clear reference list
		m_CurrentSpreadContents.Clear ();
		// Hides the shared header object that CreateMobileHeader shows in place.
		m_JournalContents [1].SetActive (false);
	}
    
	/// <summary>
	/// Changes CanvasGroup visibility through tweening depending on the given flag
	/// </summary>
	/// <param name="isInverse">If set to <c>true</c> is inverse.</param>
	private void ControlFade (bool isInverse) {
		TweenFade fadeComponent = m_CanvasGroup.GetComponent<TweenFade>();
		TweenFade bookComponent = m_BookMark.GetComponent<TweenFade>();

		TweenFade specificComponent;

		// Timeline controls also stop taking clicks while faded; profile controls only fade.
		if (m_CurrentTab == 0) {
			specificComponent = m_JournalSectionControls [m_CurrentTab].GetComponent<TweenFade> ();
			CanvasGroup tempCanvasGroup = m_JournalSectionControls [m_CurrentTab].GetComponent<CanvasGroup> ();
			specificComponent.isInverse = isInverse;
			specificComponent.enabled = true;
			tempCanvasGroup.blocksRaycasts = isInverse;
		} else if (m_CurrentTab == 2) {
			specificComponent = m_JournalSectionControls [m_CurrentTab].GetComponent<TweenFade> ();
			specificComponent.isInverse = isInverse;
			specificComponent.enabled = true;
		}

		bookComponent.isInverse = isInverse;
		bookComponent.enabled = true;
		fadeComponent.isInverse = isInverse;
		fadeComponent.enabled = true;
    }
		
	public void OpenTimelineTab(int package) {
		OpenJournalPackage(JournalSections.Timeline, package);
	}

	public void OpenProfileTab(int package) {
		OpenJournalPackage(JournalSections.Profiles, package);
	}

	public void OpenEMansionTab(int package) {
		// EMansion always has a single package; the argument is ignored.
		OpenJournalPackage(JournalSections.EMansion, 0);
	}

	public void OpenJournalPackage(JournalSections tab, int package) {
		m_CurrentTab = (int)tab;
		m_CurrentPackage = package;

		// For Timeline this list is narrowed to pages of the chosen package, so page indices count
		// only that day's unlocked pages.
		m_UnlockedPages = GameUtility.GetGamePlayer ().getUnlockedJournalData (tab);

		foreach (int unlocked in m_UnlockedPages) {
			if (!m_TimelineUnlocked.ContainsKey (unlocked)) {
				m_TimelineUnlocked.Add (unlocked, false);
			}
		}

		List<int> newUnlocked = new List<int> ();

		if (tab == JournalSections.Timeline) {
			foreach (VNJournalPage page in m_journalData.VNJournalTabs [(int)tab].VNJournalPackages [package].VNJournalPages) {
				if (m_UnlockedPages.Contains (page.id)) {
					newUnlocked.Add (page.id);
				}	
			}

			m_UnlockedPages = newUnlocked;
		}

		this.MinUnlockedChecker();
		this.OpenJournalPage (tab, package);
	}

	public void OpenJournalPage (JournalSections tab, int package) {
		SetNewIndicators ();

		if (tab == JournalSections.EMansion) {
			bool leftPageEntryFound = false;
			bool rightPageEntryFound = false;

			// A side counts as found once any of its three slots holds an unlocked page; later
			// calls still draw content but cannot clear the flag.
			for (int i = 0; i < sets.Length; i++) {
				if (i > 2) {
					if (rightPageEntryFound) {
						DisplayEMansionPageContent (JournalSides.Right, tab, package, sets [i]);
					} else {
						rightPageEntryFound = DisplayEMansionPageContent (JournalSides.Right, tab, package, sets [i]);
					}
				} else {
					if (leftPageEntryFound) {
						DisplayEMansionPageContent (JournalSides.Left, tab, package, sets [i]);
					} else {
						leftPageEntryFound = DisplayEMansionPageContent (JournalSides.Left, tab, package, sets [i]);
					}
				}
			}

			// An empty side shows the undiscovered text instead.
			if (!leftPageEntryFound) {
				this.DisplayUndiscoveredEntry (JournalSides.Left);
			}

			if (!rightPageEntryFound) {
				this.DisplayUndiscoveredEntry (JournalSides.Right);
			}
		} else if (tab == JournalSections.Profiles) {
			DisplayProfilePageContent (tab, package);
		} else {
			DisplayJournalPageContent (JournalSides.Left, tab, package, this.leftPage);
		}
	}

	public void DisplayProfilePageContent (JournalSections tab, int package) {
		bool JournalEntryFound = false;

		if (m_UnlockedPages.Count != 0) {
			// Profile unlocks are package ids, so the profile index is checked directly.
			if (m_UnlockedPages.Contains (package)) {
				JournalEntryFound = true;

				foreach (VNJournalPackage entry in m_journalData.VNJournalTabs[(int)tab].VNJournalPackages) {
					if (package == entry.id) {
						GameUtility.GetGamePlayer ().SetNewJournalEntryAsSeen (package, (int)tab + 1);

						foreach (VNJournalPage page in entry.VNJournalPages) {
							// Page 1 builds portrait (item 1), name and bio (item 0); page 2
							// builds description (item 0) and footer image (item 1), all on the
							// left side.
							switch (page.id) {
							case 1:
								GameObject profileportrait = Instantiate (this.m_ProfilePortrait);
								profileportrait.SetActive (true);
								profileportrait.transform.SetParent (m_JournalSides [0], false);
								profileportrait.GetComponent<Image> ().sprite = ObriTro.Service.Get<ObriTro.AssetService> ().GetSharedAsset (page.VNJournalItems [1].Value);
								m_CurrentSpreadContents.Add (profileportrait);

								GameObject profileName = Instantiate (this.m_ProfileName);
								profileName.SetActive (true);
								profileName.transform.SetParent (m_JournalSides [0], false);
								profileName.GetComponent<Text> ().text = entry.name;
								m_CurrentSpreadContents.Add (profileName);

								GameObject profileBio = Instantiate (this.m_ProfileBio);
								profileBio.SetActive (true);
								profileBio.transform.SetParent (m_JournalSides [0], false);
								profileBio.GetComponent<Text> ().text = page.VNJournalItems [0].Value;
								m_CurrentSpreadContents.Add (profileBio);
								break;
							case 2:
								GameObject profileDesc = Instantiate (this.m_ProfileDesc);
								profileDesc.SetActive (true);
								profileDesc.transform.SetParent (m_JournalSides [0], false);
								profileDesc.GetComponent<Text> ().text = page.VNJournalItems [0].Value;
								m_CurrentSpreadContents.Add (profileDesc);

								GameObject profilePic = Instantiate (this.m_ProfileFoot);
								profilePic.SetActive (true);
								profilePic.transform.SetParent (m_JournalSides [0], false);
								profilePic.GetComponent<Image> ().sprite = ObriTro.Service.Get<ObriTro.AssetService> ().GetSharedAsset (page.VNJournalItems [1].Value);
								m_CurrentSpreadContents.Add (profilePic);
								break;
							}
						}
						break;
					}
				}
			}

			if (!JournalEntryFound) {
				this.DisplayUndiscoveredEntry (JournalSides.Left);
			}
		} else {
			this.DisplayUndiscoveredEntry (JournalSides.Left);
		}
	}

	public bool DisplayEMansionPageContent(JournalSides journalSide, JournalSections tab, int package, int page) {

		// Returns false only for a slot past the unlocked count; otherwise true even when no page
		// matches.
		if (page >= m_UnlockedPages.Count)
			return false;

		foreach (VNJournalPage journalpage in m_journalData.VNJournalTabs[(int)tab].VNJournalPackages[package].VNJournalPages) {
			if (m_UnlockedPages.Count != 0 && (journalpage.id == m_UnlockedPages[page])) {
				GameUtility.GetGamePlayer ().SetNewJournalEntryAsSeen (journalpage.id, (int)tab + 1);
				GameObject emansion = Instantiate (m_EMansionContainer);
				emansion.SetActive (true);
				emansion.transform.SetParent (m_JournalSides [(int)journalSide], false);
				m_CurrentSpreadContents.Add (emansion);
				foreach (VNJournalItem item in journalpage.VNJournalItems) {
					switch (item.type) {
					//Texts
					case 1:
						GameObject emText = Instantiate (this.m_EMansionText);
						emText.SetActive (true);
						emText.transform.SetParent (emansion.transform, false);
						emText.GetComponent<Text> ().text = item.Value;
						break;
					//Images
					case 2:
						GameObject emImages = Instantiate (m_EMansionImage);
						emImages.SetActive (true);
						emImages.transform.SetParent (emansion.transform, false);
						emImages.GetComponent<Image> ().sprite = ObriTro.Service.Get<ObriTro.AssetService> ().GetSharedAsset (item.Value);
						break;
					}
				}
				break;
			}
		}

		return true;
	}

	public void DisplayJournalPageContent(JournalSides journalSide, JournalSections tab, int package, int page) {
		
		// Past the last unlocked page the undiscovered text is shown; the header is added only
		// while some pages of the package are still locked.
		if (page == m_UnlockedPages.Count || (page >= m_UnlockedPages.Count)) {
			if (m_UnlockedPages.Count == m_journalData.VNJournalTabs[(int)tab].VNJournalPackages[package].VNJournalPages.Count) {
				
			} else {
				CreateMobileHeader (package, false);
			}
			this.DisplayUndiscoveredEntry (journalSide);
		} else {
			foreach(VNJournalPage entry in m_journalData.VNJournalTabs[(int)tab].VNJournalPackages[package].VNJournalPages) {
				if (m_UnlockedPages.Count != 0 && (entry.id == m_UnlockedPages[page])) {
					CreateMobileHeader(package, GameUtility.GetGamePlayer ().IsJournalEntryNew (entry.id, (int)tab + 1));
					GameUtility.GetGamePlayer ().SetNewJournalEntryAsSeen (entry.id, (int)tab + 1);
					// The key is present because OpenJournalPackage added every unlocked id first.
					if (!m_TimelineUnlocked [entry.id]) {
						m_TimelineUnlocked [entry.id] = true;
					}
					foreach (VNJournalItem item in entry.VNJournalItems) {
						switch (item.type) {
						//Texts
						case 1:
							GameObject t = Instantiate (m_JournalContents [0]);
							t.SetActive (true);
							t.transform.SetParent (m_JournalSides[(int)journalSide], false);
							t.GetComponent<Text> ().text = item.Value;
							m_CurrentSpreadContents.Add (t);
							break;
						//Images
						case 2:
							GameObject g = Instantiate (m_JournalImage);
							g.SetActive (true);
							g.GetComponentInChildren<Image> ().sprite = ObriTro.Service.Get<ObriTro.AssetService> ().GetSharedAsset (item.Value);
							g.transform.SetParent (m_JournalSides[(int)journalSide], false);
							m_CurrentSpreadContents.Add (g);
							break;
						}
					}
					break;
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Resizes every child of m_CanvasGroup's Recttransform
	/// </summary>
	/// <param name="adjustVal">Adjust value.</param>
	public void ResizeJournalContentRect(float adjustVal) {
		// Only direct children of the canvas group get the new top offset.
		RectTransform[] childRects = m_CanvasGroup.gameObject.GetComponentsInChildren<RectTransform> ();

		foreach (RectTransform t in childRects) {
			if (t.gameObject.transform.parent == m_CanvasGroup.gameObject.transform) {
				// Sets the top offset to adjustVal, e.g. 50 for EMansion, while keeping x.
				t.offsetMax = new Vector2 (t.offsetMax.x, adjustVal);
			}
		}
	}

	/// <summary>
	/// Controls the page flip graphics animations.
	/// </summary>
	/// <param name="m_IsInverse">If set to <c>true</c> plays backwards.</param>
	public void PageFlipControl(bool m_IsInverse) {
		// Enabling the component starts the animation; direction is set first.
		m_PageFlip.GetComponent<UIFrameByFrameAnimation>().m_isReverse = m_IsInverse;
		m_PageFlip.GetComponent<UIFrameByFrameAnimation> ().enabled = true;
	}

	/// <summary>
	/// Shows the undiscovered entry text on the given page side.
	/// </summary>
	/// <param name="position">Page side to place the text on.</param>
	private void DisplayUndiscoveredEntry(JournalSides position) {
		GameObject g = Instantiate (m_JournalContents[0]);
		g.SetActive (true);
		g.transform.SetParent (m_JournalSides[(int)position], false);
		g.GetComponent<Text> ().text = "Undiscovered journal entry...";
		m_CurrentSpreadContents.Add (g);
	}

}
