/*
 * Team presets and their options. The service sends each preset's options as a JSON string in
 * PresetOptions, and ParsedPresetOptions turns it into a PresetOptionsInfo.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NortaVex.ApiObjects
{
    public class PresetOptionsInfo
    {
        public UIInfo UI { get; set; }
        public List<string> ShareOptions { get; set; }

        public PresetOptionsInfo()
        {
            UI = new UIInfo();
            ShareOptions = new List<string>();
        }
    }

    public class TeamPresetInfo
    {
        private object _presetSync = new object();
        public string PresetName { get; set; }

        public PresetOptionsInfo _parsedPresetOptions;
        /// <summary>
        /// Parsed under _presetSync with a second null check inside the lock, so concurrent readers
        /// share one result. A null PresetOptions parses as "{}", which gives a default UI and an
        /// empty ShareOptions list. The result is cached, so later changes to PresetOptions are not
        /// seen.
        /// </summary>
        public PresetOptionsInfo ParsedPresetOptions
        {
            get
            {
                if (_parsedPresetOptions != null) 
                    return _parsedPresetOptions;

                lock(_presetSync)
                {
                    if(_parsedPresetOptions == null)
                    {
                        _parsedPresetOptions = JsonConvert.DeserializeObject<PresetOptionsInfo>(this.PresetOptions ?? "{}");
                    }
                }

                return _parsedPresetOptions;
            }
        }

        public string PresetOptions { get; set; }
        public int Order { get; set; }
    }

    public class TeamPresetsResponse : BaseResponse
    {
        public List<TeamPresetInfo> Presets { get; set; }

        public TeamPresetsResponse()
        {
            Presets = new List<TeamPresetInfo>();
        }
    }
}
