/*
 * Reusable music-room list entry. Init fills the label and stores the song, asset and image names
 * plus a callback, and OnClick hands the button itself to that callback so the owner can tell
 * which entry was pressed. Pointer enter and exit are forwarded to UnityEvents set in the
 * inspector, and SetGlow toggles the highlight image.
 */
using YYMAction = BELRENEXAction;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SongButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Text m_SongNameText;

    [SerializeField]
    private Image m_glowImage;

    [SerializeField]
    private UnityEvent m_OnPointerEnterEvent;

    [SerializeField]
    private UnityEvent m_OnPointerExitEvent;

    private string songName;

    private string assetName;

    private string imageName;

    private YYMAction callback;

    public string SongName
    {
        get
        {
            return songName;
        }
    }

    public string AssetName
    {
        get
        {
            return assetName;
        }
    }

    public string ImageName
    {
        get
        {
            return imageName;
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(string songName, string assetName, string imageName, YYMAction callback)
    {
        m_SongNameText.text = songName;
        this.songName = songName;
        this.assetName = assetName;
        this.imageName = imageName;
        this.callback = callback;
    }

    public void SetGlow(bool value)
    {
        m_glowImage.gameObject.SetActive(value);
    }

    public void OnClick()
    {
        // Passes this button as the only argument, which MusicRoom's handlers read as param[0].
        callback(this);
    }

    /// <summary>
    /// Called by the EventSystem because the class implements IPointerEnterHandler; the null checks
    /// cover unassigned events.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if(m_OnPointerEnterEvent != null)
        {
            m_OnPointerEnterEvent.Invoke();
        }      
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_OnPointerExitEvent != null)
        {
            m_OnPointerExitEvent.Invoke();
        }
    }
}
