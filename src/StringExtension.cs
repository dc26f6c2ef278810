/*
 * Removes printable ASCII characters that are not letters or digits, so "a-b c!" becomes "abc";
 * non-ASCII characters stay.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public static class StringExtension
{
    public static string compact(this string str)
    {
        var pattern = "((?=[ -~]+)[^A-Za-z0-9])";
        var regex = new Regex(pattern);
        str = regex.Replace(str, string.Empty);

        return str;
    }
}
