// Stand-in for the transfer part of the Tencent COS SDK (assembly COSXML): uploads and
// downloads copy files between the local bucket folder (see CosXml.cs) and the given paths.
using System.IO;
using System.Threading.Tasks;
using COSXML.Callback;
using COSXML.Model;

namespace COSXML.Transfer
{
    public abstract class COSXMLTask
    {
        public OnProgressCallback progressCallback;
        protected COSXMLTask(string bucket, string key) { Bucket = bucket; Key = key; }
        public string Bucket { get; }
        public string Key { get; }

        internal string Copy(string from, string to)
        {
            long length = new FileInfo(from).Length;
            File.Copy(from, to, true);
            // Progress is reported once, as complete, after the copy; the SDK calls the callback
            // repeatedly as data is transferred.
            progressCallback?.Invoke(length, length);
            return "\"" + CosXmlServer.ETag(to) + "\"";
        }
    }

    public class TransferConfig { }

    public class TransferManager
    {
        /// <summary>
        /// The stub ignores both arguments, whereas the SDK's manager sends its transfers through
        /// the given CosXml client.
        /// </summary>
        public TransferManager(CosXml cosXml, TransferConfig config) { }

        public Task<COSXMLUploadTask.UploadTaskResult> UploadAsync(COSXMLUploadTask task)
        {
            return Task.Run(() =>
            {
                string target = CosXmlServer.ObjectPath(task.Bucket, task.Key, false);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                return new COSXMLUploadTask.UploadTaskResult { eTag = task.Copy(task.SrcPath, target) };
            });
        }

        public Task<COSXMLDownloadTask.DownloadTaskResult> DownloadAsync(COSXMLDownloadTask task)
        {
            return Task.Run(() =>
            {
                string source = CosXmlServer.ObjectPath(task.Bucket, task.Key);
                Directory.CreateDirectory(task.LocalDir);
                string target = Path.Combine(task.LocalDir, task.LocalFileName);
                return new COSXMLDownloadTask.DownloadTaskResult { eTag = task.Copy(source, target) };
            });
        }
    }

    public class COSXMLUploadTask : COSXMLTask
    {
        public COSXMLUploadTask(string bucket, string key) : base(bucket, key) { }
        public string SrcPath { get; private set; }
        public void SetSrcPath(string srcPath) { SrcPath = srcPath; }

        public class UploadTaskResult : CosResult { public string eTag; }
    }

    public class COSXMLDownloadTask : COSXMLTask
    {
        public COSXMLDownloadTask(string bucket, string key, string localDir, string localFileName) : base(bucket, key)
        {
            LocalDir = localDir;
            LocalFileName = localFileName;
        }
        public string LocalDir { get; }
        public string LocalFileName { get; }

        public class DownloadTaskResult : CosResult { public string eTag; }
    }
}
