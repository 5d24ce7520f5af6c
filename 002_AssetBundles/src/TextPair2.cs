/*
 * A key and value string pair, both starting empty.
 */
using UnityEngine;

public class TextPair2
{
    public string Key = "";

    public string Value = "";
}
