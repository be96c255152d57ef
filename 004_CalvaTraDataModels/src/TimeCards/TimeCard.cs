/*
 * Time card, card line and holiday records; only the line adds a line number and a job class id
 * beside its key.
 */
namespace CalvaTra.DataModels.TimeCards
{
    public class TimeCard
    {
        public string? Id { get; set; }
    }

    public class TimeCardDetail
    {
        public string? Id { get; set; }
        public long LineNum { get; set; }
        public string? JobClassId { get; set; }
    }

    public class Holiday
    {
        public string? Id { get; set; }
    }
}
