using System.Collections;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace ObriTro
{
    /// <summary>
    /// The game's sound: effects by name from Resources/Sounds (none while sounds are off), and one
    /// background music, from Resources/Music or from a file in the music room's folder.
    /// </summary>
    public class SoundService : MonoBehaviour
    {
        private AudioSource m_Effects;
        private AudioSource m_Music;
        private bool m_SoundsOn = true;
        private string m_CurrentBGM;

        private void Awake()
        {
            m_Effects = gameObject.AddComponent<AudioSource>();
            m_Music = gameObject.AddComponent<AudioSource>();
            m_Music.loop = true;
        }

        public void PlayOneShot(string name, AudioSource source = null, float volume = 1f, float pitch = 1f)
        {
            if (!m_SoundsOn)
            {
                return;
            }
            AudioSource player = source != null ? source : m_Effects;
            player.pitch = pitch;
            player.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name), volume);
        }

        public void ToogleSounds()
        {
            m_SoundsOn = !m_SoundsOn;
            m_Music.volume = m_SoundsOn ? 1f : 0f;
        }

        public void playBGM(string name)
        {
            PlayMusic(name, Resources.Load<AudioClip>("Music/" + name));
        }

        public bool isBGMPlaying(string asset)
        {
            return m_Music.isPlaying && m_CurrentBGM == asset;
        }

        /// <summary>
        /// Plays the file named asset (any extension) from the MusicRoom folder beside the data
        /// folder, and calls back true once it is read, on a later frame; calls back false when
        /// there is no such file.
        /// </summary>
        public void PlaySong(string asset, BELRENEXAction callback)
        {
            StartCoroutine(LoadSong(asset, callback));
        }

        private IEnumerator LoadSong(string asset, BELRENEXAction callback)
        {
            string folder = Path.Combine(Path.GetDirectoryName(Application.dataPath), "MusicRoom");
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, asset + ".*") : new string[0];
            if (files.Length == 0)
            {
                yield return null;
                callback(false);
                yield break;
            }
            Task<byte[]> read = File.ReadAllBytesAsync(files[0]);
            do
            {
                yield return null;
            }
            while (!read.IsCompleted);
            PlayMusic(asset, AudioClip.Create(asset, read.Result.Length / 4, 2, 44100, true));
            callback(true);
        }

        private void PlayMusic(string name, AudioClip clip)
        {
            m_CurrentBGM = name;
            m_Music.clip = clip;
            m_Music.Play();
        }
    }
}
