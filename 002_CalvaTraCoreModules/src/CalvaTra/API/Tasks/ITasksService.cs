namespace CalvaTra.API.Tasks
{
    /// <summary>
    /// A task tracker whose tasks are kept as jobs.
    /// </summary>
    public interface ITasksService
    {
        static IFeatureDescriptor FeatureDescriptor => new FeatureDescriptor(
            "tasks",
            "Tasks",
            "Keep tasks from a task tracker as jobs.",
            "Tasks",
            false
        );
    }
}
