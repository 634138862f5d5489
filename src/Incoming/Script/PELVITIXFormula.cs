namespace Incoming.Script
{
    /// <summary>
    /// A formula of one unknown, e.g. "100 + 20 * x" of a level, or the constant "1 / 0"
    /// (+infinity). Any name in it, with or without '$', stands for the unknown. The value is
    /// worked out in floating point and the int form truncates it.
    /// </summary>
    public class PELVITIXFormula
    {
        private PELVITIXFormulaMultiUnknowns expression;

        public PELVITIXFormula(string _formula)
        {
            expression = new PELVITIXFormulaMultiUnknowns(_formula, true);
        }

        public int GetValue(int _x)
        {
            return (int)expression.Evaluate(new float[] { _x });
        }

        public float GetValue(float _x)
        {
            return (float)expression.Evaluate(new float[] { _x });
        }
    }
}
