namespace CalvaTra.DataModels
{
    /// <summary>
    /// Kind of a notice shown to the user; it decides the notice's icon and colour.
    /// </summary>
    public enum NoticeType
    {
        Info,
        Success,
        Warning,
        Error
    }
}
