/*
 * Compiles an infix formula once, in the constructor, into a postfix program, then evaluates it as
 * often as needed against an array of unknown values. Parsing is a shunting-yard pass: operands go
 * straight into the program, and operators wait on a stack until a ')', the end of the text or a
 * later operator of equal or lower precedence pushes them out. codes and operands are parallel
 * lists with one entry per step. Unbalanced parentheses, unknown characters and a leading '*' or
 * '/' throw FormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Incoming.Script
{
    /// <summary>
    /// An expression of numbers, + - * /, parentheses and unknowns written $Name, e.g.
    /// "100 + $Weight * $Avpercentage + ( $Star * $Level / 10 )". GetValue takes the unknowns'
    /// values in the order of their first appearance. Division is in floating point, so "1 / 0"
    /// is +infinity.
    /// </summary>
    public class PELVITIXFormulaMultiUnknowns
    {
        // The expression in postfix order: 'n' a number, 'x' an unknown (its index in operands),
        // '~' negation, or an operator.
        private List<char> codes = new List<char>();
        private List<double> operands = new List<double>();
        /// <summary>
        /// Names in order of first appearance. A name's position here is its index into GetValue's
        /// arguments.
        /// </summary>
        private List<string> unknowns = new List<string>();

        public PELVITIXFormulaMultiUnknowns(string _formula) : this(_formula, false) { }

        /// <summary>
        /// With _oneUnknown every name, with or without '$', stands for the same single unknown.
        /// </summary>
        internal PELVITIXFormulaMultiUnknowns(string _formula, bool _oneUnknown)
        {
            Stack<char> waiting = new Stack<char>();
            // True where the next token must be an operand (at the start, or after an operator or
            // sign), so a '-' there means negation rather than subtraction.
            bool expectOperand = true;
            int i = 0;
            while (i < _formula.Length)
            {
                char c = _formula[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (char.IsDigit(c) || c == '.')
                {
                    int start = i;
                    while (i < _formula.Length && (char.IsDigit(_formula[i]) || _formula[i] == '.')) i++;
                    // Invariant culture keeps '.' as the decimal point under any device locale. A
                    // run such as "1.2.3" makes double.Parse throw FormatException.
                    Append('n', double.Parse(_formula.Substring(start, i - start), CultureInfo.InvariantCulture));
                    expectOperand = false;
                }
                else if (c == '$' || char.IsLetter(c) || c == '_')
                {
                    int start = i++;
                    while (i < _formula.Length && (char.IsLetterOrDigit(_formula[i]) || _formula[i] == '_')) i++;
                    // The name keeps its '$', so "$A" and "A" are two different unknowns unless
                    // _oneUnknown is set.
                    string name = _formula.Substring(start, i - start);
                    int index = 0;
                    if (!_oneUnknown)
                    {
                        index = unknowns.IndexOf(name);
                        if (index < 0)
                        {
                            unknowns.Add(name);
                            index = unknowns.Count - 1;
                        }
                    }
                    // The unknown's index is stored as the step's operand and cast back to int in
                    // Evaluate.
                    Append('x', index);
                    expectOperand = false;
                }
                else if (c == '(')
                {
                    waiting.Push(c);
                    i++;
                }
                else if (c == ')')
                {
                    while (waiting.Count > 0 && waiting.Peek() != '(') Append(waiting.Pop(), 0);
                    if (waiting.Count == 0)
                    {
                        throw new FormatException("Unbalanced ')' in formula: " + _formula);
                    }
                    waiting.Pop();
                    i++;
                }
                else if (c == '+' || c == '-' || c == '*' || c == '/')
                {
                    // A leading '+' is dropped and a leading '-' becomes '~' on the stack.
                    // expectOperand stays true, so an operand or another sign follows.
                    if (expectOperand)
                    {
                        // A sign before an operand.
                        if (c == '-') waiting.Push('~');
                        else if (c != '+') throw new FormatException("Missing operand in formula: " + _formula);
                    }
                    else
                    {
                        while (waiting.Count > 0 && waiting.Peek() != '(' && Precedence(waiting.Peek()) >= Precedence(c)) Append(waiting.Pop(), 0);
                        // Pushed only after every waiting operator of equal or higher precedence
                        // has been appended, so operators are left-associative. For example, "8 -
                        // 3 - 2" becomes 8 3 - 2 - and gives 3, and "100 + 20 * x" becomes 100 20
                        // x * +.
                        waiting.Push(c);
                        expectOperand = true;
                    }
                    i++;
                }
                else
                {
                    throw new FormatException("Unexpected '" + c + "' in formula: " + _formula);
                }
            }
            while (waiting.Count > 0)
            {
                // Leftover operators are appended from the top down. A '(' still waiting here was
                // never closed.
                char op = waiting.Pop();
                if (op == '(')
                {
                    throw new FormatException("Unbalanced '(' in formula: " + _formula);
                }
                Append(op, 0);
            }
        }

        public float GetValue(params float[] _unknowns)
        {
            return (float)Evaluate(_unknowns);
        }

        /// <summary>
        /// An empty formula is 0.
        /// </summary>
        internal double Evaluate(float[] _unknowns)
        {
            // Each step pushes at most one value, so codes.Count + 1 slots are enough.
            double[] stack = new double[codes.Count + 1];
            int top = 0;
            for (int i = 0; i < codes.Count; i++)
            {
                switch (codes[i])
                {
                    case 'n':
                        stack[top++] = operands[i];
                        break;
                    case 'x':
                        // An unknowns array shorter than the formula's count of names throws
                        // IndexOutOfRangeException here.
                        stack[top++] = _unknowns[(int)operands[i]];
                        break;
                    case '~':
                        // Negation works in place on the top value. For example, "-2 * 3" becomes
                        // 2 ~ 3 *, because '~' outranks '*', and gives -6.
                        stack[top - 1] = -stack[top - 1];
                        break;
                    default:
                        double right = stack[--top];
                        double left = stack[top - 1];
                        switch (codes[i])
                        {
                            case '+': stack[top - 1] = left + right; break;
                            case '-': stack[top - 1] = left - right; break;
                            case '*': stack[top - 1] = left * right; break;
                            // Only '/' reaches here. Double division gives infinity or NaN on zero
                            // instead of throwing.
                            default: stack[top - 1] = left / right; break;
                        }
                        break;
                }
            }
            return top == 0 ? 0 : stack[top - 1];
        }

        private void Append(char _code, double _operand)
        {
            codes.Add(_code);
            // Operators get operand 0 so the two lists stay aligned by step index.
            operands.Add(_operand);
        }

        private static int Precedence(char _op)
        {
            if (_op == '~') return 3;
            if (_op == '*' || _op == '/') return 2;
            return 1;
        }
    }
}
