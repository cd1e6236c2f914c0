namespace Profile.Core.Abstractions;

public static class GuardExtensions
{
    /// <summary>
    /// Throws ArgumentNullException naming the argument when the value is null.
    /// </summary>
    public static void AgainstNull(this object? value, string name)
    {
        ArgumentNullException.ThrowIfNull(value, name);
    }
}
