/*
 * Wraps one in-app purchase so other code can read its identifiers, price, currency and receipt
 * whether or not a Unity IAP Product is attached. Every string getter follows one rule: when the
 * product field is set, it reads the value from the Product, its definition or its metadata.
 * Otherwise it answers from the LocalizationPayloadBuilder held in fallbackInfo, or from a fixed
 * literal. The numbered variants of each getter and setter all read or write the same two private
 * fields, so a value set through any setter is seen by every getter. The constructor leaves both
 * fields null, so callers attach a product or a fallback builder before reading strings.
 */
using SimpleJSON;
using UnityEngine.Purchasing;

/// <summary>
/// Holds two private references and two public fields, with no caching, so each getter call
/// reflects whichever product and fallback builder were assigned most recently.
/// </summary>
public class PurchaseDetails
{
	/// <summary>
	/// Returns the ISO currency code from the product metadata, or the literal "USD" when no
	/// product is attached. The GetCurrencyCode variants differ only in that literal, so the
	/// variant chosen decides what a caller sees without a product: "USD" here, but an empty string
	/// from GetCurrencyCode.
	/// </summary>
	public string GetCurrencyCode4()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "USD";
	}

	/// <summary>
	/// Formats metadata.localizedPrice, a decimal, with the parameterless ToString, which follows
	/// the current culture, so 4.99 can come out as "4,99" under a comma-decimal culture. With no
	/// product it returns fallbackInfo.Host.Hint instead. That path needs fallbackInfo to be set,
	/// or the member access throws NullReferenceException.
	/// </summary>
	public string GetLocalizedPrice4()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		// Every GetLocalizedPrice variant takes this same Host.Hint fallback, so they all return
		// the same string for the same state.
		return this.fallbackInfo.Host.Hint;
	}

	/// <summary>
	/// Returns the attached Product reference itself, which is null until a SetProduct variant has
	/// run. Callers and this object share that same reference.
	/// </summary>
	public UnityEngine.Purchasing.Product GetProduct9()
	{
		return this.product;
	}

	/// <summary>
	/// The transaction ID comes from the Product; with no product the fallback builder's
	/// PrimaryText is returned in its place. The string alone does not show which source answered,
	/// so use HasProductReceipt or GetProduct to tell them apart.
	/// </summary>
	public string GetTransactionId()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	/// <summary>
	/// Replaces the product reference. Passing null switches every string getter to its fallback
	/// path on the next call, and the bool checks flip to their no-product answers.
	/// </summary>
	public void SetProduct(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	/// <summary>
	/// Each GetReceipt variant returns the store receipt when a product exists. Without one, each
	/// variant calls a different Build...Json method on fallbackInfo and turns the result into a
	/// string with ToString. So GetReceipt6 and GetReceipt12 give different strings for the same
	/// fallback builder, and both throw if fallbackInfo is null.
	/// </summary>
	public string GetReceipt6()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildSteamPayloadJson().ToString();
	}

	/// <summary>
	/// Returns the stored builder, which is null until a SetFallbackInfo variant has run. All
	/// GetFallbackInfo variants return this one field.
	/// </summary>
	public LocalizationPayloadBuilder GetFallbackInfo10()
	{
		return this.fallbackInfo;
	}

	/// <summary>
	/// Same shape as GetReceipt6; only the builder method used on the no-product path differs.
	/// </summary>
	public string GetReceipt12()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildStoryStatsJson().ToString();
	}

	public LocalizationPayloadBuilder GetFallbackInfo12()
	{
		return this.fallbackInfo;
	}

	/// <summary>
	/// True only when a product is attached and reports a receipt. The &amp;&amp; short-circuits,
	/// so hasReceipt is never read on a null product.
	/// </summary>
	public bool HasProductReceipt2()
	{
		return this.product != null && this.product.hasReceipt;
	}

	public LocalizationPayloadBuilder GetFallbackInfo2()
	{
		return this.fallbackInfo;
	}

	public string GetLocalizedPrice3()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetLocalizedPrice13()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public LocalizationPayloadBuilder GetFallbackInfo13()
	{
		return this.fallbackInfo;
	}

	public string GetReceipt11()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildAvatarHeartJson().ToString();
	}

	public string GetReceipt7()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildEnvironmentJson().ToString();
	}

	/// <summary>
	/// Reads definition.id from the product. The no-product fallback is Host.Title, which the
	/// GetStoreSpecificId variants also use, so without a product the product ID and store-specific
	/// ID come out as the same string.
	/// </summary>
	public string GetProductId()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	/// <summary>
	/// Returns the store-specific identifier from the product definition, or Host.Title on the
	/// fallback path. Like the other fallback getters, it throws if both product and fallbackInfo
	/// are null.
	/// </summary>
	public string GetStoreSpecificId6()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetReceipt2()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		// GetReceipt2 and GetReceipt14 both fall back to BuildChatTitleJson, so for the same
		// builder they return the same string.
		return this.fallbackInfo.BuildChatTitleJson().ToString();
	}

	public string GetStoreSpecificId7()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	/// <summary>
	/// With no product this returns false, while the IsReceiptOrNoProduct variants return true. For
	/// example, null product gives false here and true there, and a product whose hasReceipt is
	/// false gives false from both.
	/// </summary>
	public bool HasProductReceipt()
	{
		return this.product != null && this.product.hasReceipt;
	}

	public string GetReceipt()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildSplashJson().ToString();
	}

	public LocalizationPayloadBuilder GetFallbackInfo3()
	{
		return this.fallbackInfo;
	}

	public string GetLocalizedPrice()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetLocalizedPrice2()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetStoreSpecificId4()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	/// <summary>
	/// Returns the literal "ERR" instead of a currency code when no product is attached. Callers
	/// comparing against real ISO codes need to handle that literal.
	/// </summary>
	public string GetCurrencyCode9()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "ERR";
	}

	public string GetLocalizedPrice6()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public LocalizationPayloadBuilder GetFallbackInfo5()
	{
		return this.fallbackInfo;
	}

	/// <summary>
	/// Takes the opposite default from HasProductReceipt: the || short-circuits on a null product
	/// and returns true without reading hasReceipt. A check that must treat "no product" as "no
	/// receipt" needs the HasProductReceipt family instead.
	/// </summary>
	public bool IsReceiptOrNoProduct7()
	{
		return this.product == null || this.product.hasReceipt;
	}

	public string GetCurrencyCode10()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "no";
	}

	public string GetReceipt9()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildTbitsJson().ToString();
	}

	public LocalizationPayloadBuilder GetFallbackInfo9()
	{
		return this.fallbackInfo;
	}

	public string GetCurrencyCode8()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "";
	}

	public string GetLocalizedPrice11()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetLocalizedPrice15()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetTransactionId11()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetTransactionId7()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	/// <summary>
	/// Like the other receipt getters, this ignores fallbackInfo whenever a product exists, even
	/// one whose receipt is null or empty.
	/// </summary>
	public string GetReceipt8()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildAnthologyFallbackJson().ToString();
	}

	public string GetReceipt14()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		// Builds the same payload as GetReceipt2 on the no-product path.
		return this.fallbackInfo.BuildChatTitleJson().ToString();
	}

	public LocalizationPayloadBuilder GetFallbackInfo14()
	{
		return this.fallbackInfo;
	}

	public string GetStoreSpecificId2()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetTransactionId5()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetTransactionId4()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetTransactionId8()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetReceipt10()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		// The no-product branch serializes the result of BuildLeftPanelJson. Each call builds the
		// string again, so repeated calls reflect any change made to the builder in between.
		return this.fallbackInfo.BuildLeftPanelJson().ToString();
	}

	public string GetProductId4()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	public LocalizationPayloadBuilder GetFallbackInfo11()
	{
		return this.fallbackInfo;
	}

	public string GetLocalizedPrice16()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetLocalizedPrice7()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetLocalizedPrice8()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetTransactionId17()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetProductId5()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetProductId3()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetTransactionId13()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetTransactionId14()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetProductId7()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetCurrencyCode5()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return " from ";
	}

	public string GetTransactionId10()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetStoreSpecificId10()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	public bool IsReceiptOrNoProduct6()
	{
		return this.product == null || this.product.hasReceipt;
	}

	public string GetReceipt15()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildEnvFlipJson().ToString();
	}

	public string GetTransactionId19()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetTransactionId18()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetStoreSpecificId5()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetStoreSpecificId9()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetProductId8()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	public LocalizationPayloadBuilder GetFallbackInfo8()
	{
		return this.fallbackInfo;
	}

	public LocalizationPayloadBuilder GetFallbackInfo()
	{
		return this.fallbackInfo;
	}

	public string GetTransactionId12()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public LocalizationPayloadBuilder GetFallbackInfo6()
	{
		return this.fallbackInfo;
	}

	public string GetCurrencyCode6()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return ")";
	}

	public string GetCurrencyCode2()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		// With no product, the fallback is the literal text shown rather than a currency code.
		// Check GetProduct for null before treating the result as ISO.
		return "PurchaseManagerUnity.OnInitializeFailed(), error - ";
	}

	public string GetProductId6()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetStoreSpecificId8()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	public bool IsReceiptOrNoProduct()
	{
		return this.product == null || this.product.hasReceipt;
	}

	public bool IsReceiptOrNoProduct2()
	{
		return this.product == null || this.product.hasReceipt;
	}

	public string GetStoreSpecificId()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	public UnityEngine.Purchasing.Product GetProduct()
	{
		return this.product;
	}

	public string GetTransactionId2()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetCurrencyCode()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "";
	}

	public void SetProduct2(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public UnityEngine.Purchasing.Product GetProduct2()
	{
		return this.product;
	}

	public bool IsReceiptOrNoProduct3()
	{
		return this.product == null || this.product.hasReceipt;
	}

	public void SetProduct3(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	/// <summary>
	/// The fallback here comes from BuildGooglePlayErrorJson. The store receipt still wins whenever
	/// a product is attached.
	/// </summary>
	public string GetReceipt3()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildGooglePlayErrorJson().ToString();
	}

	public UnityEngine.Purchasing.Product GetProduct3()
	{
		return this.product;
	}

	public string GetStoreSpecificId3()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	/// <summary>
	/// Stores the builder that every fallback path reads. All SetFallbackInfo variants write this
	/// same field, so the last call wins, and passing null makes the fallback getters throw
	/// whenever no product is attached.
	/// </summary>
	public void SetFallbackInfo(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public void SetProduct4(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public void SetFallbackInfo2(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public UnityEngine.Purchasing.Product GetProduct4()
	{
		return this.product;
	}

	public string GetTransactionId3()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetReceipt4()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildGiftCollectJson().ToString();
	}

	public void SetProduct5(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public string GetProductId2()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	public string GetReceipt5()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		return this.fallbackInfo.BuildSceneAvatarErrorJson().ToString();
	}

	public void SetProduct7(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	/// <summary>
	/// Follows the same product-first rule. With no product it returns the literal shown, not a
	/// currency code, so the result should not be passed on as ISO when GetProduct is null.
	/// </summary>
	public string GetCurrencyCode3()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "OnStoryChoiceClick";
	}

	public string GetLocalizedPrice5()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public void SetProduct6(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public void SetProduct8(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public string GetTransactionId6()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public LocalizationPayloadBuilder GetFallbackInfo4()
	{
		return this.fallbackInfo;
	}

	public UnityEngine.Purchasing.Product GetProduct6()
	{
		return this.product;
	}

	public void SetProduct10(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public bool IsReceiptOrNoProduct4()
	{
		return this.product == null || this.product.hasReceipt;
	}

	public string GetCurrencyCode7()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "";
	}

	/// <summary>
	/// Identical to GetLocalizedPrice: culture-dependent decimal text from the product, or
	/// Host.Hint from the fallback builder.
	/// </summary>
	public string GetLocalizedPrice9()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public void SetFallbackInfo3(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public void SetProduct11(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public string GetTransactionId9()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public void SetFallbackInfo4(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public void SetFallbackInfo5(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public void SetFallbackInfo6(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public string GetLocalizedPrice10()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public void SetFallbackInfo7(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public UnityEngine.Purchasing.Product GetProduct5()
	{
		return this.product;
	}

	public bool IsReceiptOrNoProduct5()
	{
		return this.product == null || this.product.hasReceipt;
	}

	public LocalizationPayloadBuilder GetFallbackInfo7()
	{
		return this.fallbackInfo;
	}

	public string GetLocalizedPrice12()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public void SetProduct9(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public void SetFallbackInfo8(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public bool HasProductReceipt3()
	{
		return this.product != null && this.product.hasReceipt;
	}

	public UnityEngine.Purchasing.Product GetProduct7()
	{
		return this.product;
	}

	public void SetProduct12(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public string GetTransactionId15()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public string GetTransactionId16()
	{
		if (this.product != null)
		{
			return this.product.transactionID;
		}
		return this.fallbackInfo.PrimaryText;
	}

	public UnityEngine.Purchasing.Product GetProduct8()
	{
		return this.product;
	}

	public void SetProduct13(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public string GetReceipt13()
	{
		if (this.product != null)
		{
			return this.product.receipt;
		}
		// Serializes whatever BuildEnergyHintJson returns when no product exists. A product, once
		// attached, always takes precedence over that payload.
		return this.fallbackInfo.BuildEnergyHintJson().ToString();
	}

	public void SetFallbackInfo9(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public void SetProduct14(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	/// <summary>
	/// With no product this returns the literal "1", so callers cannot tell a missing product from
	/// a real code by length alone.
	/// </summary>
	public string GetCurrencyCode11()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "1";
	}

	public void SetProduct15(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public string GetLocalizedPrice14()
	{
		if (this.product != null)
		{
			return this.product.metadata.localizedPrice.ToString();
		}
		return this.fallbackInfo.Host.Hint;
	}

	public string GetCurrencyCode12()
	{
		if (this.product != null)
		{
			return this.product.metadata.isoCurrencyCode;
		}
		return "";
	}

	public void SetFallbackInfo10(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public void SetProduct16(UnityEngine.Purchasing.Product product)
	{
		this.product = product;
	}

	public void SetFallbackInfo11(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public string GetProductId9()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	/// <summary>
	/// Identical to HasProductReceipt: for example, a null product gives false, and a product with
	/// hasReceipt true gives true.
	/// </summary>
	public bool HasProductReceipt4()
	{
		return this.product != null && this.product.hasReceipt;
	}

	public bool HasProductReceipt5()
	{
		return this.product != null && this.product.hasReceipt;
	}

	public void SetFallbackInfo12(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	public string GetProductId10()
	{
		if (this.product != null)
		{
			return this.product.definition.id;
		}
		return this.fallbackInfo.Host.Title;
	}

	public void SetFallbackInfo13(LocalizationPayloadBuilder fallbackInfo)
	{
		this.fallbackInfo = fallbackInfo;
	}

	/// <summary>
	/// Same storeSpecificId-or-Host.Title rule as the other GetStoreSpecificId variants; the result
	/// is not cached.
	/// </summary>
	public string GetStoreSpecificId11()
	{
		if (this.product != null)
		{
			return this.product.definition.storeSpecificId;
		}
		return this.fallbackInfo.Host.Title;
	}

	/// <summary>
	/// Returns the same shared product reference as GetProduct.
	/// </summary>
	public UnityEngine.Purchasing.Product GetProduct10()
	{
		return this.product;
	}

	/// <summary>
	/// Starts in ValidationState.Idle with neither product nor fallback. Until one is set, string
	/// getters that read fallbackInfo throw. Currency getters still return their literals, and the
	/// bool checks answer from the null product: false for HasProductReceipt, true for
	/// IsReceiptOrNoProduct.
	/// </summary>
	public PurchaseDetails()
	{
		this.State = ValidationState.Idle;
		this.product = null;
		this.fallbackInfo = null;
	}

	/// <summary>
	/// Public and never assigned inside this class, so it stays null until outside code sets it. No
	/// getter here reads it.
	/// </summary>
	public JSONObject JsonPayload;

	/// <summary>
	/// Set to Idle by the constructor and not changed anywhere in this class, so every later state
	/// change comes from outside callers.
	/// </summary>
	public ValidationState State;

	/// <summary>
	/// When non-null, this takes priority over fallbackInfo in every string getter. It is the only
	/// input to the HasProductReceipt and IsReceiptOrNoProduct checks.
	/// </summary>
	private UnityEngine.Purchasing.Product product;

	/// <summary>
	/// Read only on the no-product path, through Host, PrimaryText or a Build...Json call. It must
	/// be non-null whenever product is null and one of those getters is called.
	/// </summary>
	private LocalizationPayloadBuilder fallbackInfo;
}
