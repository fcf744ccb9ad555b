/*
 * String and tk2d text-mesh helpers that center a label, estimate its width and break text into
 * lines. Word wrapping first splits on delimiters, then splits again so each Chinese or Japanese
 * character becomes its own unit. Units are packed greedily by an estimated width in which
 * characters in 0x3000–0xFAFF count 2 and others count 1. Spaces are restored only between two
 * non-CJK units.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextMeshUtility
{
    public static void CenterLabel(Transform parent, tk2dTextMesh label, Vector3 offset)
    {
        label.transform.position = parent.transform.position + offset;
        label.anchor = TextAnchor.MiddleCenter;
        // Commit makes tk2d rebuild the mesh with the new position anchor.
        label.Commit();
    }

    public static void CenterLabelWithScaleWorkaround(Transform parent, tk2dTextMesh label, Vector3 offset)
    {
        var theScale = label.transform.localScale;
        // Both the transform and the text scale have their x sign flipped, so the product of the
        // two x factors keeps its sign.
        theScale.x = -theScale.x;
        var textScale = label.scale;
        textScale.x = -textScale.x;
        label.scale = textScale;
        label.transform.localScale = theScale;
        CenterLabel(parent, label, offset);
    }

    public static float GetEstimatedLength(string text, tk2dTextMesh textMesh)
    {
        var width = textMesh.font.largestWidth;
        // Gives an upper estimate of character count times the widest glyph; for example, 5
        // characters at largestWidth 0.6 give 3.
        return (text.Length * width);
    }

    public static string GetWrappedText(string text, char[] splitChars) {
        var segments = text.Split(splitChars);
        var wrappedText = string.Empty;
        foreach (string segment in segments) {
            // Every segment, including the last, is followed by a newline, and adjacent separators
            // produce blank lines. For example, "a,b" split on ',' gives "a\nb\n".
            wrappedText = wrappedText + segment + "\n";
        }

        return wrappedText;
    }

    public static string GetWordWrappedTextExplicitLinebreaks(string text, int lineWidth, char[] wordDelimiters = null) {
        // '|' forces a break; each piece is wrapped on its own and followed by a newline,
        // including the last.
        var breakSplit = text.Split(new char[] { '|' });
        var chunks = string.Empty;
        foreach (var chunk in breakSplit)
        {
            chunks = chunks + GetWordWrappedText(chunk, lineWidth, wordDelimiters) + "\n";
        }
        return chunks;
    }

    public static string GetWordWrappedText(string text, int lineWidth, char[] wordDelimiters = null)
    {
        // A null delimiter array makes string.Split split on whitespace; the resulting empty
        // entries are dropped by SplitChineseCharacters.
        var words = text.Split(wordDelimiters);
        var formattableUnits = SplitChineseCharacters(words);
        var wrappedText = string.Empty;
        var currentLine = string.Empty;
        var isFirst = true;
        foreach (var word in formattableUnits)
        {
            var currentLineRealWidth = Length(currentLine);
            var wordRealWidth = Length(word);
            // The 1 reserves room for a separating space, even where none will be inserted.
            var newLineWidth = currentLineRealWidth + 1 + wordRealWidth;
            // Breaks once the line would reach lineWidth, so packed lines stay below it. For
            // example, with lineWidth 10, "hello" (5) plus "world" gives 5 + 1 + 5 = 11, so
            // "world" starts a new line.
            if (newLineWidth >= lineWidth)
            {
                wrappedText = wrappedText + currentLine + "\n";
                currentLine = word;
            }
            else
            {
                if (!isFirst)
                {
                    // CJK units join their neighbors with no space; two non-CJK words get one
                    // space between them.
                    if (!IsWordSeparableCharacter(currentLine[currentLine.Length - 1]) &&
                        !IsWordSeparableCharacter(word[0]))
                    { 
                        currentLine += " ";
                    }
                }
                currentLine += word;
            }

            if (isFirst)
            {
                isFirst = false;
            }
        }

        wrappedText += currentLine;

        return wrappedText;
    }

    private static int Length(string s)
    {
        var width = 0;
        foreach (var c in s)
        {
            width += GetEstimatedCharacterWidth(c);
        }

        return width;
    }

    private static int GetEstimatedCharacterWidth(char c)
    {
        if (IsAsianWideCharacter(c))
        {
            return 2;
        }

        return 1;
    }
    
    /// <summary>
    /// For example, a word made of "ab", two CJK characters, then "cd" yields "ab", each character
    /// alone, then "cd"; empty input words add nothing.
    /// </summary>
    private static List<string> SplitChineseCharacters(string[] words)
    {
        var newWords = new List<string>();
        foreach (var word in words)
        {
            var nextWord = string.Empty;
            for (var index = 0; index < word.Length; index++)
            {
                var character = word[index];
                if (nextWord.Length == 0)
                {
                    if (IsWordSeparableCharacter(character))
                    {
                        newWords.Add(string.Empty + character);
                    }
                    else
                    {
                        nextWord = nextWord + character;
                    }
                }
                else
                {
                    if (IsWordSeparableCharacter(character))
                    {
                        newWords.Add(nextWord);
                        nextWord = string.Empty;
                        newWords.Add(string.Empty + character);
                    }
                    else
                    {
                        nextWord = nextWord + character;
                    }
                }
            }
            if (nextWord.Length > 0)
            {
                newWords.Add(nextWord);
            }
        }

        return newWords;
    }

    private static bool IsWordSeparableCharacter(char c)
    {
        return IsChinese(c) || IsJapanese(c);
    }

    private static bool IsChinese(char c)
    {
        int code = (int)c;
        return  (0x3400 <= code && code <= 0x4DFF) ||
                (0x4E00 <= code && code <= 0x9FFF) ||
                (0xF900 <= code && code <= 0xFAFF);
    }

    private static bool IsJapanese(char c)
    {
        int code = (int)c;
        return (0x3000 <= code && code <= 0x30FF) || 
               (0x4E00 <= code && code <= 0x9FAF);
    }

    private static bool IsAsianWideCharacter(char c)
    {
        var code = (int)c;
        // This range contains every range tested by IsChinese and IsJapanese, so each separable
        // character counts as width 2.
        var isAsianWideCharacter = (0x3000 <= code && code <= 0xFAFF);

        return isAsianWideCharacter;
    }
}
