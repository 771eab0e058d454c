using System;
using UnityEngine;

/// <summary>
/// Project readme asset with a title, an icon and a list of sections.
/// </summary>
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    /// <summary>
    /// Serializable so the sections are saved with the asset and editable in the inspector.
    /// </summary>
    [Serializable]
    public class Section
    {
        public string heading;
        public string text;
        public string linkText;
        public string url;
    }
}
