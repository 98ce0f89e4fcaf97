/*
 * A recursive-descent parser computes the value of a formula. Evaluate calls ParseSum, which
 * handles + and - between the results of ParseProduct; ParseProduct handles * and / between the
 * results of ParseFactor. This layering makes * and / bind tighter than + and -, and each level is
 * left-associative, so "8 - 2 - 1" gives 5. All parsers share one position passed by ref, and each
 * leaves it just past what it consumed. Arithmetic runs in double and is cast to float only at the
 * end.
 */
using System;
using System.Globalization;

namespace DorreMex.Framework.Math
{
    /// <summary>
    /// Evaluates formulas such as "({0} + 2) * {1} / 4": numbers, + - * /, unary minus, parentheses, and {i}
    /// for the i-th value.
    /// </summary>
    public static class ExpressionEvaluator
    {
        public static float Evaluate(string formula, float[] values)
        {
            int position = 0;
            double result = ParseSum(formula, values, ref position);
            SkipSpaces(formula, ref position);
            // Anything left after a complete sum is an error: "1 2" parses 1, stops at the '2' and
            // throws.
            if (position < formula.Length)
            {
                throw new FormatException("Unexpected '" + formula[position] + "' at " + position + " in " + formula);
            }
            return (float)result;
        }

        private static double ParseSum(string f, float[] values, ref int p)
        {
            double result = ParseProduct(f, values, ref p);
            // SkipSpaces returns false at the end of the string, so the loop stops before f[p] is
            // read past the end.
            while (SkipSpaces(f, ref p) && (f[p] == '+' || f[p] == '-'))
            {
                char op = f[p++];
                double term = ParseProduct(f, values, ref p);
                result = op == '+' ? result + term : result - term;
            }
            return result;
        }

        private static double ParseProduct(string f, float[] values, ref int p)
        {
            double result = ParseFactor(f, values, ref p);
            while (SkipSpaces(f, ref p) && (f[p] == '*' || f[p] == '/'))
            {
                char op = f[p++];
                double factor = ParseFactor(f, values, ref p);
                // Dividing by zero in double gives infinity or NaN rather than an exception.
                result = op == '*' ? result * factor : result / factor;
            }
            return result;
        }

        private static double ParseFactor(string f, float[] values, ref int p)
        {
            if (!SkipSpaces(f, ref p))
            {
                throw new FormatException("Unexpected end of " + f);
            }

            char c = f[p];
            // A sign recurses into ParseFactor, so it applies to one factor only: "-2*3" negates 2
            // before multiplying, and "--3" gives 3.
            if (c == '-' || c == '+')
            {
                p++;
                double operand = ParseFactor(f, values, ref p);
                return c == '-' ? -operand : operand;
            }

            if (c == '(' || c == '{')
            {
                p++;
                // The index inside braces goes through ParseNumber and is truncated by the int
                // cast, so "{1.7}" reads values[1].
                double inner = c == '(' ? ParseSum(f, values, ref p) : values[(int)ParseNumber(f, ref p)];
                SkipSpaces(f, ref p);
                char close = c == '(' ? ')' : '}';
                if (p >= f.Length || f[p] != close)
                {
                    throw new FormatException("Missing '" + close + "' in " + f);
                }
                p++;
                return inner;
            }

            return ParseNumber(f, ref p);
        }

        private static double ParseNumber(string f, ref int p)
        {
            SkipSpaces(f, ref p);
            int start = p;
            // Only digits and dots are taken, so "1e3" stops at 'e'. A run such as "1.2.3" reaches
            // double.Parse and throws there.
            while (p < f.Length && (char.IsDigit(f[p]) || f[p] == '.'))
            {
                p++;
            }
            if (start == p)
            {
                throw new FormatException("Number expected at " + start + " in " + f);
            }
            // The invariant culture keeps '.' as the decimal separator whatever the machine's
            // locale is.
            return double.Parse(f.Substring(start, p - start), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns whether any character is left.
        /// </summary>
        private static bool SkipSpaces(string f, ref int p)
        {
            while (p < f.Length && char.IsWhiteSpace(f[p]))
            {
                p++;
            }
            return p < f.Length;
        }
    }
}
