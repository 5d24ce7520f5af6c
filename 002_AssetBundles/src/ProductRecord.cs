/*
 * Holds one store product read from a JSON entry. LoadAccountEntry fills the title, the product
 * type, nine integer ids wrapped in KeyedInt, two label texts, a hint and a description.
 * GetLocalizedLabel later picks the Russian or English label based on the selected language.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class ProductRecord
{
    public string Title;

    public ProductType ProductKind;

    public KeyedInt FirstId;

    public KeyedInt SecondId;

    public KeyedInt ThirdId;

    public KeyedInt FourthId;

    public KeyedInt FifthId;

    public KeyedInt SixthId;

    public KeyedInt SeventhId;

    public KeyedInt EighthId;

    public KeyedInt NinthId;

    private string textRu;
    private string textEn;

    public string Hint;

    public string Description;

    public ProductRecord()
    {
    }

    /// <summary>
    /// Maps 0, 1 and 2 to Consumable, NonConsumable and Subscription. Any other value is reported
    /// through AppUtilities.DiscardNoticeJ and falls back to Consumable.
    /// </summary>
    public static ProductType IndexToProductType(int value)
    {
        if(value == 0)
        {
            return ProductType.Consumable;
        }

        if (value == 1)
        {
            return ProductType.NonConsumable;
        }

        if (value == 2)
        {
            return ProductType.Subscription;
        }

        AppUtilities.DiscardNoticeJ("StringToProductType() unknown value.");

        return ProductType.Consumable;
    }

    public void LoadAccountEntry(SimpleJSON.JSONObject json)
    {
        Title = json["pid"];

        ProductKind = IndexToProductType(json["t"].AsInt);

        FirstId = new KeyedInt(json["h"].AsInt);
        SecondId = new KeyedInt(json["e"].AsInt);
        ThirdId = new KeyedInt(json["w"].AsInt);
        FourthId = new KeyedInt(json["s"].AsInt);
        FifthId = new KeyedInt(json["o"].AsInt);
        SixthId = new KeyedInt(json["a"].AsInt);
        SeventhId = new KeyedInt(json["d"].AsInt);
        EighthId = new KeyedInt(json["i"].AsInt);
        NinthId = new KeyedInt(json["ii"].AsInt);

        // Both texts start from "u", so when "uen" is absent the English label equals the Russian
        // one.
        textRu = textEn = json["u"];

        if(json["uen"] != null)
        {
            textEn = json["uen"];
        }

        Hint = json["dp"];

        Description = json["dps"];
    }

    /// <summary>
    /// Russian selection returns the Russian text, and every other language gets the English text.
    /// </summary>
    public string GetLocalizedLabel()
    {
        if(LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
        {
            return textRu;
        }

        return textEn;
    }
}
