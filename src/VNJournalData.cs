using System.Collections.Generic;
using System.Xml.Serialization;

public enum JournalSections
{
    Timeline,
    EMansion,
    Profiles,
    TotalSections
}

public enum JournalSides
{
    Left,
    Right
}

/// <summary>
/// XML shape: &lt;VNJournalData&gt;&lt;VNJournalTab&gt;&lt;VNJournalPackage id name&gt;&lt;VNJournalPage
/// id&gt;&lt;VNJournalItem type&gt;value&lt;/VNJournalItem&gt;..., one tab per JournalSections value, in
/// order. Item type 1 is a text, 2 an image's path.
/// </summary>
[XmlRoot("VNJournalData")]
public class VNJournalData
{
    [XmlElement("VNJournalTab")]
    public List<VNJournalTab> VNJournalTabs;
}

public class VNJournalTab
{
    [XmlElement("VNJournalPackage")]
    public List<VNJournalPackage> VNJournalPackages;
}

public class VNJournalPackage
{
    [XmlAttribute("id")]
    public int id;

    [XmlAttribute("name")]
    public string name;

    [XmlElement("VNJournalPage")]
    public List<VNJournalPage> VNJournalPages;
}

public class VNJournalPage
{
    [XmlAttribute("id")]
    public int id;

    [XmlElement("VNJournalItem")]
    public List<VNJournalItem> VNJournalItems;
}

public class VNJournalItem
{
    [XmlAttribute("type")]
    public int type;

    [XmlText]
    public string Value;
}

/// <summary>
/// XML shape: &lt;VNRelationshipChartData&gt;&lt;relationshipstatus main name initialvalue maxvalue
/// variable/&gt;..., grouped by main in the order of RelationshipControllerScript.CharactersList.
/// </summary>
[XmlRoot("VNRelationshipChartData")]
public class VNRelationshipChartData
{
    [XmlElement("relationshipstatus")]
    public VNRelationshipStatusData[] relationshipstatus;
}

public class VNRelationshipStatusData
{
    [XmlAttribute("main")]
    public string main;

    [XmlAttribute("name")]
    public string name;

    [XmlAttribute("initialvalue")]
    public int initialvalue;

    [XmlAttribute("maxvalue")]
    public int maxvalue;

    [XmlAttribute("variable")]
    public string variable;
}
