// Stand-in of TextMeshPro: TMP_Text and TextMeshProUGUI, which keep their text and settings; textInfo counts the characters of the text.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1 }

    public enum TextOverflowModes { Overflow = 0, Truncate = 3 }

    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex Tag = new Regex("<[^<>]*>");

        private string content = "";
        private readonly TMP_TextInfo info = new TMP_TextInfo();

        public virtual string text
        {
            get { return content; }
            set { content = value ?? ""; ForceMeshUpdate(); }
        }

        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }

        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; }
        public float fontSizeMax { get; set; } = 72f;
        public FontStyles fontStyle { get; set; }
        public float characterSpacing { get; set; }
        public TextOverflowModes overflowMode { get; set; }
        public TMP_TextInfo textInfo { get { return info; } }

        public void SetText(string sourceText) { text = sourceText; }

        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }

        // Rich-text tags are not characters; a sprite tag draws one.
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            // Every <...> is removed here, even one TextMeshPro does not know and would draw as
            // text, and a surrogate pair counts as two, where TextMeshPro counts one character.
            info.characterCount = Tag.Replace(content, m => m.Value.StartsWith("<sprite") ? "\uFFFC" : "").Length;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
