using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// XML shape: &lt;VNGalleryData&gt;&lt;VNGalleryBatch&gt;&lt;VNGalleryItem AssetName ThumbnailName posX posY
/// BGAction ItemType/&gt;...; batches 0-8 are CGs, 9-15 backgrounds, 16-22 items.
/// </summary>
[XmlRoot("VNGalleryData")]
public class VNGalleryData
{
    [XmlElement("VNGalleryBatch")]
    public List<VNGalleryBatch> VNGalleryBatches;
}

public class VNGalleryBatch
{
    [XmlElement("VNGalleryItem")]
    public List<VNGalleryItem> VNGalleryItems;
}

public class VNGalleryItem
{
    public enum VNGalleryItemType
    {
        CGS,
        BACKGROUNDS,
        FOCUSOBJECTS
    }

    [XmlAttribute] public string AssetName;
    [XmlAttribute] public string ThumbnailName;
    [XmlAttribute] public string posX;
    [XmlAttribute] public string posY;
    [XmlAttribute] public string BGAction;
    [XmlAttribute] public VNGalleryItemType ItemType;
}

/// <summary>
/// XML shape: &lt;VNEndingsData&gt;&lt;VNEndingsTabs tabName&gt;&lt;VNEndingsItems id EndingName/&gt;...
/// </summary>
[XmlRoot("VNEndingsData")]
public class VNEndingsData
{
    [XmlElement("VNEndingsTabs")]
    public List<VNEndingsTabs> VNEndingsTabs;
}

public class VNEndingsTabs
{
    [XmlAttribute] public string tabName;

    [XmlElement("VNEndingsItems")]
    public List<VNEndingsItems> VNEndingsItems;
}

public class VNEndingsItems
{
    [XmlAttribute] public int id;
    [XmlAttribute] public string EndingName;

    /// <summary>
    /// The ending's picture in the "cgepilogue" group.
    /// </summary>
    public string GetAssetName()
    {
        return "Ending" + id;
    }
}

[XmlRoot("VNAchievementsData")]
public class VNAchievementsData
{
    [XmlElement("achievement")]
    public VNAchievement[] achievements;
}

public class VNAchievement
{
    [XmlAttribute] public string id;
    [XmlAttribute] public string name;
}

/// <summary>
/// One chapter's branch tree; a node whose TextValue is "-" only joins branches.
/// </summary>
[XmlRoot("VNBranchTreeData")]
public class VNBranchTreeData
{
    [XmlElement("node")]
    public VNBranchTreeNode[] nodes;
}

public class VNBranchTreeNode
{
    [XmlAttribute] public int id;
    [XmlAttribute] public string TextValue;
}

/// <summary>
/// One stage of a chapter's script: its background and items (id 11 shows another background).
/// </summary>
[XmlRoot("VNStageData")]
public class VNStageData
{
    [XmlAttribute] public string ChapterName;
    [XmlAttribute] public string Background;

    [XmlElement("item")]
    public VNStageItem[] items;
}

public class VNStageItem
{
    [XmlAttribute] public int id;
    [XmlAttribute] public string Value;
}

[Serializable]
public class ScreenResolutionSize
{
    public int m_Width;
    public int m_Height;
}
