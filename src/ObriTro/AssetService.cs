using UnityEngine;

namespace ObriTro
{
    /// <summary>
    /// The game's art and data, through Resources: shared sprites by path, and regular assets by
    /// group and name.
    /// </summary>
    public class AssetService : MonoBehaviour
    {
        public Sprite GetSharedAsset(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        public T GetRegularAsset<T>(string group, string name) where T : Object
        {
            return Resources.Load<T>(group + "/" + name);
        }

        /// <summary>
        /// Hands the music room's picture of that name to the callback.
        /// </summary>
        public void GetMusicSprite(string name, BELRENEXAction callback)
        {
            callback(GetRegularAsset<Sprite>("MusicRoom", name));
        }
    }
}
