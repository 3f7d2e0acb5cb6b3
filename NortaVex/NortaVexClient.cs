/*
 * Client for the document-sharing service. Each public method builds a request object, serializes
 * it with Newtonsoft.Json and passes the text to GetAsync or PostAsync, which send it
 * asynchronously through a new RestSharp client on each call. Login, GetAppVersion and
 * ResetPassword are static and send no bearer token, while the instance methods pass the token
 * given to the constructor. Every reply goes through ProcessResponse, which makes the response
 * object non-null and adds the HTTP status and any transport exception before the caller's
 * callback receives it.
 */
using System;
using System.Linq;
using RestSharp;
using Shared.Extensions;
using NortaVex.ApiObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared.Constants;

namespace NortaVex
{
    public class NortaVexClient
    {
        #region Private Data Members

        /// <summary>
        /// Bearer token for the instance methods; it is only assigned in the constructor.
        /// </summary>
        private string _authToken;

        #endregion

        #region Constructors

        public NortaVexClient(string authToken)
        {
            _authToken = authToken;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Static because it needs no token. The callback gets a LoginResponse whose Status is
        /// filled in by ProcessResponse even when the request fails.
        /// </summary>
        public static void Login(string login, string password, Action<LoginResponse> callback)
        {
            #region Prepare request

            // The template puts argument 1, the password, before the colon. Argument 0 goes after
            // it: the login, trimmed and lower-cased so that spacing and case don't change it. The
            // joined text then goes through ToBase64String and Reverse.
            var credentials = "{1}:{0}".Apply(
                    login.Trim().ToLower(),
                    password).
                ToBase64String().
                Reverse();
            // AppPlatform carries the OS version string, and Device is "PC" for this client.
            var request = new LoginRequest
            {
                Credentials = credentials,
                AppPlatform = Environment.OSVersion.VersionString,
                AppVersion = ProductInfo.AppVer,
                Device = "PC"
            };
            var data = JsonConvert.SerializeObject(request);

            #endregion

            // No token argument is given, so PostAsync adds no Authorization header.
            PostAsync<LoginResponse>("/v2/account/token", data,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                }, null);
        }

        public void GetUserInfo(Action<UserInfoResponse> callback)
        {
            GetAsync<UserInfoResponse>("v3/users/info", _authToken,
                (response, h) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                });
        }

        public void GetTeamPresets(Action<TeamPresetsResponse> callback)
        {
            GetAsync<TeamPresetsResponse>("/v1/team/preset", _authToken,
                (response, h) => ProcessResponse(response, () => callback.Invoke(response.Data)));
        }

        /// <summary>
        /// Static and unauthenticated, so it can run before any login.
        /// </summary>
        public static void GetAppVersion(Action<AppVersionResponse> callback)
        {
            GetAsync<AppVersionResponse>("v2/app/outlook", null,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                });
        }

        public static void ResetPassword(string email, Action<ResetPasswordResponse> callback)
        {
            #region Prepare request

            // email must not be null; it is lower-cased with the current culture before sending.
            var request = new ResetPasswordRequest
            {
                Email = email.ToLower()
            };
            var data = JsonConvert.SerializeObject(request);

            #endregion

            PostAsync<ResetPasswordResponse>("/v2/users/password/forget", data,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                });
        }

        public void UpdatePassword(string email, string oldPassword, string newPassword,
            Action<UpdatePasswordResponse> callback)
        {
            #region Prepare request

            // oldPassword travels in Password and newPassword in Status, the fields
            // UpdatePasswordRequest offers.
            var request = new UpdatePasswordRequest 
            {
                Email = email.ToLower(),
                Password = oldPassword,
                Status = newPassword
            };
            var data = JsonConvert.SerializeObject(request);

            #endregion

            // The token goes last because authToken is PostAsync's optional trailing parameter.
            PostAsync<UpdatePasswordResponse>("/v2/users/password", data,
                 (response, handle) =>
                 {
                     ProcessResponse(response, () => callback.Invoke(response.Data));
                 }, _authToken);
        }

        public void UpdateAccountDetails(string email, string firstName, string lastName,
            Action<UpdateAccountDetailsResponse> callback)
        {
            #region Prepare request

            var request = new UpdateAccountDetailsRequest
            {
                Email = email.ToLower(),
                FirstName = firstName,
                LastName = lastName
            };
            var data = JsonConvert.SerializeObject(request);

            #endregion

            PostAsync<UpdateAccountDetailsResponse>("/v2/users/name", data,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                }, _authToken);
        }

        public void StartTrial(Action<StartTrialResponse> callback)
        {
            // A GET with no body or parameters; the bearer token is the only input sent.
            GetAsync<StartTrialResponse>("/v1/payment/subscribe/trial", _authToken,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                });
        }

        public void GetSharedFileDetails(string shareGuid, Action<SharedFileDetailsResponse> callback)
        {
            // shareGuid fills the single placeholder in the path template.
            GetAsync<SharedFileDetailsResponse>("/v4/tracks/details/{0}".Apply(shareGuid), _authToken,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                });
        }

        public void EnableShare(string shareGuid, Action<ShareFileResponse> callback)
        {
            #region Prepare request

            // Enable and disable send the same ShareStatusRequest body and differ only in path;
            // both reply with ShareFileResponse.
            var request = new ShareStatusRequest(shareGuid);
            var data = JsonConvert.SerializeObject(request);

            #endregion

            PostAsync<ShareFileResponse>("/v3/shares/enable", data,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                }, _authToken);
        }

        public void DisableShare(string shareGuid, Action<ShareFileResponse> callback)
        {
            #region Prepare request

            var request = new ShareStatusRequest(shareGuid);
            var data = JsonConvert.SerializeObject(request);

            #endregion

            PostAsync<ShareFileResponse>("/v3/shares/disable", data,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                }, _authToken);
        }

        public void GetRecipientDetails(string shareGuid, string userGuid,
            Action<RecipientStatisticsResponse> callback)
        {
            // The share GUID and the recipient GUID fill the two path segments in that order.
            GetAsync<RecipientStatisticsResponse>("/v2/tracks/{0}/{1}".Apply(shareGuid, userGuid), _authToken,
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                });
        }

	    /// <summary>
	    /// Changes the caller's options object. DocumentPath, DocumentUrl and Source are
	    /// overwritten before serializing, so the caller's own values for those three are replaced,
	    /// and the new ones stay set afterwards.
	    /// </summary>
	    public void ShareFile(ShareFileRequest options, string fileName, string fileURL, Action<ShareFileResponse> callback)
        {
            options.DocumentPath = fileName;
            options.DocumentUrl = fileURL;
            options.Source = "Dropfile";
        
            PostAsync<ShareFileResponse>("/v5/sharefile", JsonConvert.SerializeObject(options),
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                }, _authToken
                );
        }

        /// <summary>
        /// previousResponse is null for the first page. Passing the prior reply sends its
        /// LastShareGuid and LastShareTime back as the cursor, read through SafeGet. For example,
        /// GetSharedRecords(cb) sends no cursor with SharePageSize 2, and GetSharedRecords(cb,
        /// first) sends first's last GUID and time with SharePageSize 2.
        /// </summary>
        public void GetSharedRecords(Action<ShareRecordsResponse> callback,
            ShareRecordsResponse previousResponse = null, long pageSize = 2)
        {
            var request = new ShareRecordsRequest
            {
                ShareGuid = previousResponse.SafeGet(x => x.LastShareGuid),
                ShareTime = previousResponse.SafeGet(x => x.LastShareTime),
                SharePageSize = pageSize
            };
            var data = JsonConvert.SerializeObject(request);

            PostAsync<ShareRecordsResponse>("/v3/shares", data,
                (response, handle) => ProcessResponse(response, () => callback.Invoke(response.Data)), _authToken);
        }

        public void UpdateShareOptions(UpdateShareOptionsRequest options, Action<UpdateShareOptionsResponse> callback)
        {
            // options is serialized exactly as the caller filled it; nothing is overwritten here.
            PostAsync<UpdateShareOptionsResponse>("/v1/share/update", JsonConvert.SerializeObject(options), 
                (response, handle) =>
                {
                    ProcessResponse(response, () => callback.Invoke(response.Data));
                }, _authToken);
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// The service's address; the setting NORTAVEX_API_URL points the client at another server.
        /// </summary>
        private static string ApiUrl
        {
            get { return Environment.GetEnvironmentVariable("NORTAVEX_API_URL") ?? "https://api.docshare.example"; }
        }

        /// <summary>
        /// Per-request timeout in milliseconds, 20 seconds, used by both GetAsync and PostAsync.
        /// </summary>
        private static int _timeout = 20000;

        /// <summary>
        /// A new RestClient is built for each call. The returned handle could abort the request,
        /// but every caller here discards it.
        /// </summary>
        private static RestRequestAsyncHandle GetAsync<TResponse>(string uri, string authToken,
            Action<IRestResponse<TResponse>, RestRequestAsyncHandle> callback)
        {
            var client = new RestClient(ApiUrl);
            client.UserAgent = "Alnovio Add-in for MS Outlook";
            var request = new RestRequest(uri, Method.GET);
            request.RequestFormat = DataFormat.Json;
            request.JsonSerializer = new JsonSerializer();
            request.Timeout = _timeout;

            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Referer", "https://api.docshare.example");
            // A null or empty token leaves out the Authorization header; this is how the static
            // calls are sent without one.
            if (!string.IsNullOrEmpty(authToken))
                request.AddHeader("Authorization", "Bearer {0}".Apply(authToken));

            // RestSharp deserializes the body into TResponse, then invokes callback with the
            // response and this handle.
            return client.ExecuteAsyncGet(request, callback, "GET");
        }

        /// <summary>
        /// data must already be JSON text, and it is attached unchanged as the request body.
        /// authToken is optional, so the static callers can leave it out.
        /// </summary>
        private static RestRequestAsyncHandle PostAsync<TResponse>(string uri, string data,
            Action<IRestResponse<TResponse>, RestRequestAsyncHandle> callback, string authToken = null)
        {
            var client = new RestClient(ApiUrl);
            client.UserAgent = "Alnovio Add-in for MS Outlook";
            var request = new RestRequest(uri, Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.JsonSerializer = new JsonSerializer();
            request.Timeout = _timeout;

            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Referer", "https://api.docshare.example");
            // With ParameterType.RequestBody, the parameter name serves as the body's content
            // type.
            request.AddParameter("application/json; charset=utf-8", data, ParameterType.RequestBody);
            if (!string.IsNullOrEmpty(authToken))
                request.AddHeader("Authorization", "Bearer {0}".Apply(authToken));

            return client.ExecuteAsyncPost(request, callback, "POST");
        }

        /// <summary>
        /// Runs before every caller callback. If nothing was deserialized, it creates a TResponse
        /// whose Status explains the failure. In all cases it then copies the HTTP status and any
        /// exception onto Data and runs callback.
        /// </summary>
        private static void ProcessResponse<TResponse>(IRestResponse<TResponse> response, Action callback)
            where TResponse : BaseResponse
        {
            if (response.Data == null)
            {
                // Activator needs a public parameterless constructor, which each response type
                // has. Those constructors also pre-create nested objects such as User or Share, so
                // even a failed reply offers them.
                response.Data = (TResponse)Activator.CreateInstance(typeof(TResponse));
                // StatusCode 0 marks a reply with no deserialized body; StatusMessage starts as
                // RestSharp's error text.
                response.Data.Status = new StatusInfo
                {
                    StatusCode = 0,
                    StatusMessage = response.ErrorMessage,
                };
                // Example: a call that passes the 20-second timeout returns with Data null and
                // ResponseStatus TimedOut, so the caller sees StatusCode 0 and "Server busy,
                // please retry.". With ResponseStatus Error the text is "Network error: " plus
                // ErrorMessage, and any other status keeps ErrorMessage alone.
                if (response.ResponseStatus == ResponseStatus.TimedOut)
                {
                    response.Data.Status.StatusMessage = "Server busy, please retry.";
                }
                else if (response.ResponseStatus == ResponseStatus.Error)
                {
                    response.Data.Status.StatusMessage = "Network error: {0}".Apply(response.ErrorMessage);
                }
            }

            // Copied even when Data came from the server, so a body parsed alongside a transport
            // exception still exposes it.
            if (response.ErrorException != null)
            {
                response.Data.ErrorException = response.ErrorException;
            }

            // Recorded on every reply, so callers can check the HTTP status whether Status came
            // from the body or was built above.
            response.Data.RequestStatusCode = response.StatusCode;
            // callback is the caller's closure that reads response.Data, so it must run only after
            // Data has been made non-null above.
            callback.Invoke();
        }
        #endregion
    }
}
