// Stand-in of Unity Gaming Services (Unity.Services.Core, .Environments): initialisation completes at once.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState { Uninitialized, Initialized }

    public class InitializationOptions
    {
        internal string environmentName;
    }

    public static class UnityServices
    {
        public static ServicesInitializationState State { get; private set; }

        public static Task InitializeAsync(InitializationOptions options)
        {
            // The state jumps straight to Initialized and never passes through the Initializing
            // value that Unity's enum also has.
            State = ServicesInitializationState.Initialized;
            UnityEngine.Debug.Log("Unity Services stand-in: initialised (" + options?.environmentName + ")");
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions options, string environmentName)
        {
            options.environmentName = environmentName;
            return options;
        }
    }
}
