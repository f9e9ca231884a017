namespace BehaviorDesigner.Runtime.ObjectDrawers
{
    /// <summary>
    /// Marks a task's list of Localisator.LocalisationData so that the behaviour-tree editor draws
    /// it as a picker of string-table lines.
    /// </summary>
    public class LocalizationEnumAttribute : ObjectDrawerAttribute
    {
    }
}
