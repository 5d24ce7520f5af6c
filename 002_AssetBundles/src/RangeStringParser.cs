using UnityEngine;

public class RangeStringParser
{
    public int StartValue;
    public int EndValue = -1;

    /// <summary>
    /// Succeeds only on exactly two parts; int.Parse throws on non-numeric text.
    /// </summary>
    public bool TryParseCommaPair(string text)
    {
        string[] _text = AppUtilities.SplitKeepEmptyB(text, ',');
        if (_text != null)
        {
            if (_text.Length == 2)
            {
                this.StartValue = int.Parse(_text[0]);
                EndValue = int.Parse(_text[1]);
                return true;
            }
        }
        return false;
    }
}
