/*
 * Collects the options for one upload or share and turns them into two API request shapes.
 * ToShareFileRequest is for creating a share and ToUpdateShareOptionsRequest is for changing an
 * existing one. Files, InsertToMailEnd and SuccessCallback go into neither request, so callers
 * read them directly.
 */
using NortaVex.ApiObjects;
using Alnovio.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;


namespace Alnovio.DataStructures
{
    public class UploadFilesData
    {
        public List<string> ShareOptions { get; set; }
        public long DestructSeconds { get; set; }
        public string ExpiryDate { get; set; }
        public string ShareGuid { get; set; }
        public bool InsertToMailEnd { get; set; }
        public List<RecipientData> RecipientEmails { get; set; }
        public IEnumerable<UploadedFileViewModel> Files { get; set; }
        public Action SuccessCallback { get; set; }

        public UploadFilesData()
        {
            ShareOptions = new List<string>();
            RecipientEmails = new List<RecipientData>();
            Files = new List<UploadedFileViewModel>();
        }

        public ShareFileRequest ToShareFileRequest()
        {
            return new ShareFileRequest
            {   
                ShareOptions = ShareOptions.ToArray(),
                DestructSeconds = DestructSeconds,
                ExpiryDate = ExpiryDate,
                RecipientEmails = new JavaScriptSerializer().Serialize(RecipientEmails).ToLower()
            };
        }

        /// <summary>
        /// Unlike the share request, this one carries ShareGuid and no recipients. ToList gives the
        /// request its own list.
        /// </summary>
        public UpdateShareOptionsRequest ToUpdateShareOptionsRequest()
        {
            return new UpdateShareOptionsRequest()
            {
                ShareOptions = ShareOptions.ToList(),
                DestructSeconds = DestructSeconds,
                ExpiryDate = ExpiryDate,
                ShareGuid = ShareGuid
            };
        }
    }
}
