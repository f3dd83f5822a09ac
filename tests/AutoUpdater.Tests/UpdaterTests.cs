/*
 * Tests the updater's version check, package download, restart arguments and package install,
 * using a bucket kept as plain files under a fresh temp folder. The constructor points
 * CosXmlServer.RootSetting at that folder, and Dispose clears the setting and deletes the folder,
 * so each test starts with an empty bucket unless it calls PutObject. Calls that read the entry
 * assembly go through UpdaterInHost, in a domain that EntryDomain creates for AutoUpdater.exe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using AutoUpdater.Base;
using COSXML;
using ICSharpCode.SharpZipLib.Zip;
using Tests;
using Xunit;

namespace AutoUpdater.Tests
{
    /// <summary>The Updater as the updater program runs it, with the test's own folders.</summary>
    public class UpdaterInHost : MarshalByRefObject
    {
        /// <summary>
        /// Runs inside the domain that EntryDomain makes, so APP_Path must be set here: a static
        /// field set in the test's own domain is not seen in this one.
        /// </summary>
        public string CheckUpdate(string appPath, string fanVersion, string otaVersion)
        {
            Updater.APP_Path = appPath;
            return Updater.CheckUpdate(fanVersion, otaVersion);
        }

        public string UpdaterArguments(string updateFileDir, string appDir, string desc)
        {
            // CurLanguage is static as well, so it too is set in this domain.
            Updater.CurLanguage = LanguageType.简体中文;
            var info = new UpdateInfo { AppName = "App", AppVersion = new Version(2, 0, 0, 0), Desc = desc };
            return Updater.Instance.UpdaterArguments(updateFileDir, appDir, info);
        }
    }

    public class UpdaterTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "cos-" + Guid.NewGuid().ToString("N"));
        private readonly string bucket;
        private readonly string app;

        public UpdaterTests()
        {
            bucket = Path.Combine(root, "YOUR_BUCKET_5");
            app = Path.Combine(root, "app");
            Directory.CreateDirectory(app);
            // An environment variable belongs to the whole process, so the updater's domain sees
            // it as well.
            Environment.SetEnvironmentVariable(CosXmlServer.RootSetting, root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(CosXmlServer.RootSetting, null);
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Stores content under the key as a file name in the bucket folder, creating the folder on
        /// first use, and returns the file's path.
        /// </summary>
        private string PutObject(string key, byte[] content)
        {
            string path = Path.Combine(bucket, key);
            Directory.CreateDirectory(bucket);
            File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public void CheckUpdate_PadsWholeVersionsAndReturnsTheNewerDeviceVersion()
        {
            PutObject("20210621", Encoding.UTF8.GetBytes("<package><name>App</name><versionName>0.0.0.1</versionName>" +
                "<desc>d</desc><fanVersion>13</fanVersion><otaVersion>5</otaVersion></package>"));

            // The bucket's package lists fan 13 and OTA 5. Against 12 and 5, only the fan version
            // is newer, and the whole number 13 comes back as 13.0.
            string result = EntryDomain.Create<UpdaterInHost>("AutoUpdater.exe").CheckUpdate(app, "12", "5");

            Assert.Equal("Fan:13.0", result);
            Assert.True(File.Exists(Path.Combine(app, "update", "Version.xml")));
        }

        [Fact]
        public void CheckUpdate_WithoutBucket_ReturnsNothing()
        {
            // No PutObject call is made here, so the bucket folder does not exist and the check
            // yields an empty string.
            Assert.Equal("", EntryDomain.Create<UpdaterInHost>("AutoUpdater.exe").CheckUpdate(app, "12", "5"));
        }

        [Fact]
        public void DownLoadPackage_ReturnsOnceThePackageIsComplete()
        {
            // 32 MiB from a seeded Random, so every run downloads the same content. The MD5 of the
            // source and the MD5 of the download must match.
            var package = new byte[32 * 1024 * 1024];
            new Random(1).NextBytes(package);
            string source = PutObject("20910506", package);
            Updater.APP_Path = app;

            Assert.True(Updater.DownLoadPackage());

            string local = Updater.GetMD5HashFromFile(Path.Combine(app, "update", "Sylara Install.exe"));
            Assert.Equal(Updater.GetMD5HashFromFile(source), local);
        }

        [Fact]
        public void UpdaterArguments_ReachMainsPositionsIntact()
        {
            string arguments = EntryDomain.Create<UpdaterInHost>("AutoUpdater.exe").UpdaterArguments(@"C:\App\updatetemp\x", @"C:\App", "");

            // printf shows each argument it gets in brackets, as the system splits the line.
            var start = new ProcessStartInfo("printf", "\"[%s]\\n\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            string[] args;
            using (var process = Process.Start(start))
                args = process.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(a => a.Substring(1, a.Length - 2)).ToArray();

            // Each bracketed line is one argument. RemoveEmptyEntries drops only the trailing
            // empty line, because an empty argument still prints as [] and is kept.
            Assert.Equal(8, args.Length);
            Assert.Equal("-AutoUpdater", args[0]);
            // The six values are Base64 of UTF-8 text. Base64 of an empty description is itself
            // empty, so it has to arrive as an empty argument to keep the later positions in
            // place.
            string[] values = args.Skip(1).Take(6).Select(a => Encoding.UTF8.GetString(Convert.FromBase64String(a))).ToArray();
            Assert.Equal(new[] { "AutoUpdater", @"C:\App\updatetemp\x", @"C:\App", "App", "2.0.0.0", "" }, values);
            Assert.Equal("", args[7]);
        }

        [Fact]
        public void ApplyUpdatePackage_KeepsTheAppFoldersAndRemovesOldUpdates()
        {
            Directory.CreateDirectory(Path.Combine(app, "config"));
            Directory.CreateDirectory(Path.Combine(app, "record"));
            // An earlier update folder beside the current one; after cleanup only the current one
            // may remain.
            string oldUpdate = Path.Combine(app, "updatetemp", Guid.NewGuid().ToString());
            Directory.CreateDirectory(oldUpdate);
            string update = Path.Combine(app, "updatetemp", Guid.NewGuid().ToString());
            string content = Path.Combine(root, "package");
            Directory.CreateDirectory(Path.Combine(content, "cache"));
            File.WriteAllText(Path.Combine(content, "cache", "install.exe"), "installer");
            Directory.CreateDirectory(Path.Combine(update, "cache"));
            // The zip holds cache/install.exe, which the install is expected to unpack into the
            // app folder's cache.
            new FastZip().CreateZip(Path.Combine(update, "cache", "cache_tmp.zip"), content, true, "");

            Updater.ApplyUpdatePackage(update, "3190", app);
            Updater.CleanUpDirectories(update);

            Assert.Equal("installer", File.ReadAllText(Path.Combine(app, "cache", "install.exe")));
            Assert.True(Directory.Exists(Path.Combine(app, "config")));
            Assert.True(Directory.Exists(Path.Combine(app, "record")));
            Assert.True(Directory.Exists(update));
            Assert.False(Directory.Exists(oldUpdate));
        }
    }
}
