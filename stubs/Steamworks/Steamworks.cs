// Stand-in for Steamworks.NET (Steamworks) and its SteamManager script: no Steam client runs here, so
// SteamManager.Initialized is false and no add-on counts as installed.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return false; } }
}

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
    }

    public static class SteamApps
    {
        public static bool BIsDlcInstalled(AppId_t appID) { return false; }
    }
}
