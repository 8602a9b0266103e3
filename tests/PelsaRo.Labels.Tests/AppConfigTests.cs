/*
 * Checks how APP_Config creates, repairs and updates its settings file, using a new temporary
 * folder for each test that Dispose deletes afterwards. The first test starts with no folder and
 * no file, and expects all eight settings to be written with their defaults. The second gives it a
 * file that lacks one setting. It expects that file to be kept under an "Old" name and rebuilt,
 * with the existing values kept and the missing one defaulted. The third checks that a set value
 * can be read back from disk, and that an unknown name reads as empty.
 */
using System;
using System.IO;
using System.Xml;
using PelsaRo.Labels;
using Xunit;

namespace PelsaRo.Labels.Tests;

public class AppConfigTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder name. Nothing
    /// here creates the folder, so the first test also shows that ValidateAppConfig makes it.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "labels-" + Guid.NewGuid().ToString("N"));
    private string FilePath => Path.Combine(_dir, "PelsaRo.Labels.config");

    public void Dispose()
    {
        // The check is needed because a test can fail before the folder exists. The delete is
        // recursive so the Old copy of the file goes as well.
        if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
    }

    [Fact]
    public void ValidateAppConfig_NewFolder_CreatesFileWithEveryDefault()
    {
        var config = new APP_Config(FilePath, _dir);

        Assert.True(config.ValidateAppConfig());

        Assert.True(File.Exists(FilePath));
        Assert.Equal("", config.getAppSetting("WorkstationGroupKey"));
        Assert.Equal("", config.getAppSetting("Username"));
        Assert.Equal("", config.getAppSetting("AuthToken"));
        Assert.Equal("", config.getAppSetting("OrganizationId"));
        Assert.Equal("true", config.getAppSetting("SortByCategory"));
        Assert.Equal("false", config.getAppSetting("ShowInactive"));
        Assert.Equal("0", config.getAppSetting("DefaultLabelTemplate"));
        Assert.Equal("", config.getAppSetting("SelectedPrinter"));
        var root = new XmlDocument();
        root.Load(FilePath);
        // Counting the root's children shows that the eight settings asserted above are all the
        // file holds, with nothing extra.
        Assert.Equal(8, root.DocumentElement.ChildNodes.Count);
    }

    [Fact]
    public void ValidateAppConfig_FileLackingAKey_IsMovedToOldAndRebuiltKeepingValues()
    {
        Directory.CreateDirectory(_dir);
        // SelectedPrinter is left out. Every value given differs from its default (for example
        // SortByCategory is false against a default of true), so a kept value can be told apart
        // from a reset one.
        File.WriteAllText(FilePath,
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ApplicationConfiguration>" +
            "<WorkstationGroupKey>G1</WorkstationGroupKey><Username>ann</Username>" +
            "<AuthToken>tok</AuthToken><OrganizationId>org</OrganizationId>" +
            "<SortByCategory>false</SortByCategory><ShowInactive>true</ShowInactive>" +
            "<DefaultLabelTemplate>1</DefaultLabelTemplate></ApplicationConfiguration>");
        var config = new APP_Config(FilePath, _dir);

        Assert.True(config.ValidateAppConfig());

        // The kept copy is named by adding "Old" before the extension of PelsaRo.Labels.config.
        Assert.True(File.Exists(Path.Combine(_dir, "PelsaRo.LabelsOld.config")));
        // The missing setting is added with its default, an empty string.
        Assert.Equal("", config.getAppSetting("SelectedPrinter"));
        Assert.Equal("G1", config.getAppSetting("WorkstationGroupKey"));
        Assert.Equal("tok", config.getAppSetting("AuthToken"));
        Assert.Equal("false", config.getAppSetting("SortByCategory"));
        Assert.Equal("true", config.getAppSetting("ShowInactive"));
        Assert.Equal("1", config.getAppSetting("DefaultLabelTemplate"));
    }

    [Fact]
    public void SetAppSetting_ThenGet_GivesValueBack_AndUnknownNameGivesEmpty()
    {
        var config = new APP_Config(FilePath, _dir);
        config.ValidateAppConfig();

        config.setAppSetting("SelectedPrinter", "Zebra GK420d");

        // A second APP_Config reads the file afresh, so this shows that setAppSetting wrote the
        // value to disk.
        Assert.Equal("Zebra GK420d", new APP_Config(FilePath, _dir).getAppSetting("SelectedPrinter"));
        // An unknown name gives an empty string rather than null or an exception.
        Assert.Equal("", config.getAppSetting("NoSuchSetting"));
    }
}
