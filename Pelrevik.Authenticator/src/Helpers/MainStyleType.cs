namespace Pelrevik.Authenticator.Helpers
{
    /// <summary>
    /// The label styles of AppTheme.GetStyle.
    /// </summary>
    public enum MainStyleType
    {
        Normal,
        Header1,
        Header2,
        Header3,
        Header4,
        Smaller,
        SmallerBold,
        Error
    }
}
