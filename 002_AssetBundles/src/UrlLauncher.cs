/*
 * Builds a mailto link with escaped subject and body, then opens it through Unity.
 */
using UnityEngine;

public class UrlLauncher
{
    private static string EscapeMailtoText(string text)
    {
        // EscapeURL writes spaces as "+", but mailto links need %20.
        return WWW.EscapeURL(text).Replace("+", "%20");
    }

    public static void OpenMailtoUrl(string address, string subject, string body)
    {
        subject = EscapeMailtoText(subject);
        body = EscapeMailtoText(body);
        Application.OpenURL("mailto:" + address + "?subject=" + subject + "&body=" + body);
    }

    public UrlLauncher()
    {
    }
}
