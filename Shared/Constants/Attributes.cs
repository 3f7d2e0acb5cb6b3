using System;

namespace Shared.Constants
{
    /// <summary>
    /// Name of the plan shown for an account tier.
    /// </summary>
    public class PlanName : StringAttribute
    {
        public PlanName(string value) : base(value)
        {
        }
    }

    /// <summary>
    /// Text of the checkbox that goes with a share option; options without it show no checkbox.
    /// </summary>
    public class AdditionalCheckboxText : StringAttribute
    {
        public AdditionalCheckboxText(string value) : base(value)
        {
        }
    }

    /// <summary>
    /// Warning shown under a share option that needs the recipients' attention.
    /// </summary>
    public class WarningText : StringAttribute
    {
        public WarningText(string value) : base(value)
        {
        }
    }

    public class ShareTimeUnitMinimum : IntAttribute
    {
        public ShareTimeUnitMinimum(int value) : base(value)
        {
        }
    }

    public class ShareTimeUnitMaximum : IntAttribute
    {
        public ShareTimeUnitMaximum(int value) : base(value)
        {
        }
    }

    /// <summary>
    /// Length of one time unit in seconds.
    /// </summary>
    public class TotalSeconds : Attribute, IValueAttribute<long>
    {
        public long Value { get; set; }

        public TotalSeconds(long value)
        {
            Value = value;
        }

        public long GetValue()
        {
            return Value;
        }
    }
}
