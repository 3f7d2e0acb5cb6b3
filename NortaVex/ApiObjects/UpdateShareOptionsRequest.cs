/*
 * Changes the options of an existing share and is sent as JSON by UpdateShareOptions. ShareOptions
 * starts empty, so an unfilled request serializes it as an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NortaVex.ApiObjects
{
    public class UpdateShareOptionsRequest
    {
        public string ShareGuid { get; set; }
        public List<string> ShareOptions { get; set; }
        public long DestructSeconds { get; set; }
        public string ExpiryDate { get; set; }

        public UpdateShareOptionsRequest()
        {
            ShareOptions = new List<string>();
        }

    }
}
