/*
 * Hides this object on enable when the player's second extra spell slot is non-zero and equals the
 * attached item's spell.
 */
using UnityEngine;

public class CleanWaterHelper : MonoBehaviour {
    [SerializeField] PelreVio.CollectiveItem attachedItem;
    void OnEnable()
    {
        if(PelreVio.Player.instance != null &&
            PelreVio.Player.instance.extraSpellList[1] != 0 &&
            PelreVio.Player.instance.extraSpellList[1] == attachedItem.toCastSpellID)
        {
            gameObject.SetActive(false);
        }
    }
}
