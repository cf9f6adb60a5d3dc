/*
 * Serializable record of an author's name, an author ID and an unlock flag.
 */
using System;

[Serializable]
public class ModUGCMetaData
{
    public string AuthorName;
    public string AuthorID;
    public bool IsModUnlocked;
}
