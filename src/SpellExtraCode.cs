/*
 * Maps an extra-code name to a component added to the target.
 */
using System.Collections.Generic;
using UnityEngine;

static public class SpellExtraCode
{
    static Dictionary<string, int> ic;

    public static SpellNodeDetail.SpellExtraCodeBase AddExtraCode(GameObject _target, string _codeName, float _valueInfo)
    {
        switch (_codeName)
        {
            case "Protection":
                return _target.AddComponent<SpellNodeDetail.SpellExtraCode_Protection>();
        }

        // Unrecognised names add nothing and return null, so callers must check the result.
        return null;
    }
}
