using System.Text;

/// <summary>
/// Scanning helpers for label-and-text strings such as "KEY [text]" and "[WINTIP][red]".
/// </summary>
public static class CI18N
{
    /// <summary>
    /// Skips blanks, line ends and comments ("// ..." to the line end, "/* ... */").
    /// </summary>
    public static void skipWhiteSpace(ref StringBuilderEx str, ref int idx, ref int length)
    {
        while (idx < length)
        {
            char c = str[idx];
            if (c == ' ' || c == '\t' || c == '\r' || c == '\n')
            {
                idx++;
            }
            else if (c == '/' && idx + 1 < length && str[idx + 1] == '/')
            {
                while (idx < length && str[idx] != '\n')
                {
                    idx++;
                }
            }
            else if (c == '/' && idx + 1 < length && str[idx + 1] == '*')
            {
                idx += 2;
                while (idx < length && !(str[idx] == '*' && idx + 1 < length && str[idx + 1] == '/'))
                {
                    idx++;
                }
                idx = idx < length ? idx + 2 : length;
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// Reads a label of letters, digits, '_' and parentheses ("money_text_sil(fixed)") into label;
    /// false when none is there.
    /// </summary>
    public static bool parseLabel(ref StringBuilderEx str, ref int idx, ref int length, ref StringBuilderEx label)
    {
        label.Length = 0;
        while (idx < length && (char.IsLetterOrDigit(str[idx]) || str[idx] == '_' || str[idx] == '(' || str[idx] == ')'))
        {
            label.Append(str[idx]);
            idx++;
        }
        return label.Length > 0;
    }
}
