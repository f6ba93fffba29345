namespace BelreVex
{
    /// <summary>
    /// A unit of work that a <see cref="TaskService"/> runs on its schedule.
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// The service that runs the task; set before the first call to <see cref="Work"/>.
        /// </summary>
        ITrxService TrxService { get; set; }

        void Work();
    }
}
