/*
 * Keeps a tree of "new" badges beneath one root, addressed by paths of tag names joined with '/'.
 * When the root wakes, it links every child to its parent and then shows any paths queued earlier
 * through AppedCachePath. ShowNewTag walks a path down from the root and marks each matched tag
 * active. HideNewTag clears a tag, and when the parent then has no active direct child, it hides
 * the parent too, repeating upward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BelteRia
{
    public class UINewTag : MonoBehaviour
    {
        [SerializeField]
        protected string tagName;
        [SerializeField]
        protected bool isRoot;
        protected UINewTag parent;
        [SerializeField]
        protected UINewTag[] childNewTag;

        protected bool isActive;

        /// <summary>
        /// Only one root is tracked; a later root's Awake replaces it. The static ShowNewTag
        /// dereferences it, so it must be set before any path is shown.
        /// </summary>
        protected static UINewTag root = null;

        /// <summary>
        /// Being a set, it collapses duplicate paths that are queued before the root exists.
        /// </summary>
        protected static HashSet<string> cachedPathes = new HashSet<string>();
        public static void AppedCachePath(string _path)
        {
            cachedPathes.Add(_path);
        }
        /// <summary>
        /// Shows each queued path and then empties the queue, so each path is replayed only once.
        /// </summary>
        public static void DoCachePath()
        {
            var e = cachedPathes.GetEnumerator();
            while(e.MoveNext())
            {
                ShowNewTag(e.Current);
            }
            cachedPathes.Clear();
        }

        protected void Awake()
        {
            if(isRoot)
            {
                root = this;
                BuildChildTree();
                // Runs after root is assigned, because ShowNewTag starts its walk from root.
                DoCachePath();
            }
        }

        protected void OnDestroy()
        {
            if(root == this)
            {
                root = null;
            }
            parent = null;
            childNewTag = null;
        }

        protected void BuildChildTree()
        {
            if(childNewTag != null && childNewTag.Length > 0)
            {
                for(int i = 0; i < childNewTag.Length; i++)
                {
                    // Recursion links the whole subtree; every array entry must be non-null.
                    childNewTag[i].parent = this;
                    childNewTag[i].BuildChildTree();
                }
            }
        }

        public static void ShowNewTag(string _path)
        {
            string[] childNames = _path.Split('/');
            UINewTag current = root;
            for(int i = 0; i < childNames.Length; i++)
            {
                // For "menu/heroes", root's child "menu" is shown, then its child "heroes". The
                // root itself is never marked, and at the first unmatched name the walk stops with
                // the earlier tags left shown.
                current = current.GetChildTag(childNames[i]);
                if(current == null)
                {
                    break;
                }
                current.ShowNewTag();
            }
        }

        protected UINewTag GetChildTag(string _childName)
        {
            if(childNewTag != null && childNewTag.Length > 0)
            {
                for(int i = 0; i < childNewTag.Length; i++)
                {
                    if(childNewTag[i].tagName == _childName)
                    {
                        return childNewTag[i];
                    }
                }
            }
            return null;
        }

        public virtual void ShowNewTag()
        {
            isActive = true;
        }
        /// <summary>
        /// Looks only at direct children, not deeper descendants.
        /// </summary>
        protected bool hasActiveChild
        {
            get
            {
                if (childNewTag != null && childNewTag.Length > 0)
                {
                    for (int i = 0; i < childNewTag.Length; i++)
                    {
                        if (childNewTag[i].isActive)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public virtual void HideNewTag()
        {
            if (isActive)
            {
                isActive = false;
                if (parent != null)
                {
                    // Recursion stops at the first ancestor that still has an active child, or at
                    // the root.
                    if (!parent.hasActiveChild)
                    {
                        parent.HideNewTag();
                    }
                }
            }
        }
        /// <summary>
        /// Only a toggle switching on clears the badge; switching off does nothing.
        /// </summary>
        public void OnToggle(bool _value)
        {
            if(_value)
            {
                HideNewTag();
            }
        }
    }

}
