/*
 * Keeps one Office custom task pane per host window object (such as an Outlook Inspector or
 * Explorer) and swaps page controls into it: login, password reset, account, trial, upgrade,
 * settings, loading, file upload and tracking statistics pages. Most Show methods build a page,
 * wire its events to callbacks that run async helper actions or open the next page, then hand it
 * to ShowPanel, which reuses the window's pane or creates one. Two static dictionaries map window
 * to pane and pane to HostPanel, each behind its own lock. Hiding a pane disposes its HostPanel
 * and drops both entries, so the next ShowPanel for that window builds a new pane.
 */
using NortaVex;
using NortaVex.ApiObjects;
using Microsoft.Office.Tools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Alnovio.Controls;
using Alnovio.DataStructures;
using Alnovio.Panels;
using Alnovio.ViewModels;
using Alnovio.Wrappers;
using Alnovio.Extensions;
using Shared.Constants;
using Shared.Dialogs;
using Shared.Extensions;
using ConfirmationDialog = Shared.Dialogs.ConfirmationDialog;
using Office = Microsoft.Office.Core;

namespace Alnovio.Helpers
{
    /// <summary>
    /// Every member is static, so the pane maps and locks are shared by all windows of the add-in.
    /// </summary>
    class PanelHelper
    {
        public const string PANEL_TITLE = "Alnovio";

        #region Panel

        /// <summary>
        /// One entry per host window. ShowPanel adds it and ResetTaskPane removes it when the pane
        /// is hidden.
        /// </summary>
        private static Dictionary<object, CustomTaskPane> _taskPanels = new Dictionary<object, CustomTaskPane>();
        /// <summary>
        /// Guards _taskPanels. Where both locks are held together, this one is taken first and
        /// syncHostElementsObject second, as in ShowPanel and the statistics methods.
        /// </summary>
        private static object syncPanelsObject = new object();

        /// <summary>
        /// Maps each pane to the HostPanel that wraps its current page. Entries are added together
        /// with the _taskPanels entry and are disposed and removed by ResetHostElement.
        /// </summary>
        private static Dictionary<CustomTaskPane, HostPanel> _hostElements = new Dictionary<CustomTaskPane, HostPanel>();
        private static object syncHostElementsObject = new object();

        /// <summary>
        /// Puts control into the pane for panelWindow and makes it visible, creating and docking
        /// the pane on first use. An existing pane keeps its width, and only its hosted page is
        /// replaced.
        /// </summary>
        public static void ShowPanel(ControlBase control, object panelWindow)
        {
            CustomTaskPane taskPane = null;
            // The login check comes before the null-window check. While nobody is logged in, any
            // page whose IsAllowedNotAuthorizedAccess is false is replaced by the login page, and
            // the requested control is not shown.
            if (!Settings.Instance.IsUserLoggedIn() && !control.IsAllowedNotAuthorizedAccess())
            {
                ShowLogin(panelWindow);
                return;
            }

            lock (syncPanelsObject)
            {
                // A null window is only logged. No pane is created and nothing is shown.
                if (panelWindow == null)
                {
                    Settings.WriteExceptionLogFile(new Exception("Panel window is empty"));
                    return;
                }

                if (_taskPanels.ContainsKey(panelWindow))
                {
                    // Reuse path: ResetControl clears the old page before SetElement installs the
                    // new one. If the pane has no HostPanel entry, nothing is swapped, but the
                    // pane is still docked and shown below.
                    taskPane = _taskPanels[panelWindow];
                    lock (syncHostElementsObject)
                    {
                        if (_hostElements.ContainsKey(taskPane))
                        {
                            var hostElement = _hostElements[taskPane];
                            hostElement.ResetControl();
                            hostElement.SetElement(control);
                        }
                    }
                }
                else
                {
                    lock (syncHostElementsObject)
                    {
                        var panel = new HostPanel(control);
                        taskPane = Globals.ThisAddIn.CustomTaskPanes.Add(panel, " ", panelWindow);
                        // VisibleChanged is the only place teardown happens, so it must be
                        // attached before the pane can ever be hidden.
                        taskPane.VisibleChanged += taskPane_VisibleChanged;
                        _taskPanels.Add(panelWindow, taskPane);
                        _hostElements.Add(taskPane, panel);

                        // The close button only hides the pane. Disposal and dictionary cleanup
                        // follow from taskPane_VisibleChanged. The lambda captures the local
                        // taskPane assigned on the line above.
                        panel.OnCloseButtonClick += (s, e) =>
                        {
                            if (taskPane != null)
                            {
                                taskPane.Visible = false;
                            }
                        };
                    }
                }

                // Docking to the right with horizontal docking disallowed is reapplied on every
                // call, including reuse.
                taskPane.DockPosition = Office.MsoCTPDockPosition.msoCTPDockPositionRight;
                taskPane.DockPositionRestrict = Office.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
                // A width the pane already has, including one the user set by resizing, is kept.
                // Only a width of 0 or less falls back to 330 passed through ProcessWithDPI.
                taskPane.Width = taskPane.Width > 0 ? taskPane.Width : (330).ProcessWithDPI();

                taskPane.Visible = true;

                // Focus is moved only when the pane's hosting control is an EmptyUserControl. For
                // any other control the method returns here.
                var emptyControl = taskPane.Control as EmptyUserControl;
                if (emptyControl == null)
                    return;

                emptyControl.ChangeFocus();
            }
        }

        /// <summary>
        /// Hiding tears the pane down completely: the HostPanel is disposed, both map entries are
        /// dropped, and the pane is removed from the add-in's collection. Becoming visible calls
        /// Show on the pane's HostPanel, if it has one.
        /// </summary>
        private static void taskPane_VisibleChanged(object sender, EventArgs e)
        {
            var taskPane = sender as CustomTaskPane;
            if (taskPane != null && !taskPane.Visible)
            {
                // ResetTaskPane reads taskPane.Window to find the map key, so it runs before the
                // pane is removed from CustomTaskPanes.
                ResetTaskPane(taskPane);
                Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
            }
            else if (taskPane != null && taskPane.Visible)
            {
                lock (syncHostElementsObject)
                {
                    if (_hostElements.ContainsKey(taskPane))
                    {
                        _hostElements[taskPane].Show();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the top-level native window that owns the given handle and passes it to the
        /// HostPanel.
        /// </summary>
        private static void ShowControl(HostPanel hostPanel, IntPtr taskPaneControlHandle)
        {
            hostPanel.ShowControl(NativeFunctionHelper.GetTopLevelWindow(taskPaneControlHandle));
        }

        /// <summary>
        /// The host element is cleared first and the window entry second. Each is done under its
        /// own lock, and the two locks are not held at the same time.
        /// </summary>
        private static void ResetTaskPane(CustomTaskPane taskPane)
        {
            ResetHostElement(taskPane);
            lock (syncPanelsObject)
            {
                if (_taskPanels.ContainsKey(taskPane.Window))
                {
                    _taskPanels.Remove(taskPane.Window);
                }
            }
        }

        /// <summary>
        /// Disposes the pane's HostPanel and forgets it. A pane with no entry is left untouched,
        /// and a null stored value is still removed from the map.
        /// </summary>
        private static ControlBase ResetHostElement(CustomTaskPane taskPane)
        {
            ControlBase control = null;

            lock (syncHostElementsObject)
            {
                if (_hostElements.ContainsKey(taskPane))
                {
                    var hostPanel = _hostElements[taskPane];
                    if (hostPanel != null)
                    {
                        hostPanel.Dispose();
                    }

                    _hostElements.Remove(taskPane);
                }
            }

            return control;
        }

        /// <summary>
        /// Only sets Visible to false. The actual cleanup comes from the VisibleChanged handler. A
        /// null or unknown window does nothing.
        /// </summary>
        public static void HidePanel(object panelWindow)
        {
            lock (syncPanelsObject)
            {
                if (panelWindow == null)
                {
                    return;
                }

                if (_taskPanels.ContainsKey(panelWindow))
                {
                    _taskPanels[panelWindow].Visible = false;
                }
            }
        }

        public static bool IsPanelVisible(object panelWindow)
        {
            // When GetVisiblePanel returns null, the SafeGet fallback yields false.
            return GetVisiblePanel(panelWindow).SafeGet(x => x.Visible, () => false);
        }

        /// <summary>
        /// Returns the page hosted in the window's pane, cast to TControl. The result is null when
        /// there is no pane, no HostPanel entry, or the page is of another type. The statistics
        /// methods below use it to find a TrackingStatisticsPage.
        /// </summary>
        public static TControl GetVisiblePanelControl<TControl>(object panelWindow) where TControl : class
        {
            var taskPane = GetVisiblePanel(panelWindow);

            if (taskPane != null)
            {
                lock (syncHostElementsObject)
                {
                    if (_hostElements.ContainsKey(taskPane))
                    {
                        return _hostElements[taskPane].GetControl() as TControl;
                    }
                }
            }

            return default(TControl);
        }

        /// <summary>
        /// Returns the window's pane whether or not it is currently visible. Returns null for a
        /// null or unknown window.
        /// </summary>
        public static CustomTaskPane GetVisiblePanel(object panelWindow)
        {
            lock (syncPanelsObject)
            {
                if (panelWindow != null)
                {
                    if (_taskPanels.ContainsKey(panelWindow))
                    {
                        return _taskPanels[panelWindow];
                    }
                }
            }

            return null;
        }
        #endregion

        #region Login Page

        /// <summary>
        /// Shows the login form, prefilled with email. After a successful login, the result is
        /// routed to the account update page, the new password page, successCallback, or the trial,
        /// upgrade or settings page, in that order of precedence.
        /// </summary>
        internal static void ShowLogin(object panelWindow, Action successCallback = null,
            bool updatePassword = false, string email = null)
        {
            var loginPage = new LoginPage { EmailValue = email };
            loginPage.OnForgotPasswordClick += (s, e) => PanelHelper.loginPage_OnForgotPasswordClick(panelWindow);
            loginPage.OnNotAUserClick += (s, e) => PanelHelper.loginPage_OnNotAUserClick(panelWindow);
            loginPage.OnLogIn += (s, e) =>
            {
                // The form is disabled while the request runs and re-enabled in the callback,
                // whatever the outcome.
                loginPage.SetEnabledStatus(false);

                AlnovioActionsHelper.Login(e.Data, loginData =>
                {
                    loginPage.SetEnabledStatus(true);

                    // Any status other than Successfull keeps the user on the login page with the
                    // server message.
                    if (loginData.Status.StatusCode != (int)EnumLoginStatus.Successfull)
                    {
                        loginPage.SetValidationMessage(loginData.Status.StatusMessage);
                        return;
                    }

                    // The comparison ignores case through ToLower. A user whose invite status is
                    // not "active" must finish the account update first. The submitted login data
                    // is passed on because that page needs the old password.
                    if (loginData.User.StatusInvite.ToLower() != "active")
                    {
                        Globals.ThisAddIn.CallUiAction(() =>
                            ShowAccountUpdatePage(e.Data, panelWindow, successCallback));
                        return;
                    }

                    // updatePassword is set by the password-sent page. It only applies if the
                    // email on the form still equals the one the reset was sent to. If the user
                    // typed a different address, the normal route below is taken.
                    if (updatePassword && loginPage.EmailValue.Equals(email))
                    {
                        Globals.ThisAddIn.CallUiAction(() => 
                            ShowNewPassword(e.Data, panelWindow, successCallback));
                        return;
                    }

                    // A caller-supplied callback replaces the page routing below and is invoked
                    // directly from the login callback.
                    if (successCallback != null)
                    {
                        successCallback.Invoke();
                        return;
                    }

                    // Example: HadTrial false leads to the trial page. HadTrial true with
                    // AccountTierCode 0 leads to the upgrade page. HadTrial true with any other
                    // tier leads to settings.
                    if (!loginData.User.HadTrial)
                    {
                        Globals.ThisAddIn.CallUiAction(() => ShowTrialPage(panelWindow));
                    }
                    else if (loginData.User.HadTrial
                        && loginData.User.AccountTierCode == 0)
                    {
                        Globals.ThisAddIn.CallUiAction(() => ShowUpgradePage(panelWindow));
                    }
                    else
                    {
                        Globals.ThisAddIn.CallUiAction(() => ShowSettings(panelWindow));
                    }
                });
            };

            PanelHelper.ShowPanel(loginPage, panelWindow);
        }

        /// <summary>
        /// Replaces the login page with the reset-password page. Cancel returns to login, and Reset
        /// sends the entered email.
        /// </summary>
        private static void loginPage_OnForgotPasswordClick(object panelWindow)
        {
            var resetPasswordPage = new ResetPasswordPage();
            resetPasswordPage.OnCancelButtonClick += (s, e) =>
                    {
                        PanelHelper.resetPasswordPage_OnCancelClick(panelWindow);
                    };
            resetPasswordPage.OnResetButtonClick += (s, e) =>
                    {
                        PanelHelper.resetPasswordPage_OnResetButtonClick(e.Data, resetPasswordPage, panelWindow);
                    };

            Globals.ThisAddIn.CallUiAction(() => PanelHelper.ShowPanel(resetPasswordPage, panelWindow));
        }

        /// <summary>
        /// The page stays disabled until the reset call answers. EmailSent moves on to the
        /// password-sent page with the same email. Any other status shows the server message on
        /// this page.
        /// </summary>
        private static void resetPasswordPage_OnResetButtonClick(String email, ResetPasswordPage control, object panelWindow)
        {
            control.SetEnabledStatus(false);
            NortaVexClient.ResetPassword(email, data =>
            {
                control.SetEnabledStatus(true);
                
                if (data.Status.StatusCode == (int)EnumResetPasswordStatus.EmailSent)
                {
                    Globals.ThisAddIn.CallUiAction(
                        () => PanelHelper.ShowPasswordSent(panelWindow, email));
                    return;
                }

                Globals.ThisAddIn.CallUiAction(
                    () => control.SetValidationMessage(data.Status.StatusMessage));
            });
        }

        private static void resetPasswordPage_OnCancelClick(object panelWindow)
        {
            ShowLogin(panelWindow);
        }

        /// <summary>
        /// The registration link page only offers OK, which returns to the login page.
        /// </summary>
        private static void loginPage_OnNotAUserClick(object panelWindow)
        {
            var registrationPage = new RegistrationLinkPage();
            registrationPage.OnOkButtonClick += (s, e) =>
                    {
                        PanelHelper.registrationPage_OnOkButtonClick(panelWindow);
                    };

            PanelHelper.ShowPanel(registrationPage, panelWindow);
        }

        private static void registrationPage_OnOkButtonClick(object panelWindow)
        {
            ShowLogin(panelWindow);
        }
        #endregion

        #region Account Update Page

        /// <summary>
        /// Shows the account update page with no events wired. ShowAccountUpdatePage is the variant
        /// that saves changes.
        /// </summary>
        internal static void ShowAccountUpdate(object panelWindow)
        {
            ShowPanel(new AccountUpdatePage(), panelWindow);
        }

        #endregion

        #region Settings Page

        /// <summary>
        /// Signing out calls Settings.Reset before reopening the login page. Update just hides, and
        /// so tears down, the pane.
        /// </summary>
        internal static void ShowSettings(object panelWindow)
        {
            var settings = new AccountDetails();
            settings.OnSignOutButtonClick += (s, e) =>
                {
                    Settings.Reset();
                    ShowLogin(panelWindow);
                };
            settings.OnUpdateButtonClick += (s, e) => HidePanel(panelWindow);

            PanelHelper.ShowPanel(settings, panelWindow);
        }

        #endregion

        #region Update Required Page

        /// <summary>
        /// Shows a page built with the given url. OK only hides the pane.
        /// </summary>
        internal static void ShowUpdateRequiredPage(string url, object panelWindow)
        {
            var updateRequiredPage = new UpdateRequiredPage(url);
            updateRequiredPage.OnOkButtonClick += (s, e) =>
                    {
                        updateRequiredPage_OnOkButtonClick(panelWindow);
                    };

            PanelHelper.ShowPanel(updateRequiredPage, panelWindow);
        }

        private static void updateRequiredPage_OnOkButtonClick(object panelWindow)
        {
            PanelHelper.HidePanel(panelWindow);
        }
        #endregion

        #region Progress Bar Page

        /// <summary>
        /// For callers that need no progress text. The returned setter is discarded.
        /// </summary>
        internal static void ShowLoading(object panelWindow)
        {
            Action<String> useless = null;
            PanelHelper.ShowLoading(ref useless, panelWindow);
        }

        /// <summary>
        /// After the page is shown, setProgressStatus receives a delegate that writes text into
        /// this page's LoadingText. Callers use it to report progress while work continues.
        /// </summary>
        internal static void ShowLoading(ref Action<String> setProgressStatus,
            object panelWindow)
        {
            var progressBarPage = new LoadingPage();

            PanelHelper.ShowPanel(progressBarPage, panelWindow);

            setProgressStatus = new Action<String>(text =>
                    {
                        progressBarPage.LoadingText = text;
                    });
        }
        #endregion

        #region Upload Files Page

        /// <summary>
        /// Shows the upload list for the window and loads files into it. Insert Links validates the
        /// security settings, may show reminder dialogs, then shares the files and writes a link
        /// into the email for each response.
        /// </summary>
        internal static void ShowUploadFilesControl(object panelWindow,
            IEnumerable<UploadedFileViewModel> files = null)
        {
            var uploadFileControl = new UploadFilesControl();
            uploadFileControl.ContainerMargin = new Thickness(0);

            // An emptied file list hides the pane, which disposes the control.
            uploadFileControl.OnFilesListEmpty += (s, e) =>
                PanelHelper.HidePanel(panelWindow);

            uploadFileControl.OnInsertLinksButtonClick += (s, e) =>
                    {
                        FileShareSecuritySettings settings = uploadFileControl.GetSecuritySettings();

                        // A passkey share with an empty passkey box stops here with a notice, and
                        // nothing is uploaded.
                        if (settings.WhoCanView == Shared.Constants.EnumWhoCanView.Passkey
                            && uploadFileControl.FileShareOptions.WhoCanViewPasskeyTextBox.Text
                                .Length == 0)
                        {
                            Globals.ThisAddIn.CallUiAction(() => SimpleDialog.ShowInfo(
                                "Please enter your passkey.", autoClose: true,
                                width: 300, height: 200));
                            return;
                        }

                        if (settings.WhoCanView == Shared.Constants.EnumWhoCanView.Emails)
                        {
                            // Emails mode takes its recipient list from the compose window's
                            // address fields. panelWindow is cast to an Inspector, so a window of
                            // another type is passed as null.
                            e.Data.RecipientEmails = InspectorWrapper.GetAllRecipients(
                                panelWindow as Microsoft.Office.Interop.Outlook.Inspector);
                            
                            // Without at least one recipient, the share is aborted with a notice.
                            if (e.Data.RecipientEmails.Count == 0)
                            {
                                Globals.ThisAddIn.CallUiAction(() => SimpleDialog.ShowInfo(
                                    "Please enter the recipients in the email address fields before clicking attach.",
                                    autoClose: true, width: 300, height: 300));
                                return;
                            }

                            if (Settings.Instance.RemindRecipientLoginRequired)
                            {
                                var dialog = new ConfirmationDialog("Recipient login required",
                                    "If recipients do not have a Alnovio account, we’ll email them a temp password to log in to view your files.",
                                    keyName: "Don't remind again");
                                // The dialog is modal. A Cancelled result is taken as the "Don't
                                // remind again" choice and switches the reminder off. Sharing
                                // continues in either case.
                                dialog.ShowDialog();

                                if (dialog.Cancelled)
                                {
                                    Settings.Instance.RemindRecipientLoginRequired = false;
                                }
                            }
                        }

                        // Same reminder pattern for HighProtection. It is shown only while
                        // RemindAppDownloadRequired is still true.
                        if (settings.CopyProtection == Shared.Constants.EnumCopyProtection.
                                HighProtection && Settings.Instance.RemindAppDownloadRequired)
                        {
                            var dialog = new ConfirmationDialog("App download required",
                                "Use this setting only for top secret files, as recipients need to download Alnovio app and log in to view.",
                                keyName: "Don't remind again");
                            dialog.ShowDialog();
                            if (dialog.Cancelled)
                            {
                                Settings.Instance.RemindAppDownloadRequired = false;
                            }
                        }

                        // ShareFiles reports progress through LoadingStatus, then calls the
                        // per-response callback, then calls the completion callback with a success
                        // flag.
                        AlnovioActionsHelper.ShareFiles(e.Data.ToShareFileRequest(),
                            e.Data.Files, status => uploadFileControl.LoadingStatus = status,
                            response =>
                            {
                                // Each response's share link is written into the email, at the end
                                // or elsewhere according to InsertToMailEnd. The same response is
                                // also forwarded to any open statistics page.
                                InspectorWrapper.AddLinkToEmail(
                                    panelWindow as Microsoft.Office.Interop.Outlook.Inspector,
                                    response.Share, e.Data.InsertToMailEnd);
                                AddFileToStatistics(response);
                            },
                            successfull =>
                            {
                                // On success the pane is hidden and then the request's optional
                                // SuccessCallback runs. On failure only the loading text is
                                // cleared, so the user can retry.
                                if (successfull)
                                {
                                    Globals.ThisAddIn.CallUiAction(() =>
                                        PanelHelper.HidePanel(panelWindow));

                                    if (e.Data.SuccessCallback != null)
                                    {
                                        e.Data.SuccessCallback.Invoke();
                                    }
                                }
                                else
                                {
                                    uploadFileControl.LoadingStatus = "";
                                }
                            });
                    };

            uploadFileControl.OnAddMoreClick += (s, e) =>
                AlnovioActionsHelper.UploadFilesAction(panelWindow);

            // The control is placed in the pane before UploadFiles loads files into it. files may
            // be null through its default.
            PanelHelper.ShowPanel(uploadFileControl, panelWindow);
            uploadFileControl.UploadFiles(files);

            // A one-time notice on the first attach, shown only while local files always go
            // through this flow and a user is logged in. IsFirstAttach is cleared right after
            // showing it, so it never repeats.
            if (Settings.Instance.IsFirstAttach
                && Settings.Instance.UseAlnovioForLocalFiles == EnumUseAlnovioForLocalFiles.Always
                && Settings.Instance.IsUserLoggedIn())
            {
                // dlg is declared before the handlers so their lambdas capture the variable that
                // ShowWithContent assigns below. The handlers only fire after that assignment.
                SimpleDialog dlg = null;
                var control = new SecureAttachmentsMessage();
                control.OnOkButtonClick += (s, e) => { dlg.Close(); };
                control.OnSettingsNavigate += (s, e) =>
                {
                    // For an Explorer window the upload control is reset before the pane switches
                    // to the settings page.
                    if (panelWindow is Microsoft.Office.Interop.Outlook.Explorer)
                    {
                        uploadFileControl.Reset();
                    }
                    dlg.Close();
                    ShowSettings(panelWindow);
                };
                dlg = SimpleDialog.ShowWithContent(control, false, 400, 280);
                Settings.Instance.IsFirstAttach = false;
            }
        }

        #endregion

        #region Tracking Statistics

        /// <summary>
        /// Show tracking statistics page
        /// </summary>
        /// <param name="panelWindow"></param>
        public static void ShowTrackingStatistics(object panelWindow)
        {
            // Shows the shared-records list with paging. Each page is fetched by passing the
            // previous response, and null requests the first page.
            var control = new TrackingStatisticsPage();
            control.ContainerMargin = new Thickness(0);
            control.DisableScroll = true;

            System.Action<ShareRecordsResponse> getRecordsPage =
                (ShareRecordsResponse previousResponse) =>
            {
                // The page is disabled during each fetch and re-enabled when the answer arrives.
                control.SetEnabledStatus(false);
                AlnovioActionsHelper.GetSharedRecords(data =>
                {
                    control.SetEnabledStatus(true);

                    // A successful page of records is handed to the control. Any other status
                    // shows the message in an auto-closing dialog, and the list stays as it was.
                    if (data.Status.StatusCode == (int)EnumShareRecordsStatus.Successfull)
                    {
                        control.ProcessResponse(data);
                        return;
                    }

                    Globals.ThisAddIn.CallUiAction(() => SimpleDialog.ShowInfo(
                            data.Status.StatusMessage, autoClose: true,
                            width: 300, height: 300));
                }, previousResponse);
            };

            // The page is hosted before the next-page handler is wired and before the first fetch
            // with null.
            PanelHelper.ShowPanel(control, panelWindow);

            control.OnNextPage += (s, e) => getRecordsPage(e.Data);
            getRecordsPage(null);
        }

        #endregion

        #region Password Sent Page

        /// <summary>
        /// OK reopens the login form prefilled with email and with updatePassword set. Logging in
        /// with that same email then leads to the new password page.
        /// </summary>
        public static void ShowPasswordSent(object panelWindow, string email)
        {
            var passwordSentPage = new PasswordSentPage();
            passwordSentPage.OnOkButtonClick += (s, e) =>
                {
                    ShowLogin(panelWindow, null, true, email);
                };

            PanelHelper.ShowPanel(passwordSentPage, panelWindow);
        }

        #endregion

        #region New Password Page
        
        /// <summary>
        /// Saves a new password, using the password from the earlier login as the current one. On
        /// success it runs successCallback if given, otherwise it shows settings. On failure it
        /// shows the server message.
        /// </summary>
        public static void ShowNewPassword(LoginData oldLoginData, object panelWindow,
            Action successCallback = null)
        {
            var newPasswordPage = new NewPasswordPage();
            newPasswordPage.OnNewPassword += (s, e) =>
                {

                    newPasswordPage.SetEnabledStatus(false);
                    AlnovioActionsHelper.SaveNewPassword(oldLoginData.Password,
                        e.Data, data =>
                            {
                                newPasswordPage.SetEnabledStatus(true);

                                if (data.Status.StatusCode != (int)EnumUpdatePasswordStatus.UpdatedSuccessfully)
                                {
                                    newPasswordPage.SetValidationMessage(
                                        data.Status.StatusMessage);
                                    return;
                                }

                                if (successCallback != null)
                                {
                                    successCallback.Invoke();
                                    return;
                                }

                                Globals.ThisAddIn.CallUiAction(() =>
                                    ShowSettings(panelWindow));

                            });
                };

            PanelHelper.ShowPanel(newPasswordPage, panelWindow);
        }
        #endregion

        #region Account Update Page
        
        /// <summary>
        /// Runs two chained requests: SaveNewPassword first, then UpdateUserDetails only if the
        /// password update succeeded. The page stays disabled between them and is re-enabled after
        /// a first-step failure or once the second step answers.
        /// </summary>
        public static void ShowAccountUpdatePage(LoginData oldLoginData, object panelWindow,
            Action successCallback = null)
        {
            var accountUpdatePage = new AccountUpdatePage();
            accountUpdatePage.OnAccountUpdate += (s, e) =>
                {
                    accountUpdatePage.SetEnabledStatus(false);

                    AlnovioActionsHelper.SaveNewPassword(oldLoginData.Password,
                        e.Data.NewPassword, data =>
                        {
                            if (data.Status.StatusCode != (int)EnumUpdatePasswordStatus.UpdatedSuccessfully)
                            {
                                accountUpdatePage.SetEnabledStatus(true);
                                accountUpdatePage.SetValidationMessage(
                                    data.Status.StatusMessage);
                                return;
                            }

                            AlnovioActionsHelper.UpdateUserDetails(e.Data, detailsData =>
                            {
                                accountUpdatePage.SetEnabledStatus(true);

                                if (detailsData.Status.StatusCode != (int)EnumUpdateAccountDetailsStatus.Successfull)
                                {
                                    accountUpdatePage.SetValidationMessage(
                                        detailsData.Status.StatusMessage);
                                    return;
                                }

                                if (successCallback != null)
                                {
                                    successCallback.Invoke();
                                    return;
                                }

                                Globals.ThisAddIn.CallUiAction(() =>
                                    ShowSettings(panelWindow));
                            });
                        });
                };

            PanelHelper.ShowPanel(accountUpdatePage, panelWindow);
        }

        #endregion

        #region Trial Page

        /// <summary>
        /// Starts a trial on request. Only status code 30400 leads to the settings page. Any other
        /// code keeps the trial page and shows the server message.
        /// </summary>
        internal static void ShowTrialPage(object panelWindow)
        {
            var trialPage = new TrialPage();
            trialPage.OnTrialRequest += (s, e) =>
                    {
                        trialPage.SetEnabledStatus(false);

                        AlnovioActionsHelper.StartTrial(data =>
                            {
                                trialPage.SetEnabledStatus(true);

                                if (data.Status.StatusCode == 30400)
                                {
                                    Globals.ThisAddIn.CallUiAction(() => ShowSettings(panelWindow));
                                    return;
                                }

                                trialPage.SetValidationMessage(data.Status.StatusMessage);
                            });
                    };

            PanelHelper.ShowPanel(trialPage, panelWindow);
        }
        #endregion

        #region Upgrade Page

        internal static void ShowUpgradePage(object panelWindow)
        {
            ShowPanel(new UpgradePage(), panelWindow);
        }
        #endregion

        /// <summary>
        /// Holds syncPanelsObject while GetVisiblePanelControl takes it again on the same thread
        /// and then takes syncHostElementsObject, keeping the usual lock order. Only the first
        /// window found with a statistics page is refreshed.
        /// </summary>
        private static void CheckAndUpdateStatisticsPanel()
        {
            lock (syncPanelsObject)
            {
                foreach (var panel in _taskPanels)
                {
                    var statisticsPage = GetVisiblePanelControl<TrackingStatisticsPage>(panel.Key);
                    if (statisticsPage != null)
                    {
                        Globals.ThisAddIn.CallUiAction(() =>
                        {
                            statisticsPage.Refresh();
                        });
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Called for each share response from the upload flow. The response is added, on the UI
        /// thread, to the first statistics page found among the windows' panes, and the search
        /// stops there.
        /// </summary>
        private static void AddFileToStatistics(ShareFileResponse response)
        {
            lock (syncPanelsObject)
            {
                foreach (var panel in _taskPanels)
                {
                    var statisticsPage = GetVisiblePanelControl<TrackingStatisticsPage>(panel.Key);
                    if (statisticsPage != null)
                    {
                        Globals.ThisAddIn.CallUiAction(() =>
                        {
                            statisticsPage.AddFileToStatistics(response);
                        });
                        return;
                    }
                }
            }
        }
    }
}
