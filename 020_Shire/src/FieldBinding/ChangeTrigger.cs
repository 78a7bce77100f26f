namespace FieldBinding
{
    /// <summary>
    /// When a bindable field's change counts for <see cref="Shire.Core.PropertyDependency.Attributes.DependsOnAttribute"/>:
    /// when it is set, or when it is read.
    /// </summary>
    public enum ChangeTrigger
    {
        Set,
        Get
    }
}
