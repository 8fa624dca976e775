/*
 * Serializable data holders: a relationship status with its meters, the meters themselves, and a
 * profile with name, sprites and a button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
class RelationshipStatus
{
    public int m_ID;

    public string m_Name;

    public List<RelationshipMeter> m_RelationshipMeters = new List<RelationshipMeter>();

    public RelationshipStatus(int _ID, string _Name, List<RelationshipMeter> _RelationshipMeters)
    {
        this.m_ID = _ID;
        this.m_Name = _Name;
        // The caller's list is stored by reference, replacing the empty initializer list, so later
        // changes to that list show up here.
        this.m_RelationshipMeters = _RelationshipMeters;
    }
}

/// <summary>
/// A struct, so meters in a list are copies; to change one, read it, modify it and write it back.
/// </summary>
[System.Serializable]
struct RelationshipMeter
{
    public int m_ID;

    public string m_WhoseRelationship;
    public int m_InitialValue;
    public int m_MaxValue;
    public string m_Variable;

    public RelationshipMeter(int _ID, string _WhoseRelationship, int _InitialValue, int _MaxValue, string _Variable)
    {
        this.m_ID = _ID;
        this.m_WhoseRelationship = _WhoseRelationship;
        this.m_InitialValue = _InitialValue;
        this.m_MaxValue = _MaxValue;
        this.m_Variable = _Variable;
    }
}

[System.Serializable]
public class RelationshipProfile
{
    public string m_Name;

    public Sprite m_Avatar;

    public Sprite m_WholeBodyPic;

    /// <summary>
    /// Not set by the constructor; it stays null unless assigned separately or by serialization.
    /// </summary>
    public UnlockableButtonScript m_Button;

    public RelationshipProfile(string _Name, Sprite _Avatar, Sprite _WholeBodyPic)
    {
        this.m_Name = _Name;
        this.m_Avatar = _Avatar;
        this.m_WholeBodyPic = _WholeBodyPic;
    }
}
