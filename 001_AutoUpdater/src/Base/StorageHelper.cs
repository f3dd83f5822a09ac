/*
 * Wraps the Tencent Cloud COS client (COSXML) for bucket creation and listing, object listing, and
 * file upload, download and delete. InitStorge picks credentials, region and bucket from
 * curUserType and returns a CosXml client, and every other method takes that client as an
 * argument. Object operations use the bucketName field that InitStorge sets, so InitStorge must
 * run first. Create and delete return the result or exception text as a string, and the list
 * methods return null on failure. The async void transfer methods report success only by writing
 * an eTag into a public field.
 */
using System;
using System.Collections.Generic;
using COSXML;
using COSXML.Auth;
using COSXML.CosException;
using COSXML.Model.Bucket;
using COSXML.Model.Service;
using COSXML.Model.Tag;
using COSXML.Transfer;

namespace AutoUpdater.Base
{
    //文件存储，腾讯云相关信息
    public class StorageHelper
    {
        /// <summary>
        /// Chooses which branch of InitStorge supplies the credentials. The value 5 matches the
        /// curUserType == 5 branch, and any value outside 1, 2, 3, 4, 42 and 5 falls through to the
        /// final else.
        /// </summary>
        private int curUserType = 5;
        //存储文件夹的名字
        private string bucketName = "";
        /// <summary>
        /// Together with secretKey and region, this stays at its initial value until InitStorge
        /// overwrites it.
        /// </summary>
        private string secretId = "";
        private string secretKey = "";
        private string region = "";
        /// <summary>
        /// Passed to DefaultQCloudCredentialProvider as the key duration in seconds.
        /// </summary>
        private long durationSecond = 600;
        /// <summary>
        /// Holds the eTag of the last upload that finished. A failed upload leaves the previous
        /// value in place.
        /// </summary>
        public string UploadResult = "";
        public string DownloadResult = "";
        /// <summary>
        /// Written only by DownLoadFileXiaWeiJi, so its result is kept apart from DownloadResult.
        /// </summary>
        public string DownloadXiaWeiJiResult = "";
        /// <summary>
        /// Set from nextMarker when a bucket listing comes back truncated.
        /// </summary>
        private string marker = "";

        /// <summary>
        /// 初始化文件服务器
        /// </summary>
        /// <returns></returns>
        public CosXml InitStorge()
        {
            // Each branch sets all four connection values. The fields are rewritten on every call,
            // so changing curUserType between calls switches the bucket used by later object
            // operations.
            if (curUserType == 1)
            {
                secretId = "YOUR_SECRET_ID";
                this.region = "YOUR_REGION_1";
                bucketName = "YOUR_BUCKET_1";
                this.secretKey = "YOUR_SECRET_KEY";
            }
            else if (curUserType == 2)
            {
                secretId = "YOUR_SECRET_ID";
                this.region = "YOUR_REGION";
                bucketName = "YOUR_BUCKET_2";
                this.secretKey = "YOUR_SECRET_KEY";
            }
            else if (curUserType == 3)
            {
                secretId = "YOUR_SECRET_ID";
                this.region = "YOUR_REGION";
                bucketName = "YOUR_BUCKET_3";
                this.secretKey = "YOUR_SECRET_KEY";
            }
            else if (curUserType == 4)
            {
                secretId = "YOUR_SECRET_ID";
                this.region = "YOUR_REGION";
                bucketName = "YOUR_BUCKET_4";
                this.secretKey = "YOUR_SECRET_KEY";
            }
            else if (curUserType == 42)
            {
                secretId = "YOUR_SECRET_ID";
                this.region = "YOUR_REGION";
                bucketName = "YOUR_BUCKET_42";
                this.secretKey = "YOUR_SECRET_KEY";
            }
            else if (curUserType == 5)
            {
                secretId = "YOUR_SECRET_ID";
                this.region = "YOUR_REGION";
                bucketName = "YOUR_BUCKET_5";
                this.secretKey = "YOUR_SECRET_KEY";
            }
            else
            {
                secretId = "YOUR_MAIN_SECRET_ID";
                this.region = "YOUR_REGION";
                bucketName = "YOUR_BUCKET_DEFAULT";
                this.secretKey = "YOUR_MAIN_SECRET_KEY";
            }
            // The client uses HTTPS, the region chosen above and verbose debug logging.
            var config = new CosXmlConfig.Builder()
                     .IsHttps(true)
                     .SetRegion(this.region)
                     .SetDebugLog(true)
                     .Build();

            QCloudCredentialProvider cosCredentialProvider = new DefaultQCloudCredentialProvider(this.secretId,
                this.secretKey, durationSecond);

            // A new client is built on each call, and callers pass it back into the methods below.
            return new CosXmlServer(config, cosCredentialProvider);
        }
        /// <summary>
        /// 预创建存储桶
        /// 1. 同一个地域下创建的存储桶名称必须唯一，
        /// 2. 删除对象存储桶后，存储桶名称可以被其他用户申请到
        /// </summary>
        /// <param name="cosXml"></param>
        /// <param name="bucketName">存储桶的名字</param>
        /// <returns></returns>
        public string CreateStorge(CosXml cosXml, string bucketName)
        {
            try
            {
                // Uses the bucketName parameter rather than the field, so any bucket name can be
                // created without changing the one used for object operations.
                PutBucketRequest request = new PutBucketRequest(bucketName);
                return cosXml.PutBucket(request).GetResultInfo();
            }
            catch (CosClientException clientEx)
            {
                // Errors are returned as text instead of being thrown, so callers must inspect the
                // string to tell success from failure.
                return "CosClientException: " + clientEx;
            }
            catch (CosServerException serverEx)
            {
                return "CosServerException: " + serverEx.GetInfo();
            }
        }
        /// <summary>
        /// 查找存储桶
        /// </summary>
        /// <param name="cosXml"></param>
        public List<ListAllMyBuckets.Bucket> SearchStorge(CosXml cosXml)
        {
            // Stays null if either COS exception is caught, so callers must check for null.
            List<ListAllMyBuckets.Bucket> result = null;
            try
            {
                GetServiceRequest request = new GetServiceRequest();
                // GetService lists every bucket the credentials can see, across all regions.
                result = cosXml.GetService(request).listAllMyBuckets.buckets;
            }
            catch (CosClientException clientEx)
            {
                Console.WriteLine("CosClientException: " + clientEx);
            }
            catch (CosServerException serverEx)
            {
                Console.WriteLine("CosServerException: " + serverEx.GetInfo());
            }
            return result;
        }
        /// <summary>
        /// 简单文件上传接口
        /// </summary>
        /// <param name="cosXml">CosXmlServer实例</param>
        /// <param name="cosPath">存储对象的路径</param>
        /// <param name="srcPath">待上传文件的本地路径</param>
        public async void UploadFiles(CosXml cosXml, string cosPath, string srcPath)
        {
            try
            {
                // A new TransferManager is created on every call, and no state is shared between
                // uploads.
                TransferConfig transferConfig = new TransferConfig();

                TransferManager transferManager = new TransferManager(cosXml, transferConfig);

                COSXMLUploadTask uploadTask = new COSXMLUploadTask(this.bucketName, cosPath);
                uploadTask.SetSrcPath(srcPath);

                // Percentage example: with completed 512 and total 2048, this prints "progress =
                // 25%". With 1 of 3 it prints "33.33%".
                uploadTask.progressCallback = delegate (long completed, long total) {
                    Console.WriteLine(String.Format("progress = {0:##.##}%", completed * 100.0 / total));
                };

                // The method is async void, so the caller gets control back at this await and
                // cannot wait for the result. UploadResult is the only sign that the upload
                // finished.
                COSXMLUploadTask.UploadTaskResult result = await transferManager.UploadAsync(uploadTask);

                Console.WriteLine(result.GetResultInfo());

                UploadResult = result.eTag;
            }
            catch (Exception e)
            {
                // This catches every exception type, including ones from the await, so a failure
                // only writes to the console.
                Console.WriteLine("CosException: " + e.ToString());
            }
            return;
        }
        /// <summary>
        /// 查找所有文件
        /// </summary>
        /// <param name="cosXml"></param>
        /// <returns></returns>
        public ListBucket SearchFileList(CosXml cosXml)
        {
            ListBucket listBucket = null;
            try
            {
                // Lists objects in the bucket chosen by InitStorge.
                GetBucketRequest request = new GetBucketRequest(this.bucketName);
                listBucket = cosXml.GetBucket(request).listBucket;
                // When the listing is truncated, only this first page is returned, and the
                // continuation marker is kept in the marker field.
                if (listBucket.isTruncated)
                {
                    marker = listBucket.nextMarker;
                }
            }
            catch (CosClientException clientEx)
            {
                Console.WriteLine("CosClientException: " + clientEx);
            }
            catch (CosServerException serverEx)
            {
                Console.WriteLine("CosServerException: " + serverEx.GetInfo());
            }
            // Null if a COS exception was caught.
            return listBucket;
        }

        /// <summary>
        /// 简单文件下载接口
        /// </summary>
        /// <param name="cosXml">CosXmlServer实例</param>
        /// <param name="cosPath">存储对象的路径</param>
        /// <param name="localDir">待下载文件的本地目录路径</param>
        /// <param name="localFileName">待下载文件的本地文件名</param>
        public async void DownLoadFile(CosXml cosXml, string cosPath, string localDir, string localFileName)
        {
            try
            {
                TransferConfig transferConfig = new TransferConfig();

                TransferManager transferManager = new TransferManager(cosXml, transferConfig);

                // Only an exact empty string is replaced by the system temp directory. A null
                // localDir is passed on unchanged.
                if (localDir == "")
                {
                    localDir = System.IO.Path.GetTempPath();
                }

                // The file is written to localDir joined with localFileName.
                COSXMLDownloadTask downloadTask = new COSXMLDownloadTask(this.bucketName, cosPath, localDir, localFileName);

                downloadTask.progressCallback = delegate (long completed, long total) {
                    Console.WriteLine(String.Format("progress = {0:##.##}%", completed * 100.0 / total));
                };

                COSXMLDownloadTask.DownloadTaskResult result = await transferManager.DownloadAsync(downloadTask);

                Console.WriteLine(result.GetResultInfo());
                // Set only after the download completes. An unchanged value means the transfer is
                // still running or has failed.
                DownloadResult = result.eTag;
            }
            catch (Exception e)
            {
                Console.WriteLine("CosException: " + e.ToString());
            }
            return;
        }
        /// <summary>
        /// 简单文件下载接口
        /// </summary>
        /// <param name="cosXml">CosXmlServer实例</param>
        /// <param name="cosPath">存储对象的路径</param>
        /// <param name="localDir">待下载文件的本地目录路径</param>
        /// <param name="localFileName">待下载文件的本地文件名</param>
        public async void DownLoadFileXiaWeiJi(CosXml cosXml, string cosPath, string localDir, string localFileName)
        {
            try
            {
                // Same steps as DownLoadFile. Only the field that receives the eTag differs.
                TransferConfig transferConfig = new TransferConfig();

                TransferManager transferManager = new TransferManager(cosXml, transferConfig);

                // As in DownLoadFile, only an empty string falls back to the temp directory.
                if (localDir == "")
                {
                    localDir = System.IO.Path.GetTempPath();
                }

                COSXMLDownloadTask downloadTask = new COSXMLDownloadTask(this.bucketName, cosPath, localDir, localFileName);

                downloadTask.progressCallback = delegate (long completed, long total) {
                    Console.WriteLine(String.Format("progress = {0:##.##}%", completed * 100.0 / total));
                };

                COSXMLDownloadTask.DownloadTaskResult result = await transferManager.DownloadAsync(downloadTask);

                Console.WriteLine(result.GetResultInfo());
                // Writing to its own field lets a caller run this download alongside DownLoadFile
                // and poll each one separately.
                DownloadXiaWeiJiResult = result.eTag;
            }
            catch (Exception e)
            {
                Console.WriteLine("CosException: " + e.ToString());
            }
            return;
        }

        /// <summary>
        /// 简单删除文件
        /// </summary>
        /// <param name="cosXml">CosXmlServer实例</param>
        /// <param name="key">删除的对象键</param>
        public string DeleteFile(CosXml cosXml, string key)
        {
            // The object is deleted from the bucket set by InitStorge, using the given key.
            try
            {
                //删除对象请求
                COSXML.Model.Object.DeleteObjectRequest request = new COSXML.Model.Object.DeleteObjectRequest(this.bucketName, key);
                COSXML.Model.Object.DeleteObjectResult result = cosXml.DeleteObject(request);
                // On success this returns the SDK's result description rather than a boolean.
                return result.GetResultInfo();
            }
            catch (CosClientException clientEx)
            {
                // Like CreateStorge, failures come back as prefixed text rather than as
                // exceptions.
                return "CosClientException: " + clientEx;
            }
            catch (CosServerException serverEx)
            {
                return "CosServerException: " + serverEx.GetInfo();
            }
        }
    }
}
