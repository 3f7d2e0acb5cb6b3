namespace Shared.Constants
{
    /// <summary>
    /// An attribute that carries one value, read through EnumHelper.GetAttributeValue.
    /// </summary>
    public interface IValueAttribute<T>
    {
        T GetValue();
    }
}
