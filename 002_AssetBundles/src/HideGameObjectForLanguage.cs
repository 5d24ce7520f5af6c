/*
 * Deactivates its GameObject on enable based on the selected language: it hides if that language
 * is in the first list, or if the second list is non-empty and lacks it. Nothing is checked before
 * the app is initialized, and the object never reactivates itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideGameObjectForLanguage : MonoBehaviour
{
    public List<Language> hideIfLanguageInList;
    public List<Language> hideIfLanguageNotInList;

    void Start()
    {

    }

    void OnEnable()
    {
        if (!AppManager.IsInitialized()) return;
        for (int i = 0; i < hideIfLanguageInList.Count; i++)
        {
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == hideIfLanguageInList[i])
            {
                gameObject.SetActive(false);
                return;
            }
        }
        // An empty list turns this second rule off.
        if (hideIfLanguageNotInList.Count > 0)
        {
            bool notInList = true;
            for (int i = 0; i < hideIfLanguageNotInList.Count; i++)
            {
                if (LanguageManager.SharedInstance.GetSelectedLanguage() == hideIfLanguageNotInList[i])
                {
                    notInList = false;
                    break;
                }
            }
            if (notInList)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
