/*
 * Y and N hold their letters' codes, so (char)JobFixedOvertime.Y is 'Y'.
 */
namespace CalvaTra.DataModels.Jobs
{
    public enum JobFixedOvertime
    {
        Y = 'Y',
        N = 'N'
    }
}
