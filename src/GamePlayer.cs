using System.Collections.Generic;
using System.Xml.Serialization;
using ObriTro;

/// <summary>
/// A journal entry the player unlocked: category is the journal tab + 1, id a page's (a profile's
/// package's) id.
/// </summary>
public class JournalEntry
{
    [XmlAttribute]
    public int category;

    [XmlAttribute]
    public int id;

    [XmlAttribute]
    public bool isNew = true;
}

/// <summary>
/// One save: the player's place in the story, journal, relationships and variables.
/// </summary>
public class GamePlayer
{
    public List<JournalEntry> journalEntries = new List<JournalEntry>();
    public List<VNVariable> playerVariables = new List<VNVariable>();
    /// <summary>
    /// The relationship variables changed since the chart was last seen.
    /// </summary>
    public List<string> newRelationships = new List<string>();
    /// <summary>
    /// How many characters the chart shows, in the order of RelationshipControllerScript.CharactersList.
    /// </summary>
    public int unlockedRelationship = 1;

    /// <summary>
    /// From 1, the prologue.
    /// </summary>
    public int currentChapter = 1;

    /// <summary>
    /// Set when the game starts from a save, so the music is not started over.
    /// </summary>
    public bool isLoadGame;

    public IList<int> getUnlockedJournalData(JournalSections tab)
    {
        return journalEntries.FindAll(e => e.category == (int)tab + 1).ConvertAll(e => e.id);
    }

    public bool IsJournalEntryNew(int id, int category)
    {
        return journalEntries.Exists(e => e.id == id && e.category == category && e.isNew);
    }

    public void SetNewJournalEntryAsSeen(int id, int category)
    {
        foreach (JournalEntry entry in journalEntries.FindAll(e => e.id == id && e.category == category))
        {
            entry.isNew = false;
        }
    }

    public int getUnlockedRelationship()
    {
        return unlockedRelationship;
    }

    public int getPlayerVNVariable(string name)
    {
        VNVariable variable = playerVariables.Find(v => v.name == name);
        return variable == null ? 0 : variable.value;
    }

    public bool isNewPlayerRelationship(string variable)
    {
        return newRelationships.Contains(variable);
    }
}
