/*
 * Splits a text into tokens separated by a delimiter character, '|' unless SetParser changes it,
 * returning one token per NextTocken call. A read position advances past each delimiter and
 * becomes -1 once the text is used up. A field opening with a double quote may contain the
 * delimiter and backslash-escaped quotes.
 */
using System;

public class MSG_paser
{
    string Text;
    string Tocken;

    int seek_old;
    int seek_new;
    char parser = '|';

    public MSG_paser(string text, int Seek = 0)
    {
        SetText(text, Seek);
    }

    public void SetText(string text, int Seek)
    {
        // Trailing NUL characters are dropped so they never end up in the last token.
        this.Text = text.TrimEnd('\0');
        this.SetSeek(Seek);
    }

    public string NextTocken()
    {

        // Once the end is reached, every later call returns an empty string.
        if (seek_old == -1)
            return string.Empty;

        bool look = false;

        if (seek_old + 1 < Text.Length && Text[seek_old] == '"')
        {
            int Offset = seek_old + 1;
            look = true;
            seek_old++;

            do
            {

                // A quote closes the field only when it is the last character or is followed by
                // the delimiter; other quotes stay as content and the search moves past them.
                seek_new = Text.IndexOf('"', Offset);
                if (seek_new == -1)
                    break;

                if (Text.Length > seek_new - 1 && Text[seek_new - 1] == '\\')
                {
                    Offset = seek_new + 1;
                    continue;
                }
                else if (Text.Length - 1 == seek_new)
                {
                    ++seek_new;
                    break;
                }
                else if (Text.Length > (seek_new + 1) && Text[seek_new + 1] == parser)
                {
                    ++seek_new;
                    break;
                }
                else
                {
                    Offset = seek_new + 1;
                    continue;
                }
            }
            while (seek_new != -1);
        }
        else
        {
            seek_new = Text.IndexOf(parser, seek_old);
        }
        // With no delimiter or closing quote found, the rest of the text becomes the last token.
        if (seek_new == -1)
        {
            Tocken = Text.Substring(seek_old);
            seek_old = -1;
        }
        else
        {
            if (look == true)
            {
                // Example: for a|"b|c"|d the second call starts at 3, finds the quote at 6
                // followed by '|', so seek_new is 7 and the token is b|c.
                Tocken = Text.Substring(seek_old, seek_new - seek_old - 1).Replace("\\\"", "\"");
            }
            else
            {
                Tocken = Text.Substring(seek_old, seek_new - seek_old);
            }
            seek_old = seek_new < Text.Length ? seek_new + 1 : -1;
        }

        return Tocken;
    }

    public void SetSeek(int index)
    {
        seek_new = seek_old = index;
    }

    public string GetText()
    {
        return Text.Substring(seek_new + 1);
    }

    public void SetParser(char _parser)
    {
        parser = _parser;
    }
}
