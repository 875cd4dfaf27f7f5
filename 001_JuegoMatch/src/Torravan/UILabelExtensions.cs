/*
 * Applies Japanese line-breaking rules (kinsoku) to NGUI label text: when the label's own wrap
 * would start a line with a listed character, the character before it is carried down to that
 * line. JapaneseHyphenate first checks whether wrapping changes the text at all.
 * InvokeJapaneseHyphenate splits the text into paragraphs at its existing line feeds.
 * JapaneseHyphenateSingleLine wraps each paragraph and, after carrying a character down, rewraps
 * the rest recursively so the same check runs on it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;

namespace Torravan
{
public static class UILabelExtensions
{
    /// <summary>
    /// Labelの最終行の最後の文字に\nを付けて、ラベルを再指定します.
    /// </summary>
    public static void SetLineEndWrapText(this UILabel label, string text)
    {
        label.text = label.JapaneseHyphenate(text.ReplaceLineFeed());
    }

    /// <summary>
    /// Characters that may not begin a wrapped line; ContainsCharacter scans this array linearly
    /// for each line's first character.
    /// </summary>
    private static readonly char[] JapaneseHyphenationChars = ",)]｝、。）〕〉》」』】〙〗〟’”｠»ァィゥェォッャュョヮヵヶっぁぃぅぇぉっゃゅょゎ‐゠–〜ー?!！？‼⁇⁈⁉・:;。."
        .ToCharArray();

    public static string JapaneseHyphenate(this UILabel label, string text)
    {
        if (text == null)
        {
            return string.Empty;
        }

        var wrapText = string.Empty;
        // When Wrap reports that the text does not fit, the comparison uses the label's current
        // text instead, so the input goes on to hyphenation unless the label already shows it.
        if (!label.Wrap(text, out wrapText))
        {
            wrapText = label.text;
        }

        // An unchanged wrap means no line break was added, so no breaking rule can apply.
        if (wrapText.Equals(text))
        {
            return text;
        }

        return label.InvokeJapaneseHyphenate(text);
    }

    private static string JapaneseHyphenateSingleLine(this UILabel label, string strL)
    {
        if (strL == string.Empty)
        {
            return strL;
        }

        string resultStrL;
        // A failed wrap that cut text off is replaced by the whole input, which is then returned
        // unchanged just below.
        if (!label.Wrap(strL, out resultStrL) && resultStrL.Length < strL.Length)
        {
            resultStrL = strL;
        }

        if (resultStrL.Equals(strL))
        {
            return strL;
        }

        var lines = resultStrL.Split('\n');
        var sb = new StringBuilder();
        for (var i = 0; i < lines.Length; i++)
        {
            var line = lines[i];
            // Empty wrapped lines are dropped, and the first kept line never triggers a carry
            // because the output is still empty.
            if (line.Length == 0) continue;

            var head = line[0];
            // Example: a wrap of "あいう\n。えお" starts its second line with "。", so "う" is removed
            // from the output, "う。えお" is rewrapped recursively and appended, giving "あい\nう。えお"
            // when it fits.
            if (sb.Length > 0 && ContainsCharacter(head))
            {
                var tail = sb[sb.Length - 1];
                sb.Remove(sb.Length - 1, 1);

                var newLine = new StringBuilder();
                newLine.Append(tail);
                newLine.Append(line);
                // The remaining lines are joined without their breaks because those breaks came
                // only from wrapping, and the recursive call wraps them again.
                for (var j = (i + 1); j < lines.Length; j++)
                {
                    newLine.Append(lines[j]);
                }
                line = label.JapaneseHyphenateSingleLine(newLine.ToString());
                // Ends the loop, since the recursive result already holds every later line.
                i = lines.Length;
            }

            if (sb.Length > 0)
            {
                sb.Append("\n");
            }
            sb.Append(line);
        }
        return sb.ToString();
    }

    private static string InvokeJapaneseHyphenate(this UILabel label, string text)
    {
        // Normalising CRLF first makes Windows line endings split into paragraphs just like plain
        // line feeds.
        var normalizedStr = text.Replace("\r\n", "\n");
        var lines = normalizedStr.Split('\n');
        var sb = new StringBuilder();

        for (var i = 0; i < lines.Length; i++)
        {
            if (i > 0)
            {
                sb.Append("\n");
            }
            sb.Append(label.JapaneseHyphenateSingleLine(lines[i]));

        }

        return sb.ToString();
    }

    private static bool ContainsCharacter(char c)
    {
        return Array.Exists(JapaneseHyphenationChars, item => item.Equals(c));
    }
}
}
