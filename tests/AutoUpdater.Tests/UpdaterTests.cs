using System;
using System.IO;
using AutoUpdater.Base;
using COSXML;
using Xunit;

namespace AutoUpdater.Tests
{
    /// <summary>The Updater as the updater program runs it, with the test's own folders.</summary>
    public class UpdaterInHost : MarshalByRefObject
    {
        public string CheckUpdate(string appPath, string fanVersion, string otaVersion)
        {
            Updater.APP_Path = appPath;
            return Updater.CheckUpdate(fanVersion, otaVersion);
        }
    }

    public class UpdaterTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "cos-" + Guid.NewGuid().ToString("N"));
        private readonly string bucket;
        private readonly string app;
        private readonly UpdaterInHost host = EntryDomain.Create<UpdaterInHost>();

        public UpdaterTests()
        {
            bucket = Path.Combine(root, "YOUR_BUCKET_5");
            app = Path.Combine(root, "app");
            Directory.CreateDirectory(app);
            Environment.SetEnvironmentVariable(CosXmlServer.RootSetting, root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(CosXmlServer.RootSetting, null);
            Directory.Delete(root, true);
        }

        private void PutVersionXml(string fanVersion, string otaVersion)
        {
            Directory.CreateDirectory(bucket);
            File.WriteAllText(Path.Combine(bucket, "20210621"),
                "<package><name>App</name><versionName>0.0.0.1</versionName><desc>d</desc>" +
                $"<fanVersion>{fanVersion}</fanVersion><otaVersion>{otaVersion}</otaVersion></package>");
        }

        [Fact]
        public void CheckUpdate_ReturnsTheNewerDeviceVersion()
        {
            PutVersionXml("13.0", "5.0");

            Assert.Equal("Fan:13.0", host.CheckUpdate(app, "12.0", "5.0"));
            Assert.True(File.Exists(Path.Combine(app, "update", "Version.xml")));
        }

        [Fact]
        public void CheckUpdate_WithoutBucket_ReturnsNothing()
        {
            Assert.Equal("", host.CheckUpdate(app, "12.0", "5.0"));
        }
    }
}
