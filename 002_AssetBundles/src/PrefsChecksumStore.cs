/*
 * Detects changes to a fixed list of PlayerPrefs string entries made without resaving the token.
 * It stores an MD5 hex digest of their joined values under "CHECKSUM" plus the suffix. Callers
 * resave the token after each legitimate change and verify it later.
 */
using UnityEngine;

public class PrefsChecksumStore
{
    private string keySuffix;

    private System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();

    public PrefsChecksumStore(string keySuffix, params string[] keys)
    {
        this.keySuffix = keySuffix;
        string[] array = keys;
        foreach (string key in array)
        {
            this.keys.Add(key);
        }
        // Seeds the token on first construction so a fresh install verifies as matching.
        if (!PlayerPrefs.HasKey("CHECKSUM" + keySuffix))
        {
            SaveChecksumToken();
        }
    }

    public void SaveChecksumToken()
    {
        string checksum = ComputeChecksum();
        PlayerPrefs.SetString("CHECKSUM" + keySuffix, checksum);
        PlayerPrefs.Save();
    }

    public bool VerifyChecksumToken()
    {
        if (!PlayerPrefs.HasKey("CHECKSUM" + keySuffix))
        {
            // With no stored token, verification passes.
            return true;
        }
        string storedChecksum = PlayerPrefs.GetString("CHECKSUM" + keySuffix);
        string currentChecksum = ComputeChecksum();
        return storedChecksum.Equals(currentChecksum);
    }

    private string ComputeChecksum()
    {
        string values = "";
        foreach (string key in keys)
        {
            // Key order matters: keys "a","b" with "a" set to "1" and "b" unset give "a:1b:"
            // before the suffix is appended.
            values = values + key + ":";
            if (PlayerPrefs.HasKey(key))
            {
                values += PlayerPrefs.GetString(key);
            }
        }
        return Md5Hex(values + keySuffix);
    }

    private string Md5Hex(string input)
    {
        byte[] bytes = new System.Text.UTF8Encoding().GetBytes(input);
        byte[] hash = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(bytes);
        string hex = "";
        for (int i = 0; i < hash.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, for example 10 gives "0a", so the 16 MD5
            // bytes give 32 characters.
            hex += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }
        return hex.PadLeft(32, '0');
    }
}
