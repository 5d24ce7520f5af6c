/*
 * Static string and file helpers: path-fragment extractors that scan a string once and keep only
 * the part after the last separator, text cleanups that rewrite quotes, dashes and spaces, and
 * file reads, writes and existence checks under Unity's persistent-data and streaming-assets
 * folders. Each file helper catches any exception, logs it through
 * AppUtilities.LogExceptionWithPrefix and returns a fallback ("" or false), so callers never see
 * the error.
 */
using System.Text;
using System.IO;
using UnityEngine;

public class TextFileHelper
{
    /// <summary>
    /// Clears the buffer at each '.', so only the text after the last dot survives: "a.b.c" gives
    /// "c", "noext" gives "noext", and "file." gives "".
    /// </summary>
    public static string ExtractAfterLastDot(string value)
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] == '.')
            {
                builder.Length = 0;
            }
            else
            {
                builder.Append(value[i]);
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// A missing file and an empty file both come back as "", so callers cannot tell them apart.
    /// </summary>
    public static string ReadAllTextOrEmpty(string path)
    {
        try
        {
            return File.ReadAllText(path);
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
            return "";
        }
    }

    public static void WritePersistentTextFile(string contents, string fileName)
    {
        try
        {
            // With an empty persistent path the write is skipped silently, rather than writing to
            // "/" plus the name at the root.
            if (Application.persistentDataPath.Length > 0)
            {
                File.WriteAllText(Application.persistentDataPath + "/" + fileName, contents);
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }

    /// <summary>
    /// The name is passed through as given, not joined to persistentDataPath; see
    /// PersistentSlashFileExists for that.
    /// </summary>
    public static bool FileExistsOrFalse(string fileName)
    {
        try
        {
            return File.Exists(fileName);
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
            return false;
        }
    }

    public static string ReadStreamingFileTextRaw(string fileName)
    {
        try
        {
            return File.ReadAllText(Application.streamingAssetsPath + "/" + fileName);
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
            return "";
        }
    }

    public static string ReadPersistentFileText2(string fileName)
    {
        try
        {
            return File.ReadAllText(Application.persistentDataPath + "/" + fileName);
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
            return "";
        }
    }

    public static string FixQuoteSpacing(string text)
    {
        // Each Replace pass removes one space before a closing quote-comma, so the three passes
        // shorten a run of up to three spaces: "x   \"," becomes "x\",".
        text = text.Replace(" \",", "\",");
        text = text.Replace(" \",", "\",");
        text = text.Replace(" \",", "\",");
        return text;
    }

    /// <summary>
    /// Works like ExtractAfterLastDot but on '/': "dir/sub/f.txt" gives "f.txt", and a trailing
    /// slash gives "".
    /// </summary>
    public static string ExtractAfterSlash(string value)
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] == '/')
            {
                builder.Length = 0;
            }
            else
            {
                builder.Append(value[i]);
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Appends each segment only when a '/' closes it, so the trailing segment is dropped and the
    /// result is the directory part with its slash: "a/b/c.txt" gives "a/b/", and a string with no
    /// slash gives "".
    /// </summary>
    public static string SplitOnSlashSegments(string value)
    {
        StringBuilder segment = new StringBuilder();
        StringBuilder output = new StringBuilder();

        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] == '/')
            {
                segment.Append(value[i]);
                output.Append(segment.ToString());
                segment.Length = 0;
            }
            else
            {
                segment.Append(value[i]);
            }
        }

        return output.ToString();
    }

    public static string ExtractBaseNameBeforeDot(string value)
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] == '/')
            {
                builder.Length = 0;
            }
            else
            {
                builder.Append(value[i]);
            }
        }

        string result = builder.ToString();
        // The dot is searched only in the final path segment, so "dir.v2/file.tar.gz" gives
        // "file.tar", while "dir.v2/file" keeps "file".
        int dotIndex = result.LastIndexOf(".");

        if (dotIndex >= 0)
        {
            return result.Substring(0, dotIndex);
        }

        return result;
    }

    public static bool PersistentSlashFileExists(string fileName)
    {
        try
        {
            // Returns false rather than checking a root-relative path when the persistent path is
            // empty.
            if (Application.persistentDataPath.Length > 0)
            {
                return File.Exists(Application.persistentDataPath + "/" + fileName);
            }
            return false;
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
            return false;
        }
    }

    /// <summary>
    /// Replacements run in order, mapping typographic quote marks to ASCII ' and ", several dash
    /// forms to '-' or an em dash, wide spaces to a plain space and the ellipsis to three dots.
    /// </summary>
    public static string NormalizeTypographicQuotes(string text)
    {
        text = text.Replace("`", "'");
        text = text.Replace("‘", "'");
        text = text.Replace("’", "'");
        text = text.Replace("′", "'");
        text = text.Replace("́ ́", "'");
        text = text.Replace("́ ̀", "'");
        text = text.Replace("〃", "\"");
        text = text.Replace("″", "\"");
        text = text.Replace("”", "\"");
        text = text.Replace("“", "\"");
        text = text.Replace("„", "\"");
        text = text.Replace("‟", "\"");
        text = text.Replace("‐", "-");
        text = text.Replace("–", "—");
        text = text.Replace("−", "—");
        text = text.Replace("‑", "-");
        text = text.Replace("⁃", "-");
        text = text.Replace(" ", " ");
        text = text.Replace("\u2003", " ");
        text = text.Replace("\u2002", " ");
        text = text.Replace("…", "...");
        text = text.Replace("…", "...");
        // The zero-width space is removed outright.
        text = text.Replace("\u200B", "");
        text = text.Replace("\u00A0\u200B", " ");
        return text;
    }

    /// <summary>
    /// Checks the whole string, folders included: "dir.v2/file" counts as having a dot.
    /// </summary>
    public static bool HasNoDot(string value)
    {
        if (value.Contains("."))
        {
            return false;
        }
        return true;
    }
}
