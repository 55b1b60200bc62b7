namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// Registered by the scheduler's start; no code of the repository calls a member of it.
    /// </summary>
    public interface IConcurentExecutor
    {
    }

    public class ConcurentExecutor : IConcurentExecutor
    {
    }
}
