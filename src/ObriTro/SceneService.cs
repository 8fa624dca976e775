using UnityEngine.SceneManagement;

namespace ObriTro
{
    /// <summary>
    /// Switches the game's scenes.
    /// </summary>
    public class SceneService : UnityEngine.MonoBehaviour
    {
        public const string VN_SCENE = "VNScene";

        public void VNSceneScreen()
        {
            SceneManager.LoadScene(VN_SCENE);
        }

        /// <summary>
        /// Back to the start scene, the mobile one on a mobile build.
        /// </summary>
        public void Restart()
        {
            SceneManager.LoadScene(GameData.isBuildType(BUILD_TYPE_ENUM.MOBILE) ? "MobileStartScene" : "StartScene");
        }
    }
}
