using System.Collections.Generic;
using System.IO;
using ObriTro;
using UnityEngine;

/// <summary>
/// The download popup: fetches from the game's server the content of the unlocked chapters, one at
/// a time, stores each under the persistent data path, then closes itself.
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
    /// when isUpdate.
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
        DownloadNext();
    }

    private void DownloadNext()
    {
        if (m_Chapters.Count == 0)
        {
            Destroy(gameObject);
            return;
        }
        Service.Get<ServerService>().GetChapter(m_Chapters.Peek(), Downloaded);
    }

    private void Downloaded(params object[] param)
    {
        HttpResponse res = (HttpResponse)param[0];
        int chapter = m_Chapters.Dequeue();
        if (res.IsSuccess())
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ChapterFile(chapter)));
            File.WriteAllText(ChapterFile(chapter), res.GetDecodedResponse());
        }
        else
        {
            D.Warn("Chapter " + chapter + " was not downloaded: " + res.status_data.message);
        }
        DownloadNext();
    }
}
