/*
 * Maps the running Unity platform to per-platform strings and converts hex text to bytes and bytes
 * to Hash128 values. Each public GetCurrent method reads Application.platform and passes it to a
 * private switch lookup, which returns null for any platform it does not list. A 32-character hex
 * string turned into 16 bytes by HexStringToBytes can be passed to a BytesToHash128 method, which
 * reads those bytes as four 32-bit words. No state is shared apart from the constant.
 */
namespace AssetBundles
{

    /// <summary>
    /// Asset bundle helpers for the running platform.
    /// </summary>
    public class AssetBundleUtility
    {
        /// <summary>
        /// Nothing in this class reads this constant; it is exposed for callers.
        /// </summary>
        public const string RootFolderName = "AssetBundles";
        /// <summary>
        /// May return null, because the lookup has no value for most platforms.
        /// </summary>
        public static string GetCurrentPlatformQueryPrefix()
        {
            return GetPlatformQueryPrefix(UnityEngine.Application.platform);
        }

        public static string GetCurrentPlatformHeader()
        {
            return GetPlatformHeader(UnityEngine.Application.platform);
        }

        public static string GetCurrentPlatformName()
        {
            return GetPlatformName(UnityEngine.Application.platform);
        }

        /// <summary>
        /// Cases written as casts from integers match only when the platform reports that same
        /// underlying value; anything unmatched falls to default and yields null.
        /// </summary>
        private static string GetPlatformQueryPrefix(UnityEngine.RuntimePlatform platform)
        {
            switch (platform)
            {
                case UnityEngine.RuntimePlatform.OSXPlayer:
                {
                    return "ok";
                }

                case (UnityEngine.RuntimePlatform)3:
                {
                    return "StoryChatManager.ShowMessageCoroutine(), unsupported message type:";
                }

                case UnityEngine.RuntimePlatform.WindowsEditor:
                {
                    return "?uid=";
                }

                case (UnityEngine.RuntimePlatform)(-30):
                {
                    return "uid";
                }
                case (UnityEngine.RuntimePlatform)99:
                {
                    return "needtorestartgeneric";
                }

                default:
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same pattern as the query-prefix lookup: for example, OSXPlayer gives "maxr", and an
        /// unlisted platform gives null.
        /// </summary>
        private static string GetPlatformHeader(UnityEngine.RuntimePlatform platform)
        {
            switch (platform)
            {
                case (UnityEngine.RuntimePlatform)4:
                {
                    return "OnNeedToShowNoMoreEnergyPopup";
                }

                case UnityEngine.RuntimePlatform.OSXPlayer:
                {
                    return "maxr";
                }

                case (UnityEngine.RuntimePlatform)(-59):
                {
                    return "VER:";
                }
                case (UnityEngine.RuntimePlatform)6:
                {
                    return "$HIDEADS";
                }

                default:
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Only five player platforms have names, so WindowsEditor, for example, gives null and
        /// callers must handle that.
        /// </summary>
        private static string GetPlatformName(UnityEngine.RuntimePlatform platform)
        {
            switch (platform)
            {
                case UnityEngine.RuntimePlatform.WebGLPlayer:
                {
                    return "WebGL";
                }

                case UnityEngine.RuntimePlatform.IPhonePlayer:
                {
                    return "iOS";
                }

                case UnityEngine.RuntimePlatform.WindowsPlayer:
                {
                    return "Windows";
                }

                case UnityEngine.RuntimePlatform.OSXPlayer:
                {
                    return "OSX";
                }

                case UnityEngine.RuntimePlatform.Android:
                {
                    return "Android";
                }

                default:
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Parses two characters at a time as base 16, so "0aff" becomes {0x0A, 0xFF}; empty input
        /// gives an empty array. Odd length throws, since the last Substring reaches past the end.
        /// </summary>
        public static byte[] HexStringToBytes(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];

            int index = 0;
            for (int i = 0; i < hex.Length; i += 2)
            {
                bytes[index] = System.Convert.ToByte(hex.Substring(i, 2), 16);
                ++index;
            }

            return bytes;
        }

        /// <summary>
        /// Performs the same two-character base-16 parse as HexStringToBytes, with the same output
        /// and edge cases.
        /// </summary>
        public static byte[] HexStringToBytesStrided(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];

            int index = 0;
            for (int i = 0; i < hex.Length; i += 2)
            {
                bytes[index] = System.Convert.ToByte(hex.Substring(i, 2), 16);
                ++index;
            }

            return bytes;
        }

        /// <summary>
        /// Reads four UInt32 values at offsets 0, 4, 8 and 12 in the machine's byte order. Fewer
        /// than 16 bytes throws, and any bytes after the sixteenth are ignored.
        /// </summary>
        public static UnityEngine.Hash128 BytesToHash128Primary(byte[] bytes)
        {
            return new UnityEngine.Hash128(System.BitConverter.ToUInt32(bytes, 0), System.BitConverter.ToUInt32(bytes, 4), System.BitConverter.ToUInt32(bytes, 8), System.BitConverter.ToUInt32(bytes, 12));
        }

        /// <summary>
        /// Same four-word read as BytesToHash128Primary, so the same input gives the same hash.
        /// </summary>
        public static UnityEngine.Hash128 BytesToHash128Sequential(byte[] bytes)
        {
            return new UnityEngine.Hash128(System.BitConverter.ToUInt32(bytes, 0), System.BitConverter.ToUInt32(bytes, 4), System.BitConverter.ToUInt32(bytes, 8), System.BitConverter.ToUInt32(bytes, 12));
        }

        /// <summary>
        /// Same four-word read as BytesToHash128Primary.
        /// </summary>
        public static UnityEngine.Hash128 BytesToHash128Alternate(byte[] bytes)
        {
            return new UnityEngine.Hash128(System.BitConverter.ToUInt32(bytes, 0), System.BitConverter.ToUInt32(bytes, 4), System.BitConverter.ToUInt32(bytes, 8), System.BitConverter.ToUInt32(bytes, 12));
        }

        /// <summary>
        /// Same four-word read as BytesToHash128Primary; it also uses only the first 16 bytes.
        /// </summary>
        public static UnityEngine.Hash128 BytesToHash128Wide(byte[] bytes)
        {
            return new UnityEngine.Hash128(System.BitConverter.ToUInt32(bytes, 0), System.BitConverter.ToUInt32(bytes, 4), System.BitConverter.ToUInt32(bytes, 8), System.BitConverter.ToUInt32(bytes, 12));
        }
    }
}
