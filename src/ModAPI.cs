/*
 * Attribute marking members exposed to mods, with an optional replacement name.
 */
using System;
public class ModAPI : Attribute
{
    public string NameOverride { get; set; }
    
    public ModAPI(string nameOverride = null)
    {
        this.NameOverride = nameOverride;
    }
}
