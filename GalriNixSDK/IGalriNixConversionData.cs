namespace GalriNixSDK
{
    // The attribution callbacks that a GalriNix listener receives.
    public interface IGalriNixConversionData
    {
        void onConversionDataSuccess(string conversionData);
        void onConversionDataFail(string error);
        void onAppOpenAttribution(string attributionData);
        void onAppOpenAttributionFailure(string error);
    }
}
