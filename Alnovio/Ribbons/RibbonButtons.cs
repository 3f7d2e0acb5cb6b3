/*
 * Implements the Office ribbon callbacks for the add-in's buttons and is exposed to COM so Office
 * can call them by name. GetCustomUI returns ribbon XML from an embedded resource chosen by ribbon
 * ID. Ribbon_Load keeps the ribbon UI handle that Office passes in. Each click handler runs its
 * work inside Settings.DoSafe. The two attach handlers check login first; if the user is not
 * logged in, they show a login panel whose callback runs the upload through
 * ThisAddIn.CallUiAction. The compose-window handler targets the Inspector from the control's
 * context, while the inline-response handler targets the main Explorer.
 */
namespace Alnovio.Ribbons
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;
    using NortaVex;
    using Alnovio.Helpers;
    using System.Windows.Controls;
    using System.Drawing;

    [ComVisible(true)]
    public class RibbonButtons : IRibbonExtensibility
    {
        /// <summary>
        /// Set by Ribbon_Load from the handle Office passes in.
        /// </summary>
        private IRibbonUI ribbon;

        public RibbonButtons()
        {
        }

        public void OnTrackAttachmentsButtonClick(Microsoft.Office.Core.IRibbonControl control)
        {
            Settings.DoSafe(() =>
            {
                PanelHelper.ShowTrackingStatistics(Globals.ThisAddIn.Explorer);
            });
        }

        public void OnSettingsButtonClick(Microsoft.Office.Core.IRibbonControl control)
        {
            Settings.DoSafe(() =>
            {
                PanelHelper.ShowSettings(Globals.ThisAddIn.Explorer);
            });
        }

        public void OnNewMailMessageAttachButtonClick(Microsoft.Office.Core.IRibbonControl control)
        {
            Settings.DoSafe(() =>
            {
                if (!Settings.Instance.IsUserLoggedIn())
                {
                    // The inspector is read once, so the login panel and the upload that follows
                    // login act on the same compose window.
                    var inspector = control.Context as Inspector;
                    PanelHelper.ShowLogin(inspector, () =>
                        {
                            Globals.ThisAddIn.CallUiAction(() =>
                                {
                                    AlnovioActionsHelper.UploadFilesAction(inspector);
                                });
                        });
                }
                else
                {
                    // The cast gives null if the control's context is not an Inspector.
                    AlnovioActionsHelper.UploadFilesAction(control.Context as Inspector);
                }
            });
        }

        public void OnInlineResponseAttachButtonClick(Microsoft.Office.Core.IRibbonControl control)
        {
            Settings.DoSafe(() =>
            {
                if (!Settings.Instance.IsUserLoggedIn())
                {
                    // The login panel and the upload after login both target the Explorer,
                    // because inline responses are composed inside the main window.
                    PanelHelper.ShowLogin(Globals.ThisAddIn.Explorer,
                        () => Globals.ThisAddIn.CallUiAction(() => AlnovioActionsHelper.UploadFilesAction(Globals.ThisAddIn.Explorer)));
                }
                else
                {
                    AlnovioActionsHelper.UploadFilesAction(Globals.ThisAddIn.Explorer);
                }
            });
        }

        public Bitmap GetAlnovioImage(Microsoft.Office.Core.IRibbonControl control)
        {
            // A new Bitmap is made from the resource on every call.
            return new Bitmap(Properties.Resources.alnovio_app_icon);
        }

        /// <summary>
        /// The ribbon ID selects an embedded XML file named Alnovio.Ribbons.&lt;ribbonID&gt;.xml; an
        /// unknown ID yields null.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            return GetResourceText(string.Format("Alnovio.Ribbons.{0}.xml", ribbonID));
        }
        
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }

        /// <summary>
        /// Compares each manifest resource name without regard to case and reads the first match to
        /// the end as text, so "alnovio.ribbons.x.xml" would match "Alnovio.Ribbons.X.xml".
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            // Null when no resource name matches.
            return null;
        }
    }
}
