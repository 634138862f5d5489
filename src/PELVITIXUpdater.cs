/*
 * Steps saved data forward between app versions. CheckPreVersion reads the last recorded version
 * from PlayerPrefs and defaults to "1.0.2". Update walks a sorted table keyed by numeric version
 * and runs each registered step after the old version, up to and including the new one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PelreVio;

public static class PELVITIXUpdater
{
    public const string currentVersion = "1.0.3";

    public static string CheckPreVersion()
    {
        return UnityEngine.PlayerPrefs.GetString("APPVersion", "1.0.2");
    }

    public static void Update(string _from, string _to)
    {
        UnityEngine.Debug.Log("update " + _from + " -> " + _to);
        SortedDictionary<int, Action> _checkupdates = new SortedDictionary<int, Action>();
        _checkupdates.Add(102, null);
        _checkupdates.Add(103, Update_102_103);
        // Dots are dropped before parsing, so "1.0.3" becomes 103. A non-numeric part makes
        // int.Parse throw.
        int fromValue = int.Parse(_from.Replace(".", string.Empty));
        int toValue = int.Parse(_to.Replace(".", string.Empty));
        // Downgrades, equal versions and versions missing from the table run nothing.
        if (toValue > fromValue && _checkupdates.ContainsKey(toValue) && _checkupdates.ContainsKey(fromValue))
        {
            SortedDictionary<int, Action>.Enumerator _enumerator = _checkupdates.GetEnumerator();
            bool _first = false;
            while (_enumerator.MoveNext())
            {
                // The old version's own entry is skipped. Going from 102 to 103 runs only
                // Update_102_103, and null entries are stepped over.
                if (_enumerator.Current.Key == fromValue)
                {
                    _first = true;
                }
                else if(_first)
                {
                    if (_enumerator.Current.Value != null)
                    {
                        _enumerator.Current.Value();
                    }
                    if (_enumerator.Current.Key == toValue)
                    {
                        break;
                    }
                }
            }           
        }
    }

    public static void Update_102_103()
    {
    } 
}
