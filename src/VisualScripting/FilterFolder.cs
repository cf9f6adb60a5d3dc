/*
 * Builds a tree of named folders from slash-separated paths and files each object (node variant,
 * data type, reflected type or mod asset) into the folder its path names. PlaceNode and RemoveNode
 * walk the path one segment per recursion level, and only placement creates child folders.
 * FindIconAndColor picks each folder's icon and color by majority vote over the folder's own
 * objects, recurses into the children and then builds the display name. Run it after placing
 * objects, since it reads the current contents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VisualScripting
{
    public class FilterFolder
    {
        public string name = "Unknown";
        /// <summary>
        /// Display name with its icon prefix; only FindIconAndColor updates it.
        /// </summary>
        public string nameWithIcon = "Unknown";
        public IconType icon = IconType.Folder;
        public IconColor iconCol;
        public Color iconColor = Color.white;

        public FilterFolder parent = null;
        /// <summary>
        /// Children are keyed by path segment, so paths that share a prefix share the same child
        /// folder.
        /// </summary>
        public Dictionary<string, FilterFolder> children = new Dictionary<string, FilterFolder>();
        /// <summary>
        /// Objects whose path ends at this folder.
        /// </summary>
        public List<object> objects = new List<object>();

        public FilterFolder(string name, FilterFolder parent = null)
        {
            this.name = name;
            this.parent = parent;
        }

        public void FindIconAndColor()
        {
            var icons = new Dictionary<IconType, int>();
            var cols = new Dictionary<IconColor, int>();

            foreach (var obj in objects)
            {
                // Objects of other types, and reflected types in an unlisted folder, vote for the
                // folder icon in white.
                var itype = IconType.Folder;
                var color = IconColor.White;

                switch (obj)
                {
                    case NodeVariantDetails nd:
                        itype = nd.baseNode.iconType;
                        color = nd.baseNode.iconCol;
                        break;
                    case BaseDataType dt:
                        itype = dt.icon;
                        color = dt.iconCol;
                        break;
                    case ModReflectedType rt:
                        switch (rt.folder)
                        {
                            case "Physics":
                                itype = IconType.AtomSimple;
                                color = IconColor.BoardGreen;
                                break;
                            case "Audio":
                                itype = IconType.Audio;
                                color = IconColor.AudioOrange;
                                break;
                            case "Rendering":
                                itype = IconType.Picture;
                                color = IconColor.RenderingBlue;
                                break;
                            case "Gameplay":
                                itype = IconType.BoltLightning;
                                color = IconColor.LightningYellow;
                                break;
                        }
                        break;
                }

                // Tally one vote per object for its icon and for its color.
                if (!icons.ContainsKey(itype))
                {
                    icons.Add(itype, 1);
                }
                else
                {
                    icons[itype]++;
                }

                if (!cols.ContainsKey(color))
                {
                    cols.Add(color, 1);
                }
                else
                {
                    cols[color]++;
                }
            }

            // The count starts below any real count, so the first entry always wins at first. A
            // later entry replaces it only with a strictly larger count, so a tie goes to
            // whichever entry the dictionary enumerates first. Example: votes Folder 2, Audio 2,
            // Picture 1 pick whichever of Folder and Audio comes first.
            int count = int.MinValue;
            // With no objects both dictionaries are empty, and icon and iconCol keep their current
            // values.
            foreach (var kvp in cols)
            {
                if (kvp.Value > count)
                {
                    count = kvp.Value;
                    iconCol = kvp.Key;
                }
            }

            count = int.MinValue;
            foreach (var kvp in icons)
            {
                if (kvp.Value > count)
                {
                    count = kvp.Value;
                    icon = kvp.Key;
                }
            }

            // Each child is computed on its own; a parent's vote does not include its children's
            // objects.
            foreach (var kvp in children)
            {
                kvp.Value.FindIconAndColor();
            }

            nameWithIcon = EditorIcons.GetIconString(iconCol, icon) + " " + EditorSystem.TextDefaultColorString + name;
        }

        public void PlaceNode(object node, int directoryLevel = 0)
        {
            // RemoveEmptyEntries makes "A//B/" and "/A/B" both give the segments A and B; an empty
            // path puts the object in this folder.
            string[] folder = Folder(node).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // Once every segment is used the object belongs here. Example: the path Audio/Effects
            // goes into child Audio at level 0, into Effects at level 1, and is added there at
            // level 2.
            if (directoryLevel >= folder.Length)
            {
                objects.Add(node);
                return;
            }

            FilterFolder child = null;
            children.TryGetValue(folder[directoryLevel], out child);

            if (child == null)
            {
                child = new FilterFolder(folder[directoryLevel], this);
                children.Add(folder[directoryLevel], child);
            }

            child.PlaceNode(node, directoryLevel + 1);
        }

        public void RemoveNode(object node, int directoryLevel = 0)
        {
            string[] folder = Folder(node).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            if (directoryLevel >= folder.Length)
            {
                // Removes the first equal entry only; folders left empty are not pruned.
                objects.Remove(node);
                return;
            }

            FilterFolder child = null;
            children.TryGetValue(folder[directoryLevel], out child);

            // If no folder matches the path, nothing is removed, so the object's path must be the
            // same as when it was placed.
            if (child != null)
            {
                child.RemoveNode(node, directoryLevel + 1);
            }
        }

        private string Folder(object node)
        {
            switch (node)
            {
                case NodeVariantDetails n:
                    return n.baseNode.folder;
                case BaseDataType bdt:
                    return bdt.folder;
                case ModReflectedType bdt:
                    return bdt.folder;
                case ModAsset bdt:
                    return bdt.assetFolder;
            }

            // Objects of unknown types have an empty path and land in the folder where the walk
            // started.
            return "";
        }
    }
}
