/// <summary>
/// One save: the player's place in the story.
/// </summary>
public class GamePlayer
{
    /// <summary>
    /// From 1, the prologue.
    /// </summary>
    public int currentChapter = 1;


    /// <summary>
    /// Set when the game starts from a save, so the music is not started over.
    /// </summary>
    public bool isLoadGame;
}
