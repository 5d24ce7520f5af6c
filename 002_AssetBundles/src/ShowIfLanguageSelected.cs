/*
 * Decides in Awake whether its GameObject stays active, based on the selected language and the
 * number of days since the account started.
 */
using UnityEngine;

public class ShowIfLanguageSelected : MonoBehaviour
{
    public Language activeLanguage;

    public bool showForIos;

    public bool showForAndroid;

    public bool showForStandalone;

	public int minDaysFromInstallDate;

    private void Awake()
    {
        if (showForStandalone)
        {
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == activeLanguage)
            {
                base.gameObject.SetActive(value: true);
            }
            else
            {
                base.gameObject.SetActive(value: false);
            }
        }
        else
        {
            base.gameObject.SetActive(value: false);
        }
        // This check runs after the language check and can only hide the object, never show it.
        // For example, a minDaysFromInstallDate of 3 with 2 days elapsed hides it.
        if (Account.Current.GetDaysSinceStart() < minDaysFromInstallDate)
        {
            base.gameObject.SetActive(value: false);
        }
    }

    private void Start()
    {
    }
}
