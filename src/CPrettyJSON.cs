/*
 * Re-indents a compact JSON string with four spaces per level by scanning it one character at a
 * time. It tracks whether the scan is inside a string literal, so brackets, commas and colons
 * inside strings are copied unchanged.
 */
using System;
using System.Linq;
using System.Text;

public class CPrettyJSON
{
    private const string INDENT_STRING                     = "    ";

    /// <summary>
    /// An opening bracket starts a new line one level deeper, a closing bracket starts a new line
    /// one level shallower, a comma starts a new line at the current level, and a colon gains a
    /// trailing space. Existing whitespace is copied as it is.
    /// </summary>
    public static string FormatJson(string str)
    {
        int indent = 0;
        bool quoted = false;
        var sb = new StringBuilder();
        for (int i = 0; i < str.Length; i++)
        {
            char ch = str[i];
            switch (ch)
            {
                case  '[':
                case '{':
                {
                    sb.Append(ch);
                    if (!quoted)
                    {
                        sb.AppendLine();
                        Enumerable.Range(0, ++indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    break;
                }
                case ']':
                case '}':
                {
                    if (!quoted)
                    {
                        sb.AppendLine();
                        Enumerable.Range(0, --indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    sb.Append(ch);
                    break;
                }
                case '"':
                {
                    sb.Append(ch);
                    bool escaped = false;
                    // Counts the backslashes just before the quote, and an odd count marks it as
                    // escaped. Example: with one backslash, escaped becomes true and the string
                    // stays open; with two, it flips back to false and the quote ends the string.
                    int index = i;
                    while (index > 0 && str[--index] == '\\')
                        escaped = !escaped;
                    if (!escaped)
                        quoted = !quoted;
                    break;
                }
                case ',':
                {
                    sb.Append(ch);
                    if (!quoted)
                    {
                        sb.AppendLine();
                        Enumerable.Range(0, indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    break;
                }
                case ':':
                {
                    sb.Append(ch);
                    if (!quoted)
                        sb.Append(" ");
                    break;
                }
                default:
                {
                    sb.Append(ch);
                    break;
                }
            }
        }
        return sb.ToString();
    }

}
