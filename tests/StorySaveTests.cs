// Story saves in two slots come back through the account's own load, on the next start and after a
// cloud restore; a save listed twice in the file takes the load's duplicate path.
using System;
using System.IO;
using SimpleJSON;
using Xunit;

[Collection("Engine")]
public class StorySaveTests
{
    // A new start is a new process: HostRun builds the account again and it loads itself from the data folder.
    static string Start(string dataDir, Action<StringWriter> more = null) => HostRun.Run(30, more, dataDir);

    static string Describe(SaveStateSync save) => save == null ? "none"
        : $"ink={save.Data.InkName} pos={save.Data.EpisodePosition} progress={save.State.Progress[0]},{save.State.Progress[1]}";

    [Fact]
    public void SavesOfTwoStoriesInTwoSlotsComeBackOnTheNextStartAndAfterACloudRestore()
    {
        string dir = HostRun.NewDataDir("saves");
        Start(dir, _ =>
        {
            SaveStateSync first = Account.Current.GetStorySave2(101, 1), second = Account.Current.GetStorySave2(205, 0);
            first.Data.InkName = "state-101";
            first.Data.EpisodePosition = 7;
            first.State.Progress = new[] { 2, 3 };
            second.Data.InkName = "state-205";
            second.Data.EpisodePosition = 4;
            second.State.Progress = new[] { 0, 1 };
            Account.Current.SaveProgress();
        });
        string[] expected = { "ink=state-101 pos=7 progress=2,3", "ink=state-205 pos=4 progress=0,1" };

        Start(dir, _ =>
        {
            Assert.Equal(expected, new[] { Describe(Account.Current.GetStorySave(101, 1)), Describe(Account.Current.GetStorySave(205, 0)) });
            Assert.Null(Account.Current.GetStorySave(205, 1));

            // The cloud holds every story in one list, each with its slot; the restore sorts them back into slots.
            JSONObject cloud = (JSONObject)JSON.Parse(File.ReadAllText(Path.Combine(dir, Account.AccountFileName)));
            JSONArray second = cloud["sto1"].AsArray;
            for (int i = 0; i < second.Count; i++) cloud["sto"].Add(second[i]);
            cloud.Remove("sto1");
            Account.Current.DeleteAllData();
            Account.Current.SetProfileData(cloud);
            Account.Current.ApplyPendingSave();
            Assert.Equal(expected, new[] { Describe(Account.Current.GetStorySave(101, 1)), Describe(Account.Current.GetStorySave(205, 0)) });
        });
    }

    [Fact]
    public void ASaveListedTwiceInTheFileKeepsTheFirstResyncsEveryStoryAndLoadsTheRestOfTheAccount()
    {
        string dir = HostRun.NewDataDir("saves");
        DateTime created = default;
        Start(dir, _ =>
        {
            SaveStateSync kept = Account.Current.GetStorySave2(205, 0);
            kept.Data.InkName = "kept";
            kept.State.SetSyncLevelA(0);
            Account.Current.SaveProgress();
            created = Account.Current.CreatedAt;
            string file = Path.Combine(dir, Account.AccountFileName);
            JSONObject json = (JSONObject)JSON.Parse(File.ReadAllText(file));
            var copy = new SaveStateSync(0);
            copy.State.Index = 205;
            copy.Data.InkName = "copy";
            json["sto"].Add(copy.ExportFullState(true));
            File.WriteAllText(file, json.ToString());
        });

        string text = Start(dir, _ =>
        {
            SaveStateSync save = Account.Current.GetStorySave(205, 0);
            Assert.Equal("kept", save.Data.InkName);
            // The duplicate path marks every story for a resync with the server (it was saved unsynced).
            Assert.Equal(1, save.State.GetSyncLevelA());
            // The dates are read after the duplicate check, so a load cut off there would leave the new account's own.
            Assert.True(Math.Abs((Account.Current.CreatedAt - created).TotalMilliseconds) < 1);
        });
        Assert.DoesNotContain("Exception", text);
    }
}
