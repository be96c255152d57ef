namespace CalvaTra.API.Tasks
{
    /// <summary>
    /// A task as a task tracker reports it; Key identifies the task.
    /// </summary>
    public class TaskInput
    {
        public string Key { get; set; }
        public string Summary { get; set; }
        public string Status { get; set; }
        public string ReporterName { get; set; }
        public string ReporterEmail { get; set; }
        public string AgentUrl { get; set; }
    }
}
