/*
 * Builds a formula with four $ variables once in Awake. On click, it parses four text fields as
 * integers, evaluates the formula with them, and logs the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class TESTAI : MonoBehaviour {

    Incoming.Script.PELVITIXFormulaMultiUnknowns formula;

    public Text t1, t2, t3, t4;

    void Awake()
    {
        formula = new Incoming.Script.PELVITIXFormulaMultiUnknowns("100 + $Weight * $Avpercentage + ( $Star * $Level / 10 )");
    }

    public void OnClick()
    {
       
        // int.Parse throws on empty or non-numeric text.
        Debug.Log(formula.GetValue(int.Parse(t1.text),  int.Parse(t2.text), int.Parse(t3.text), int.Parse(t4.text)));

    }
}
