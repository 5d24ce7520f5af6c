using UnityEngine;

public class RangeStringParser
{
    public int StartValue;
    public int EndValue = -1;

    /// <summary>
    /// Succeeds only on exactly two numeric parts; otherwise returns false and leaves both values
    /// as they were.
    /// </summary>
    public bool TryParseCommaPair(string text)
    {
        string[] _text = AppUtilities.SplitKeepEmptyB(text, ',');
        if (_text != null)
        {
            if (_text.Length == 2)
            {
                int start, end;
                if (!int.TryParse(_text[0], out start) || !int.TryParse(_text[1], out end))
                {
                    return false;
                }
                this.StartValue = start;
                EndValue = end;
                return true;
            }
        }
        return false;
    }
}
