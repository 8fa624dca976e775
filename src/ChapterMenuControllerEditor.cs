/*
 * Serializable data classes for Unity: each character package holds a name and a list of voice
 * files, and each voice file holds a name and a type string.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterVoiceData
{
    [SerializeField]
    public List<CharacterPackage> Characters;
}

[System.Serializable]
public class CharacterPackage
{
    [SerializeField]
    public string name;
    [SerializeField]
    public List<VoiceFile> VoiceFiles;
}

[System.Serializable]
public class VoiceFile
{
    [SerializeField]
    public string name;
    [SerializeField]
    public string type;
}
