/*
 * Presentation settings of a preset. Nullable flags stay null when the JSON omits them, so an
 * unset flag can be told apart from false.
 */
using Newtonsoft.Json;

namespace NortaVex.ApiObjects
{
    public class UIInfo
    {
        public string WhoCanView { get; set; }
        public bool? RestrictForwarding { get; set; }
        public bool? RequestVisitorEmail { get; set; }
        public string CopyProtection { get; set; }
        public bool? ApplyWatermark { get; set; }
        public bool? AllowPrint { get; set; }
        public string SetExpiry { get; set; }
    }
}
