// The start: the host boots the game through its scenes, and the lobby signs in (a new player is registered) and asks
// for its default bundles.
using Xunit;

[Collection("Engine")]
public class StartTests
{
    [Fact]
    public void HostRunsStartRestartLobbyAndTheLobbySignsIn()
    {
        string text = HostRun.Run(1500);
        int start = text.IndexOf("scene SceneStart loaded"), restart = text.IndexOf("scene SceneRestart loaded");
        int lobby = text.IndexOf("scene SceneLobby2 loaded"), signIn = text.IndexOf("signInOrRegister");
        Assert.True(start >= 0 && start < restart && restart < lobby && lobby < signIn, text);
        Assert.Contains("getDefaultBundles", text.Substring(signIn));
        // The device's sign-in registered the player with the server, which gave the account its id.
        Assert.Contains("answered registerUser", text.Substring(lobby));
        Assert.NotEmpty(Account.Current.Email);
    }
}
