namespace NortaVex.ApiObjects
{
    /// <summary>
    /// The APIobject encapsulating the object returned when
    /// requesting Visitor Information
    /// </summary>
    public class VisitorInfo
    {
        /// <summary>
        /// Lowercase name kept to match the JSON field; renaming breaks binding.
        /// </summary>
        public string email { get; set; }
    }
}
