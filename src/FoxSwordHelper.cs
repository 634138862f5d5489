/*
 * When this component sits on an item and is disabled, it shows the sword held by the registered
 * fox companion's own FoxSwordHelper.
 */
using UnityEngine;
using PelreVio;

public class FoxSwordHelper : MonoBehaviour {
    [SerializeField] GameObject sword;
    public bool isThisOnItem = true;
    void OnDisable()
    {
        if(isThisOnItem && FriendlyAI.curAIs != null && FriendlyAI.curAIs.ContainsKey("AIFOX"))
        {
            FriendlyAI.curAIs["AIFOX"].GetComponent<FoxSwordHelper>().ShowSword();
        }
    }

    void ShowSword()
    {
        sword.SetActive(true);
    }

}
