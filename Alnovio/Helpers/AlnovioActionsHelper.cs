/*
 * Wraps the add-in's calls to the NortaVex service in static methods and routes every response
 * through ProcessResponse before the caller's callback sees it. Results arrive through callbacks
 * rather than return values, and UI work is sent through Globals.ThisAddIn.CallUiAction. Login,
 * user-info and trial replies write the user's profile and encrypted access token into
 * Settings.Instance through UpdateUserData. Each authenticated call decrypts that token again when
 * it builds its client, so a new token is used by the next call. DoGlobalValidation stores the
 * version check in Settings, and UploadFilesAction reads it before allowing an upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alnovio.Controls;
using System.Windows.Forms;
using Shared.Extensions;

namespace Alnovio.Helpers
{
    public class AlnovioActionsHelper
    {
        #region Actions
        /// <summary>
        /// Compares the running product version with the service's minimum version and passes the
        /// result to the callback along with the raw response. If either version is null, the check
        /// passes rather than blocking the user. For example, a current version of 1.2 against a
        /// minimum of 1.3 reports false, while an equal version reports true.
        /// </summary>
        public static void ValidateAppVersion(Action<bool, NortaVex.ApiObjects.AppVersionResponse> isValidVersionCallback)
        {
            NortaVex.NortaVexClient.GetAppVersion((versionData) =>
            {
                var currentVersion = global::Shared.Helpers.Utility.SafeGetVersion(Shared.Constants.ProductInfo.ProductVer);
                var requiredVersion = global::Shared.Helpers.Utility.SafeGetVersion(versionData.AppVersion.MinVersion);

                if (requiredVersion == null || currentVersion == null)
                {
                    isValidVersionCallback(true, versionData);
                }
                else
                {
                    isValidVersionCallback(currentVersion >= requiredVersion, versionData);
                }
            });
        }

        public static void ValidateUser(Action<bool> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).GetUserInfo(delegate(NortaVex.ApiObjects.UserInfoResponse data)
            {
                // The result starts as true and can only be lowered. ProcessResponse runs first
                // and may clear it inside its callback, and the trailing "&& result" then reads
                // that updated value. A 401 makes ProcessResponse return false without running the
                // callback, so the result is false. A non-success status code also gives false,
                // and user data is written only when the result is true.
                bool result = true;

                result = ProcessResponse( data, () =>
                {
                    result &= data.Status.StatusCode == (int)NortaVex.EnumUserInfoStatus.Successfull;

                    if (result)
                    {
                        UpdateUserData(data.User, data.AccessToken);
                    }
                }) && result;

                callback(result);
            });
        }

        /// <summary>
        /// Runs the startup checks for one panel window. For a user who is not logged in, the login
        /// panel is shown first, and its completion callback shows a loading page, checks the
        /// version, then hides the panel. For a logged-in user, the version is checked first and
        /// the user is validated only if the version passes.
        /// </summary>
        public static void DoGlobalValidation(object panelWindow)
        {
            // Saves the version outcome and download URL to Settings in both the pass and fail
            // cases, because UploadFilesAction reads them later. On failure the update-required
            // page replaces validCallback, so anything chained after it does not run.
            Action<Action> doAppVersionValidation = (validCallback) =>
            {
                ValidateAppVersion((isValidVersion, data) =>
                {
                    Settings.Instance.BulkUpdateProperties((settings) =>
                    {
                        settings.IsAppVersionValid = isValidVersion;
                        settings.NewAppVersionURL = data.AppVersion.DownloadUrl;
                    });

                    if (isValidVersion)
                    {
                        if (validCallback != null)
                        {
                            validCallback();
                        }
                    }
                    else
                    {
                        Globals.ThisAddIn.CallUiAction(() =>
                        {
                            PanelHelper.ShowUpdateRequiredPage(data.AppVersion.DownloadUrl, panelWindow);
                        });
                    }
                });
            };

            // An invalid user, including one rejected with a 401, gets the login panel with no
            // follow-up action.
            Action<Action> doUserValidation = (validCallback) =>
            {
                ValidateUser((isValidUser) =>
                {
                    if (isValidUser)
                    {
                        if (validCallback != null)
                        {
                            validCallback();
                        }
                    }
                    else
                    {
                        Globals.ThisAddIn.CallUiAction(() =>
                        {
                            PanelHelper.ShowLogin(panelWindow, null);
                        });
                    }
                });
            };

            if (!Settings.Instance.IsUserLoggedIn())
            {
                Globals.ThisAddIn.CallUiAction(() =>
                {
                    PanelHelper.ShowLogin(panelWindow, () =>
                   {
                       Globals.ThisAddIn.CallUiAction(() =>
                       {
                           PanelHelper.ShowPanel(new LoadingPage() { LoadingText = "Checking for updates..." }, panelWindow);
                       });

                       doAppVersionValidation(() =>
                       {
                           Globals.ThisAddIn.CallUiAction(() =>
                           {
                               PanelHelper.HidePanel(panelWindow);
                           });
                       });
                   });
                });
            }
            else
            {
                doAppVersionValidation(() =>
                {
                    doUserValidation(null);
                });
            }
        }

        public static void UploadFilesAction(object panelWindow)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Multiselect = true };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                UploadFilesAction(dialog.FileNames.Select((x) => new ViewModels.UploadedFileViewModel(x)),panelWindow);
            }
        }

        public static void UploadFilesAction(ViewModels.UploadedFileViewModel file, object panelWindow, bool deleteAfterUpload = false)
        {
            UploadFilesAction(new List<ViewModels.UploadedFileViewModel>() { file }, panelWindow, deleteAfterUpload);
        }

        /// <summary>
        /// Checks the gates in a fixed order: an invalid app version shows the update page, no
        /// trial yet shows the trial page, and a Free tier account shows the upgrade page. Each
        /// gate returns before any upload starts. The version gate relies on the value
        /// DoGlobalValidation stored, and a fallback address is used when no download URL was
        /// saved.
        /// </summary>
        public static void UploadFilesAction(IEnumerable<ViewModels.UploadedFileViewModel> files, object panelWindow, bool deleteAfterUpload=false)
        {
            //check app version
            if (!Settings.Instance.IsAppVersionValid)
            {
                Globals.ThisAddIn.CallUiAction(() =>
                {
                    PanelHelper.ShowUpdateRequiredPage(string.IsNullOrEmpty(Settings.Instance.NewAppVersionURL) ? "http://www.vendor.example" : Settings.Instance.NewAppVersionURL, panelWindow);
                });
                return;
            }

            if (!Settings.Instance.HadTrial)
            {
                Globals.ThisAddIn.CallUiAction(() =>
                {
                    PanelHelper.ShowTrialPage(panelWindow);
                });
                return;
            }

            if (Settings.Instance.HadTrial && Settings.Instance.AccountTierCode == Shared.Constants.EnumAccountTier.Free)
            {
                Globals.ThisAddIn.CallUiAction(() =>
                {
                    PanelHelper.ShowUpgradePage(panelWindow);
                });
                return;
            }

            // If an upload control is already the visible panel, the files are handed to it and
            // its panel is made visible. Otherwise a new upload control is opened with the files;
            // deleteAfterUpload is used only in the first branch.
            UploadFilesControl uploadControl = PanelHelper.GetVisiblePanelControl<UploadFilesControl>(panelWindow);

            if (uploadControl != null)
            {
                uploadControl.UploadFiles(files, deleteAfterUpload);

                var visiblePanel = PanelHelper.GetVisiblePanel(panelWindow);
                if (visiblePanel != null)
                {
                    visiblePanel.Visible = true;
                }
            }
            else
            {
                Globals.ThisAddIn.CallUiAction(() =>
                {
                    PanelHelper.ShowUploadFilesControl(panelWindow, files);
                });
            }
        }

        /// <summary>
        /// Shares the files strictly one at a time on a new background thread, so the caller is
        /// never blocked. The ManualResetEvent is reset before each ShareFile request, set in its
        /// callback, and waited on after the request, so the next file starts only after the
        /// previous reply. For idx 1 of 5 files, the progress text reads "Processing 2 out of 5
        /// files". completeCallback runs on the background thread and receives true only if every
        /// file succeeded.
        /// </summary>
        public static void ShareFiles(NortaVex.ApiObjects.ShareFileRequest options, IEnumerable<ViewModels.UploadedFileViewModel> files, Action<string> setProgressStatus, Action<NortaVex.ApiObjects.ShareFileResponse> shareCallback, Action<bool> completeCallback)
        {
            //This function shares multiple files one by one
            bool isSuccessfull = true;

            int totalFilesCount = files.Count();

            var sharedEvent = new System.Threading.ManualResetEvent(true);

            NortaVex.NortaVexClient client = new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken));

            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                files.ForEachWithIdx((file, idx) =>
                        {
                            sharedEvent.Reset();

                            setProgressStatus("Processing {0} out of {1} files".Apply(idx + 1, totalFilesCount));

                            client.ShareFile(options, file.FileName, file.AWSPath, delegate(NortaVex.ApiObjects.ShareFileResponse response)
                            {
                                // Set to false when the service returns a non-success status. In
                                // that case an error dialog is shown on the UI thread and
                                // shareCallback is skipped for this file.
                                bool responseProcessing = true;

                                bool responseSuccess = ProcessResponse(response, () =>
                                {
                                    if (response.Status.StatusCode != (int)NortaVex.EnumShareFileStatus.Successfull)
                                    {
                                        Globals.ThisAddIn.CallUiAction(() =>
                                        {
                                            Shared.Dialogs.SimpleDialog.ShowError(response.Status.StatusMessage, true);
                                        }, false);

                                        responseProcessing = false;
                                        return;
                                    }

                                    shareCallback(response);
                                });

                                // Once a file fails, isSuccessfull stays false for the rest of the
                                // batch, but the remaining files are still sent. Setting the event
                                // here releases the WaitOne below for the next file.
                                isSuccessfull = isSuccessfull && responseSuccess && responseProcessing;
                                sharedEvent.Set();
                            });

                            sharedEvent.WaitOne();
                        });

                completeCallback(isSuccessfull);
            });

            thread.Start();
        }

        public static void SaveNewPassword(string oldPassword, string newPassword, Action<NortaVex.ApiObjects.UpdatePasswordResponse> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).UpdatePassword(Settings.Instance.UserEmail, oldPassword, newPassword, (data) =>
            {
                ProcessResponse(data, () => 
                {
                    callback(data);
                });
            });
        }

        public static void UpdateUserDetails(DataStructures.AccountUpdateData accountData, Action<NortaVex.ApiObjects.UpdateAccountDetailsResponse> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                UpdateAccountDetails(Settings.Instance.UserEmail, accountData.NewFirstName, accountData.NewLastName, (data) =>
                {
                    ProcessResponse(data, () =>
                    {
                        callback(data);
                    });
                });
        }
        
        /// <summary>
        /// A successful status refreshes the stored user data and token before the optional
        /// callback runs. Any other status is still passed to the callback.
        /// </summary>
        public static void GetUserInfo(Action<NortaVex.ApiObjects.UserInfoResponse> callback = null)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                GetUserInfo((data) =>
                    {
                        ProcessResponse(data, () =>
                            {
                                if (data.Status.StatusCode == (int)NortaVex.EnumUserInfoStatus.Successfull)
                                {
                                    UpdateUserData(data.User, data.AccessToken);
                                }

                                if (callback != null)
                                {
                                    callback(data);
                                }
                            });
                    });
        }

        public static void GetTeamPresets(Action<NortaVex.ApiObjects.TeamPresetsResponse> callback = null)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                GetTeamPresets((data) =>
                {
                    ProcessResponse(data, () =>
                    {
                        if (callback != null)
                        {
                            callback(data);
                        }
                    });
                });
        }

        /// <summary>
        /// Uses the static Login call, which needs no stored token. A successful login stores the
        /// returned user and access token before the callback runs.
        /// </summary>
        public static void Login(DataStructures.LoginData data, Action<NortaVex.ApiObjects.LoginResponse> callback)
        {
            NortaVex.NortaVexClient.Login(data.Email, data.Password, delegate(NortaVex.ApiObjects.LoginResponse loginData)
            {
                ProcessResponse(loginData, () =>
                {
                    if (loginData.Status.StatusCode == (int)NortaVex.EnumLoginStatus.Successfull)
                    {
                        UpdateUserData(loginData.User, loginData.AccessToken);
                    }

                    callback(loginData);
                });
            });
        }

        public static void StartTrial(Action<NortaVex.ApiObjects.StartTrialResponse> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                StartTrial((data) =>
                {
                    ProcessResponse(data, () =>
                    {
                        // The success code is compared as a raw number here. Only the user fields
                        // are updated, because passing a null token leaves the stored access token
                        // unchanged.
                        if (data.Status.StatusCode == 30400)
                        {
                            UpdateUserData(data.User, null);
                        }

                        callback(data);
                    });
                });
        }

        public static void GetSharedFileDetails(string shareGuid, Action<NortaVex.ApiObjects.SharedFileDetailsResponse> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                GetSharedFileDetails(shareGuid, (data) =>
                        {
                            ProcessResponse(data, () =>
                            {
                                callback(data);
                            });
                        });
        }

        public static void EnableShare(string shareGuid, Action<NortaVex.ApiObjects.ShareFileResponse> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                EnableShare(shareGuid, (data) =>
                        {
                            ProcessResponse(data, () =>
                            {
                                callback(data);
                            });
                        });
        }

        public static void DisableShare(string shareGuid, Action<NortaVex.ApiObjects.ShareFileResponse> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                DisableShare(shareGuid, (data) =>
                        {
                            ProcessResponse(data, () =>
                            {
                                callback(data);
                            });
                        });
        }

        public static void GetRecipientDetails(string shareGuid, string userGuid, Action<NortaVex.ApiObjects.RecipientStatisticsResponse> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                GetRecipientDetails(shareGuid, userGuid, (data) =>
                        {
                            ProcessResponse(data, () =>
                            {
                                callback(data);
                            });
                        });
        }

        /// <summary>
        /// previousResponse is passed straight through to the client call.
        /// </summary>
        public static void GetSharedRecords(Action<NortaVex.ApiObjects.ShareRecordsResponse> callback, NortaVex.ApiObjects.ShareRecordsResponse previousResponse = null)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                GetSharedRecords((data) =>
                {
                    ProcessResponse(data, () =>
                    {
                        callback(data);
                    });
                }, previousResponse);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Writes all changes in a single BulkUpdateProperties call. A null or empty token keeps
        /// the current one, and a non-empty token is encrypted before it is stored. A null user
        /// leaves every profile, usage, tier and trial field unchanged.
        /// </summary>
        static void UpdateUserData(NortaVex.ApiObjects.UserInfo user = null, string accessToken = null)
        {
            Settings.Instance.BulkUpdateProperties((settings) =>
            {
                if (!string.IsNullOrEmpty(accessToken))
                {
                    settings.AccessToken = global::Shared.Helpers.CryptographyHelper.Encrypt(accessToken);
                }

                if (user != null)
                {
                    settings.UserEmail = user.Email;
                    settings.FirstName = user.FirstName;
                    settings.LastName = user.LastName;
                    settings.UsageStorageConsumed = user.UsageStorageConsumed;
                    settings.UsageStorageQuota = user.UsageStorageQuota;
                    settings.AccountTierCode = (Shared.Constants.EnumAccountTier)user.AccountTierCode;
                    settings.HadTrial = user.HadTrial;
                }
            });
        }

        /// <summary>
        /// Shared handling for every service reply. Any ErrorException is written to the log file
        /// first. A 401 resets Settings, opens the login panel on the active inspector or else the
        /// explorer, and returns false without running the callback. For any other status code the
        /// callback runs and true is returned, even when an exception was logged.
        /// </summary>
        private static bool ProcessResponse<TResponse>(TResponse response, Action callback) where TResponse: NortaVex.ApiObjects.BaseResponse
        {
            if (response.ErrorException != null)
            {
                Settings.WriteExceptionLogFile(response.ErrorException);
            }

            if (response.RequestStatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                Settings.Reset();

                Globals.ThisAddIn.CallUiAction(() =>
                {
                    var inspector = OutlookInfo.Application.ActiveInspector();

                    if (inspector != null)
                    {
                        PanelHelper.ShowLogin(inspector, null);
                    }
                    else if (Globals.ThisAddIn.Explorer != null)
                    {
                        PanelHelper.ShowLogin(Globals.ThisAddIn.Explorer, null);
                    }
                });

                return false;
            }
            else
            {
                callback();
                return true;
            }
        }
        #endregion

        public static void UpdateShareOptions(NortaVex.ApiObjects.UpdateShareOptionsRequest options, Action<NortaVex.ApiObjects.UpdateShareOptionsResponse> callback)
        {
            new NortaVex.NortaVexClient(global::Shared.Helpers.CryptographyHelper.Decrypt(Settings.Instance.AccessToken)).
                UpdateShareOptions(options, (data) =>
                {
                    ProcessResponse(data, () =>
                    {
                        callback(data);
                    });
                });
        }
    }
}
