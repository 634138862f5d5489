/*
 * Registers its pages in a static name-to-page dictionary on Awake and empties that dictionary on
 * disable. GetPage returns null for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Incoming.UIExtension
{
    public class UINavigateBook : MonoBehaviour
    {
        public UINavigatePage[] allPages;

        public static Dictionary<string, UINavigatePage> index = new Dictionary<string, UINavigatePage>(48);

        void Awake()
        {
            for (int i = 0; i < allPages.Length; i++)
            {
                // Dictionary.Add throws on a duplicate pageName, so names must be unique among all
                // registered pages.
                index.Add(allPages[i].pageName, allPages[i]);
            }
        }
        void OnDisable()
        {
            index.Clear();
        }
        public static UINavigatePage GetPage(string _pageName)
        {
            if (index.ContainsKey(_pageName))
            {
                return index[_pageName];
            }

            return null;
        }
    }
}
