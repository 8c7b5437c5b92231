/*
 * String extension that parses a plain integer, such as "12" to 12, and throws FormatException
 * carrying the input text when parsing fails.
 */
using System;

namespace Extensions;

public static class FormulaDecoder {
    public static int DecodeToInt(this string str) {
        if (int.TryParse(str, out int value)) {
            return value;
        }
        throw new FormatException("Formula decode failed: " + str);
    }
}
