using UnityEngine;

public class PrefsChecksumStore
{
    private string keySuffix;

    private System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();

    public PrefsChecksumStore(string keySuffix, params string[] keys)
    {
        this.keySuffix = keySuffix;
        string[] array = keys;
        foreach (string item in array)
        {
            this.keys.Add(item);
        }
        if (!PlayerPrefs.HasKey("CHECKSUM" + keySuffix))
        {
            SaveChecksumToken();
        }
    }

    public void SaveChecksumToken()
    {
        string text = ComputeChecksum();
        PlayerPrefs.SetString("CHECKSUM" + keySuffix, text);
        PlayerPrefs.Save();
    }

    public bool VerifyChecksumToken()
    {
        if (!PlayerPrefs.HasKey("CHECKSUM" + keySuffix))
        {
            return true;
        }
        string text = PlayerPrefs.GetString("CHECKSUM" + keySuffix);
        string text2 = ComputeChecksum();
        return text.Equals(text2);
    }

    private string ComputeChecksum()
    {
        string text = "";
        foreach (string item in keys)
        {
            text = text + item + ":";
            if (PlayerPrefs.HasKey(item))
            {
                text += PlayerPrefs.GetString(item);
            }
        }
        return Md5Hex(text + keySuffix);
    }

    private string Md5Hex(string input)
    {
        byte[] bytes = new System.Text.UTF8Encoding().GetBytes(input);
        byte[] array = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(bytes);
        string text = "";
        for (int i = 0; i < array.Length; i++)
        {
            text += System.Convert.ToString(array[i], 16).PadLeft(2, '0');
        }
        return text.PadLeft(32, '0');
    }
}
