/*
 * Uploads a local file to an S3 bucket in the US East 1 region, using Cognito identity pool
 * credentials, and runs the transfer on its own thread so the caller is not blocked. The upload
 * method returns at once. It hands back a cancel action through its out parameter and reports
 * progress, exceptions and completion through callbacks. Each object key starts with a prefix
 * built by GenerateAWSFileKey.
 */
using System;
using System.Threading;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Transfer;
using Shared.Extensions;
using Shared.Helpers;
using System.IO;

namespace AWSApi
{
    /// <summary>
    /// Contains methods and properties for interacting with AWS APIs
    /// </summary>
    public class AWSApiClient
    {
        private IAmazonS3 _client;
        private string _bucket;

        public AWSApiClient(string bucket, string identityPoolId)
        {
            _bucket = bucket;
            var credentials = new CognitoAWSCredentials(identityPoolId, RegionEndpoint.USEast1);
            _client = new AmazonS3Client(credentials, RegionEndpoint.USEast1);
        }

        /// <summary>
        /// completeCallback must not be null, because the finally block on the worker thread
        /// invokes it in every case.
        /// </summary>
        public void UploadFileAsync(string filePath, Action<bool, string> completeCallback, out Action triggerCancel, string fileName = null, Action<long, long> progressCallback = null, Action<Exception> writeException = null)
        {
            // When fileName is null, the key uses the file name from filePath; for example, a path
            // ending in report.pdf gives report.pdf.
            fileName = fileName ?? Path.GetFileName(filePath);
            var fileKey = "{0}/{1}".Apply(GenerateAWSFileKey(), fileName);
            var fileTransferUtility = new TransferUtility(_client);
            var uploadRequest = new TransferUtilityUploadRequest
            {
                BucketName = _bucket,
                FilePath = filePath,
                Key = fileKey
            };
            // Progress events pass on the transferred and total byte counts, and are ignored when
            // no progressCallback is given.
            uploadRequest.UploadProgressEvent +=
                    new EventHandler<UploadProgressArgs>
                        (delegate (object sender, UploadProgressArgs e)
                        {
                            if (progressCallback != null) { progressCallback.Invoke(e.TransferredBytes, e.TotalBytes); }
                        });
            var cancellation = new CancellationTokenSource();
            var thread = new Thread(delegate ()
            {
                bool success = true;
                try
                {
                    // Blocking on the async upload keeps the thread alive for the whole transfer,
                    // so IsAlive in the cancel action shows whether the upload is still running.
                    fileTransferUtility.UploadAsync(uploadRequest, cancellation.Token).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    if (writeException != null) { writeException.Invoke(ex); }
                    success = false;
                }
                finally
                {
                    // The reported location is the bucket name joined to the object key.
                    completeCallback.Invoke(success, "{0}/{1}".Apply(_bucket, fileKey));
                }
            });
            thread.Start();

            // Cancelling stops the transfer and aborts the worker thread; the finally block still
            // runs, so completeCallback is invoked with success false after a cancel.
            triggerCancel = new Action(delegate
           {
               // Exceptions from cancelling or aborting are swallowed, so triggerCancel can be
               // called after completion without throwing.
               try
               {
                   cancellation.Cancel();
                   if (thread.IsAlive)
                   {
                       thread.Abort();
                   }
               }
               catch { }
           });
        }

        private string GenerateAWSFileKey()
        {
            // The prefix is the local date as eight yyyyMMdd digits followed by the value from
            // Utility.GenerateKey(8).
            return "{0}{1}".Apply(System.DateTime.Now.ToString("yyyyMMdd"), Utility.GenerateKey(8));
        }
    }
}
