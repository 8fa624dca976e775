using UnityEngine;

namespace ObriTro
{
    /// <summary>
    /// The session with the game's server.
    /// </summary>
    public class GameBackendData
    {
        public string session_token;
        public string player_key;
    }

    /// <summary>
    /// Holds the game data (read when the service starts, written on the frame after a change), the
    /// current player and the server session.
    /// </summary>
    public class GameStateManager : MonoBehaviour
    {
        public GameBackendData m_GB_DEFAULT = new GameBackendData();
        public GameData gameData;
        public GamePlayer gamePlayer = new GamePlayer();

        private void Awake()
        {
            gameData = GameData.Load();
        }

        private void Update()
        {
            if (gameData.saveData.ShouldWrite())
            {
                gameData.Write();
            }
        }
    }
}
