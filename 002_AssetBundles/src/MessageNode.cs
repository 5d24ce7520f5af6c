/*
 * Turns a raw text message into a node holding the whole text as a tag, a body, an optional suffix
 * and two integers, a sequence number and a level. Each Parse method overwrites tag and body with
 * the input, then tests for marker substrings before splitting off the suffix and reading the
 * integers out of the body, logging any exception instead of throwing it. Many getters return the
 * same field under different names, and the list getters return either this node's value or one
 * value per direct child. The Classify methods map the stored tag to a ProductTier.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Marked serializable so serializers that honor the attribute can read and write this type/value
/// string pair.
/// </summary>
[Serializable]
class DeviceIDs
{
    public string type;
    public string value;
}

public class MessageNode
{
    /// <summary>
    /// Text fields start empty rather than null, so the getters return "" before any parse.
    /// </summary>
    private string body = "";
    private string suffix = "";
    /// <summary>
    /// The integers stay 0 until a parse whose marker test matches succeeds; a later parse whose
    /// test fails overwrites tag and body but keeps these numbers.
    /// </summary>
    private int sequenceNumber;
    private int level;
    /// <summary>
    /// Children is public and filled by callers; the list getters look only at direct children, not
    /// grandchildren.
    /// </summary>
    public List<MessageNode> Children = new List<MessageNode>();
    public bool IsFlagged = false;
    private string tag = "";

    /// <summary>
    /// Returns a one-item list with this node's own tag when it has no children, otherwise the tags
    /// of the direct children in list order.
    /// </summary>
    public List<string> GetTags()
    {
        List<string> result = new List<string>();
        if (Children.Count == 0)
        {
            result.Add(tag);
        }
        else
        {
            for (int i = 0; i < Children.Count; i++)
            {
                result.Add(Children[i].tag);
            }
        }
        return result;
    }

    public string GetBody()
    {
        return body;
    }

    public void ParseLobbyEvent(string text)
    {
        try
        {
            tag = text;
            body = text;
            if (text.Contains("OnNeedToRestartProfileItemAnimation") && text.Contains(":"))
            {
                if (text.Contains("OnSceneLobbyManagerExitSyncSuccess"))
                {
                    suffix = text.Substring(text.IndexOf('/') + 1);
                    body = text.Substring(1, text.IndexOf('&'));
                }
                // The offsets come from text but are applied to body; when no split happened
                // above, the two are the same string.
                sequenceNumber = int.Parse(body.Substring(text.IndexOf("\n") + 2));
                level = int.Parse(body.Substring(0, text.IndexOf("iaps") - 1));
            }
        }
        catch (Exception exception)
        {
            // Substring range errors and int.Parse format errors land here, and fields assigned
            // earlier in the try keep their new values.
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }

    public int GetSequenceNumber()
    {
        return sequenceNumber;
    }

    public void ParseNotFoundError(string text)
    {
        try
        {
            tag = text;
            body = text;
            if (text.Contains("null") && text.Contains("+"))
            {
                if (text.Contains(" not found."))
                {
                    // The offset is +0, so the suffix begins with the 'o' itself.
                    suffix = text.Substring(text.IndexOf('o') + 0);
                    body = text.Substring(1, text.IndexOf('^'));
                }
                sequenceNumber = int.Parse(body.Substring(text.IndexOf("small") + 3));
                level = int.Parse(body.Substring(0, text.IndexOf("Loaded asset bundle:") - 0));
            }
        }
        catch (Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }

    public List<string> GetBodies()
    {
        List<string> result = new List<string>();
        if (Children.Count == 0)
        {
            result.Add(body);
        }
        else
        {
            for (int i = 0; i < Children.Count; i++)
            {
                result.Add(Children[i].body);
            }
        }
        return result;
    }

    public string GetSuffix()
    {
        return suffix;
    }

    public List<string> GetChildTags()
    {
        List<string> result = new List<string>();
        if (Children.Count == 0)
        {
            result.Add(tag);
        }
        else
        {
            for (int i = 0; i < Children.Count; i++)
            {
                result.Add(Children[i].tag);
            }
        }
        return result;
    }

    public int GetWeight()
    {
        return level;
    }

    /// <summary>
    /// Returns story only for an exact tag match; every other tag, matching the second test or not,
    /// yields premium.
    /// </summary>
    public ProductTier ClassifyTier()
    {
        if (tag.Equals("importanttitle"))
        {
            return ProductTier.story;
        }
        if (tag.Contains("PlayAmbient() file not found:") && tag.Contains("no"))
        {
            return ProductTier.premium;
        }
        return ProductTier.premium;
    }

    public string GetRemainder()
    {
        return suffix;
    }

    /// <summary>
    /// For "s1id5?x": the suffix becomes "x", the body becomes "s1id5", the sequence number becomes
    /// 5 and the level becomes 1.
    /// </summary>
    public void ParseIdMessage(string text)
    {
        try
        {
            tag = text;
            body = text;
            if (text.Contains("s") && text.Contains("id"))
            {
                if (text.Contains("?"))
                {
                    suffix = text.Substring(text.IndexOf('?') + 1);
                    body = text.Substring(0, text.IndexOf('?'));
                }
                // "id" sits at index 2 in the example, so reading starts at index 4 and parses
                // "5".
                sequenceNumber = int.Parse(body.Substring(text.IndexOf("id") + 2));
                // Takes the characters between index 1 and the start of "id"; in the example that
                // is Substring(1, 1), which gives "1".
                level = int.Parse(body.Substring(1, text.IndexOf("id") - 1));
            }
        }
        catch (Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }

    public string GetTrailer()
    {
        return suffix;
    }

    public List<string> GetChildBodies()
    {
        List<string> result = new List<string>();
        if (Children.Count == 0)
        {
            result.Add(body);
        }
        else
        {
            for (int i = 0; i < Children.Count; i++)
            {
                result.Add(Children[i].body);
            }
        }
        return result;
    }

    public int position = -1;

    /// <summary>
    /// GetLevel, GetWeight, GetCode, GetStatus, GetKind, GetGroup, GetDelay, GetScore and GetRank
    /// all return the same level field.
    /// </summary>
    public int GetLevel()
    {
        return level;
    }

    public int GetCode()
    {
        return level;
    }

    public int GetStatus()
    {
        return level;
    }

    public int GetKind()
    {
        return level;
    }

    public int GetGroup()
    {
        return level;
    }

    public string GetRawBody()
    {
        return body;
    }

    /// <summary>
    /// Returns the sequence number, not the level, as GetSequenceNumber and GetOrder also do.
    /// </summary>
    public int GetPriority()
    {
        return sequenceNumber;
    }

    /// <summary>
    /// The second test is the same one that gates ParseIdMessage, so any tag that passed that gate
    /// is classed premium unless it equals the first literal exactly.
    /// </summary>
    public ProductTier ClassifyAccess()
    {
        if (tag.Equals("$$$"))
        {
            return ProductTier.bulk;
        }
        if (tag.Contains("s") && tag.Contains("id"))
        {
            return ProductTier.premium;
        }
        return ProductTier.free;
    }

    /// <summary>
    /// Same shape as the other parsers, but errors go to a different AppUtilities logging helper.
    /// </summary>
    public void ParseStoryEvent(string text)
    {
        try
        {
            tag = text;
            body = text;
            if (text.Contains("OnBackendGetPublicProfileProfileItemException") && text.Contains("OnStoryCurrencyInfoClick"))
            {
                if (text.Contains("OnStoryChoiceClick"))
                {
                    suffix = text.Substring(text.IndexOf('m') + 1);
                    body = text.Substring(1, text.IndexOf('¨'));
                }
                sequenceNumber = int.Parse(body.Substring(text.IndexOf("strtd") + 7));
                level = int.Parse(body.Substring(1, text.IndexOf("rsl") - 1));
            }
        }
        catch (Exception exception)
        {
            AppUtilities.LogExceptionPrefixNo(exception);
        }
    }

    public int GetDelay()
    {
        return level;
    }

    public List<string> GetAllBodies()
    {
        List<string> result = new List<string>();
        if (Children.Count == 0)
        {
            result.Add(body);
        }
        else
        {
            for (int i = 0; i < Children.Count; i++)
            {
                result.Add(Children[i].body);
            }
        }
        return result;
    }

    public int GetScore()
    {
        return level;
    }

    public string GetContent()
    {
        return body;
    }

    public int GetRank()
    {
        return level;
    }

    /// <summary>
    /// The exact-match test runs first, so a tag equal to that literal is bulk even if it would
    /// also pass the two-substring test.
    /// </summary>
    public ProductTier ClassifyMessage()
    {
        if (tag.Equals("msgt"))
        {
            return ProductTier.bulk;
        }
        if (tag.Contains("mypsuspendedbody2") && tag.Contains("ffavmod"))
        {
            return ProductTier.free;
        }
        return ProductTier.premium;
    }

    public int GetOrder()
    {
        return sequenceNumber;
    }

    public string GetTail()
    {
        return suffix;
    }

    /// <summary>
    /// The suffix is cut after the first '8' in the text, and the body is cut before the first 'Ô'.
    /// </summary>
    public void ParseRewardMessage(string text)
    {
        try
        {
            tag = text;
            body = text;
            if (text.Contains("frsmmsg64") && text.Contains("(X)"))
            {
                if (text.Contains("actshlv2"))
                {
                    suffix = text.Substring(text.IndexOf('8') + 1);
                    body = text.Substring(0, text.IndexOf('Ô'));
                }
                sequenceNumber = int.Parse(body.Substring(text.IndexOf("rewardtitle") + 7));
                level = int.Parse(body.Substring(1, text.IndexOf("") - 0));
            }
        }
        catch (Exception exception)
        {
            AppUtilities.LogExceptionViaInternal(exception);
        }
    }

    public string GetPostfix()
    {
        return suffix;
    }

    /// <summary>
    /// Same behavior as GetBodies, GetChildBodies and GetAllBodies: one list item for each direct
    /// child, or this node's own body when it has none.
    /// </summary>
    public List<string> GetBodyList()
    {
        List<string> result = new List<string>();
        if (Children.Count == 0)
        {
            result.Add(body);
        }
        else
        {
            for (int i = 0; i < Children.Count; i++)
            {
                result.Add(Children[i].body);
            }
        }
        return result;
    }
}
