/*
 * Music room screen built from XML music data. Each category becomes a button, the selected
 * category's songs become song buttons, and clicking a song asks the sound service to play it and
 * the asset service to load its picture. Both button lists are cloned from templates, and each
 * SongButton passes itself back to SelectCategory or PlaySong, which match it by reference. The
 * playback callback either lights the playing song's glow or shows a warning for five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// XmlElement on a list means there is no wrapper element. VNMusicData holds repeated MusicBatch
/// elements with a category attribute, and each batch holds repeated Song elements with songName,
/// assetName and image attributes.
/// </summary>
[XmlRoot("VNMusicData")]
public class VNMusicData
{
    [XmlElement("MusicBatch")]
    public List<MusicBatch> musicBatches;
}

public class MusicBatch
{
    [XmlAttribute("category")]
    public string category;

    [XmlElement("Song")]
    public List<Song> songs;
}

[XmlType("Song")]
public class Song
{
    [XmlAttribute("songName")]
    public string songName;

    [XmlAttribute("assetName")]
    public string assetName;

    [XmlAttribute("image")]
    public string image;
}

public class MusicRoom : MonoBehaviour
{
    [SerializeField]
    private SongButton m_CategoryButtonTemplate;

    [SerializeField]
    private SongButton m_SongButtonTemplate;

    [SerializeField]
    private RectTransform m_CategoryButtonContainer;

    [SerializeField]
    private RectTransform m_SongButtonContainer;

    [SerializeField]
    private Image m_Image;

    [SerializeField]
    private GameObject m_Warning;

    private VNMusicData musicData;

    private List<SongButton> categoryButtons = new List<SongButton>();
    private List<SongButton> songButtons = new List<SongButton>();

    private SongButton selectedCategory;
    private SongButton currentBGMButtonPlaying;

    private IEnumerator enumerator;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        musicData = GameUtility.GetMusicData();

        // Category buttons are added in batch order, so a button's index in categoryButtons equals
        // its batch index, which SelectCategory relies on. The first batch starts selected.
        for (int i = 0; i < musicData.musicBatches.Count; i++)
        {
            // Templates may be inactive, hence the explicit SetActive. SetParent with false keeps
            // the clone's local layout values.
            var button = Instantiate(m_CategoryButtonTemplate.gameObject).GetComponent<SongButton>();
            button.Init(musicData.musicBatches[i].category, null, null, SelectCategory);
            button.gameObject.SetActive(true);
            categoryButtons.Add(button);
            button.transform.SetParent(m_CategoryButtonContainer, false);
            
            if(i == 0)
            {
                selectedCategory = button;
                button.SetGlow(true);
                PopulateSongButtons(i);
            }
        }
    }

    private void PopulateSongButtons(int index)
    {
        ClearSongButtons();

        for (int i = 0; i < musicData.musicBatches[index].songs.Count; i++)
        {
            var button = Instantiate(m_SongButtonTemplate.gameObject).GetComponent<SongButton>();
            button.Init(musicData.musicBatches[index].songs[i].songName, musicData.musicBatches[index].songs[i].assetName, musicData.musicBatches[index].songs[i].image, PlaySong);
            button.gameObject.SetActive(true);
            songButtons.Add(button);
            button.transform.SetParent(m_SongButtonContainer, false);


            // The song in this category that matches the currently playing BGM is remembered and
            // lit, so returning to its category shows it as playing.
            if (ObriTro.Service.Get<SoundService>().isBGMPlaying(musicData.musicBatches[index].songs[i].assetName))
            {
                Debug.Log("Glow");
                currentBGMButtonPlaying = button;
                currentBGMButtonPlaying.SetGlow(true);
            }
        }
    }

    private void ClearSongButtons()
    {
        for (int i = 0; i < songButtons.Count; i++)
        {
            // Destroy takes effect at the end of the frame, but the list is cleared at once so old
            // buttons never mix with new ones.
            Destroy(songButtons[i].gameObject);
        }
        songButtons.Clear();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void SelectCategory(params object[] param)
    {
        for(int i = 0; i < categoryButtons.Count; i++)
        {
            // param[0] is the clicked SongButton, and the matched index picks the batch to
            // repopulate.
            if(categoryButtons[i] == (SongButton)param[0])
            {
                if(selectedCategory != null)
                {
                    selectedCategory.SetGlow(false);
                }
                selectedCategory = categoryButtons[i];
                selectedCategory.SetGlow(true);
                PopulateSongButtons(i);
            }
        }
    }

    private void PlaySong(params object[] param)
    {
        for (int i = 0; i < songButtons.Count; i++)
        {
            if (songButtons[i] == (SongButton)param[0])
            {              
                // The new button's glow is not set here; SetGlow lights it when the sound service
                // reports success.
                ObriTro.Service.Get<SoundService>().PlaySong(songButtons[i].AssetName, SetGlow);

                if (currentBGMButtonPlaying != null)
                {
                    currentBGMButtonPlaying.SetGlow(false);
                }
                currentBGMButtonPlaying = songButtons[i];               
                ObriTro.Service.Get<ObriTro.AssetService>().GetMusicSprite(songButtons[i].ImageName, SetSprite);
                break;
            }
        }
    }

    private void SetGlow(params object[] param)
    {
        // A false result restarts the warning. The running ShowWarning is stopped first so the
        // five seconds count from the latest failure.
        if((bool)param[0])
        {
            currentBGMButtonPlaying.SetGlow(true);
        }
        else
        {
            if(enumerator != null)
            {
                StopCoroutine(enumerator);
            }

            enumerator = ShowWarning();
            StartCoroutine(enumerator);
        }
    }

   private IEnumerator ShowWarning()
    {
        m_Warning.SetActive(true);

        yield return new WaitForSeconds(5);

        m_Warning.SetActive(false);
    }

    private void SetSprite(params object[] param)
    {
        m_Image.sprite = (Sprite)param[0];
    }

    public void OpenFolder()
    {
        // Targets a MusicRoom folder beside the data folder. dataPath uses '/' separators, so
        // "C:/Game/App_Data" becomes "C:/Game" after the loop drops the last segment, and
        // "C:/Game/MusicRoom" is opened as a file URL.
        string sPath = Application.dataPath;

        string[] ssPath = sPath.Split(char.Parse("/"));

        int iOffset = 1;
        sPath = "";

        for (int i = 0; i < ssPath.Length - iOffset; i++)
        {
            sPath += ssPath[i];

            if (i < ssPath.Length - iOffset - 1)
            {
                sPath += "/";
            }
        }

        sPath += "/MusicRoom";
        
        Application.OpenURL("file://" + sPath);
    }
}
