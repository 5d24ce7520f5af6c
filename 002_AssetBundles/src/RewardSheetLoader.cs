/*
 * Stores a record of five texts, a level and a rank, which converts to and from a base64 string of
 * '$'-separated slots. ParseNotifyQueue decodes a record into the fields and BuildAchievementCode
 * encodes the fields back in the same slot order. Both methods log exceptions instead of throwing
 * them.
 */
using System.Collections.Generic;

public class RewardSheetLoader
{
    public string FirstText = "";
    public string SecondText = "";
    public string ThirdText = "";
    public string FourthText = "";
    public string FifthText = "";
    public int Level;
    public bool IsActive;
    public int Rank = 1;

    public void ParseNotifyQueue(string encoded)
    {
        try
        {
            // The slot order is First, Second, Third, Fifth, Level, Rank, then Fourth, and the
            // literal "null" marks an empty slot. A failure partway through, such as too few slots
            // or a non-numeric level, keeps the fields already assigned.
            List<string> parts = AppUtilities.SplitLinesTrimmed(AppUtilities.DecodeBase64Text(encoded), '$');
            FirstText = parts[0];
            if (FirstText == null || FirstText.Equals("null")) FirstText = "";
            SecondText = parts[1];
            if (SecondText == null || SecondText.Equals("null")) SecondText = "";
            ThirdText = parts[2];
            if (ThirdText == null || ThirdText.Equals("null")) ThirdText = "";
            FifthText = parts[3];
            if (FifthText == null || FifthText.Equals("null")) FifthText = "";
            Level = int.Parse(parts[4]);
            Rank = int.Parse(parts[5]);
            // The seventh slot is read only when rank is 2 or higher, and a missing one is only
            // logged.
            if (Rank >= 2)
            {
                try
                {
                    FourthText = parts[6];
                    if (FourthText == null || FourthText.Equals("null")) FourthText = "";
                }
                catch (System.Exception e)
                {
                    AppUtilities.LogExceptionWithPrefix(e);
                }
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    public string BuildAchievementCode()
    {
        try
        {
            // Empty texts are written as "null" and '$' is stripped so each value stays in one
            // slot. This rewrites the fields themselves.
            if (FirstText == null || FirstText.Length == 0) FirstText = "null";
            FirstText = FirstText.Replace("$", "");
            if (SecondText == null || SecondText.Length == 0) SecondText = "null";
            SecondText = SecondText.Replace("$", "");
            if (ThirdText == null || ThirdText.Length == 0) ThirdText = "null";
            ThirdText = ThirdText.Replace("$", "");
            if (FourthText == null || FourthText.Length == 0) FourthText = "null";
            FourthText = FourthText.Replace("$", "");
            if (FifthText == null || FifthText.Length == 0) FifthText = "null";
            FifthText = FifthText.Replace("$", "");
            return AppUtilities.EncodeBase64Text(FirstText + "$" + SecondText + "$" + ThirdText + "$" + FifthText + "$" + Level.ToString() + "$" + Rank.ToString() + "$" + FourthText);
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return "";
        }
    }

    /// <summary>
    /// Typing time of the body text in seconds: 0.04 a character at normal speed, twice that when
    /// slow and half when fast.
    /// </summary>
    public float ComputeColumnWidth(AnimationSpeed speed)
    {
        // For example, a 50-character FirstText at fast speed gives 50 × 0.02 = 1.0.
        float perCharacter = speed == AnimationSpeed.slow ? 0.08f : (speed == AnimationSpeed.fast ? 0.02f : 0.04f);
        return FirstText.Length * perCharacter;
    }
}
