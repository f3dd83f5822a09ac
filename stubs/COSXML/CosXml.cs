// Stand-in for the Tencent COS SDK (assembly COSXML), which no registry serves.
// It holds only the members that 001 AutoUpdater calls and keeps the buckets in a local
// folder that stands for the bucket server: <root>\<bucket>\<key>, where the root comes from
// the environment variable COSXML_LOCAL_ROOT or, failing that, the appSettings key of the
// same name in the exe's config.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using COSXML.Auth;
using COSXML.CosException;
using COSXML.Model.Bucket;
using COSXML.Model.Object;
using COSXML.Model.Service;
using COSXML.Model.Tag;

namespace COSXML
{
    public interface CosXml
    {
        GetServiceResult GetService(GetServiceRequest request);
        PutBucketResult PutBucket(PutBucketRequest request);
        GetBucketResult GetBucket(GetBucketRequest request);
        DeleteObjectResult DeleteObject(DeleteObjectRequest request);
    }

    public class CosXmlConfig
    {
        public bool IsHttps { get; private set; }
        public string Region { get; private set; }

        public class Builder
        {
            private readonly CosXmlConfig config = new CosXmlConfig();
            public Builder IsHttps(bool isHttps) { config.IsHttps = isHttps; return this; }
            public Builder SetRegion(string region) { config.Region = region; return this; }
            /// <summary>
            /// This does nothing in the stub, while in the SDK it switches debug logging.
            /// </summary>
            public Builder SetDebugLog(bool debug) { return this; }
            public CosXmlConfig Build() { return config; }
        }
    }

    public class CosXmlServer : CosXml
    {
        public const string RootSetting = "COSXML_LOCAL_ROOT";

        /// <summary>
        /// The stub ignores the config and the credentials, whereas the SDK's server uses them to
        /// sign requests and send them to the region's COS endpoint.
        /// </summary>
        public CosXmlServer(CosXmlConfig config, QCloudCredentialProvider credentialProvider) { }

        /// <summary>The folder that stands for the server: one sub-folder per bucket.</summary>
        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(RootSetting);
                if (string.IsNullOrEmpty(root))
                    root = ConfigurationManager.AppSettings[RootSetting];
                if (string.IsNullOrEmpty(root))
                    throw new CosClientException(RootSetting + " is not set");
                return root;
            }
        }

        internal static string BucketDir(string bucket, bool mustExist = true)
        {
            string dir = Path.Combine(Root, bucket);
            if (mustExist && !Directory.Exists(dir))
                throw new CosServerException(404, "NoSuchBucket", bucket);
            return dir;
        }

        internal static string ObjectPath(string bucket, string key, bool mustExist = true)
        {
            string path = Path.Combine(BucketDir(bucket), key.Replace('/', Path.DirectorySeparatorChar));
            if (mustExist && !File.Exists(path))
                throw new CosServerException(404, "NoSuchKey", bucket + "/" + key);
            return path;
        }

        internal static string ETag(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
        }

        public GetServiceResult GetService(GetServiceRequest request)
        {
            var result = new GetServiceResult { listAllMyBuckets = new ListAllMyBuckets() };
            if (Directory.Exists(Root))
                foreach (var dir in Directory.GetDirectories(Root))
                    result.listAllMyBuckets.buckets.Add(new ListAllMyBuckets.Bucket { name = Path.GetFileName(dir) });
            return result;
        }

        public PutBucketResult PutBucket(PutBucketRequest request)
        {
            Directory.CreateDirectory(BucketDir(request.Bucket, false));
            return new PutBucketResult();
        }

        /// <summary>
        /// Every key comes back in one result, and isTruncated and nextMarker are never set,
        /// whereas the service returns keys a page at a time and flags a cut-off listing.
        /// </summary>
        public GetBucketResult GetBucket(GetBucketRequest request)
        {
            string dir = BucketDir(request.Bucket);
            var list = new ListBucket();
            foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                list.contentsList.Add(new ListBucket.Contents
                {
                    key = file.Substring(dir.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/'),
                    eTag = "\"" + ETag(file) + "\""
                });
            }
            return new GetBucketResult { listBucket = list };
        }

        public DeleteObjectResult DeleteObject(DeleteObjectRequest request)
        {
            File.Delete(ObjectPath(request.Bucket, request.Key));
            return new DeleteObjectResult();
        }
    }
}

namespace COSXML.Auth
{
    public abstract class QCloudCredentialProvider { }

    public class DefaultQCloudCredentialProvider : QCloudCredentialProvider
    {
        public DefaultQCloudCredentialProvider(string secretId, string secretKey, long keyDurationSecond) { }
    }
}

namespace COSXML.CosException
{
    public class CosClientException : Exception
    {
        public CosClientException(string message) : base(message) { }
    }

    public class CosServerException : Exception
    {
        public int statusCode;
        public string errorCode;

        public CosServerException(int statusCode, string errorCode, string message) : base(message)
        {
            this.statusCode = statusCode;
            this.errorCode = errorCode;
        }

        public string GetInfo() { return statusCode + " " + errorCode + ": " + Message; }
    }
}

namespace COSXML.Model
{
    public class CosResult
    {
        public int httpCode = 200;
        public virtual string GetResultInfo() { return httpCode + " " + GetType().Name; }
    }
}

namespace COSXML.Model.Bucket
{
    public class GetBucketRequest
    {
        public GetBucketRequest(string bucket) { Bucket = bucket; }
        public string Bucket { get; }
    }

    public class GetBucketResult : CosResult { public ListBucket listBucket; }

    public class PutBucketRequest
    {
        public PutBucketRequest(string bucket) { Bucket = bucket; }
        public string Bucket { get; }
    }

    public class PutBucketResult : CosResult { }
}

namespace COSXML.Model.Service
{
    public class GetServiceRequest { }

    public class GetServiceResult : CosResult { public ListAllMyBuckets listAllMyBuckets; }
}

namespace COSXML.Model.Object
{
    public class DeleteObjectRequest
    {
        public DeleteObjectRequest(string bucket, string key) { Bucket = bucket; Key = key; }
        public string Bucket { get; }
        public string Key { get; }
    }

    public class DeleteObjectResult : CosResult { }
}

namespace COSXML.Model.Tag
{
    public class ListBucket
    {
        public bool isTruncated;
        public string nextMarker;
        public List<Contents> contentsList = new List<Contents>();

        public class Contents
        {
            public string key;
            public string eTag;
        }
    }

    public class ListAllMyBuckets
    {
        public List<Bucket> buckets = new List<Bucket>();

        public class Bucket { public string name; }
    }
}

namespace COSXML.Callback
{
    public delegate void OnProgressCallback(long completed, long total);
}
