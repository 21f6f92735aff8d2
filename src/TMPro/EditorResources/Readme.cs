/*
 * Data asset that holds style sheets, an icon, a title and a list of text sections with link
 * fields.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace TMPro.EditorResources
{
    public class Readme : ScriptableObject
    {
        public StyleSheet commonStyle;
        public StyleSheet darkStyle;
        public StyleSheet lightStyle;
        public Texture2D icon;
        public string title;
        public Section[] sections;
        public bool loadedLayout;

        [Serializable]
        public class Section
        {
            public string heading;
            public string text;
            public string linkText;
            public string url;
        }
    }
}
