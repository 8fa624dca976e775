/// <summary>
/// One save: the player's place in the story.
/// </summary>
public class GamePlayer
{
    /// <summary>
    /// Set when the game starts from a save, so the music is not started over.
    /// </summary>
    public bool isLoadGame;
}
