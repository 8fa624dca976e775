using System.Collections.Generic;
using System.IO;
using ObriTro;
using UnityEngine;

/// <summary>
/// The download popup: fetches from the game's server the content of the unlocked chapters, one at
/// a time, stores each under the persistent data path, then closes itself. Without internet, or when
/// a chapter fails, a notice offers to retry from that chapter.
/// </summary>
public class VNDLCDownloadScript : MonoBehaviour
{
    private readonly Queue<int> m_Chapters = new Queue<int>();

    public static string ChapterFile(int chapter)
    {
        return Path.Combine(Application.persistentDataPath, "chapters", chapter + ".xml");
    }

    /// <summary>
    /// Every unlocked chapter from 2 up to chapter that is not downloaded yet; all of them again
    /// when isUpdate. The download starts on the popup's first frame, after its opener has closed
    /// its own popup, so that a notice it shows is not closed with it.
    /// </summary>
    public void Init(int chapter, bool isUpdate)
    {
        for (int i = 2; i <= chapter; i++)
        {
            if (GameUtility.GetGameData().isDLCUnlocked(i.ToString()) && (isUpdate || !File.Exists(ChapterFile(i))))
            {
                m_Chapters.Enqueue(i);
            }
        }
    }

    private void Start()
    {
        DownloadNext();
    }

    private void DownloadNext()
    {
        if (m_Chapters.Count == 0)
        {
            Destroy(gameObject);
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Retry("noInternetMsg");
        }
        else
        {
            Service.Get<ServerService>().GetChapter(m_Chapters.Peek(), Downloaded);
        }
    }

    private void Downloaded(params object[] param)
    {
        HttpResponse res = (HttpResponse)param[0];
        if (!res.IsSuccess())
        {
            D.Warn("Chapter " + m_Chapters.Peek() + " was not downloaded: " + res.status_data.message);
            Retry("unknownErrorMsg");
            return;
        }
        int chapter = m_Chapters.Dequeue();
        Directory.CreateDirectory(Path.GetDirectoryName(ChapterFile(chapter)));
        File.WriteAllText(ChapterFile(chapter), res.GetDecodedResponse());
        DownloadNext();
    }

    private void Retry(string message)
    {
        Service.Get<PopupService>().ShowNotificationCanvas(Service.Get<LocalizationService>().GetLocalizedText(message), "Retry", param => DownloadNext());
    }
}
