using ObriTro;

public static class GameUtility
{
    public static GameData GetGameData()
    {
        return Service.Get<GameStateManager>().gameData;
    }

    public static GamePlayer GetGamePlayer()
    {
        return Service.Get<GameStateManager>().gamePlayer;
    }

    public static GameStateManager GetGameStateManager()
    {
        return Service.Get<GameStateManager>();
    }
}
