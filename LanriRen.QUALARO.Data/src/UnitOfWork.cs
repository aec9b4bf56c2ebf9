/*
 * Base unit of work: Complete only sets IsComplete, while flushing and disposal are left to
 * subclasses.
 */
namespace LanriRen.QUALARO.Data
{
    public abstract class UnitOfWork:IUnitOfWork
    {
        public bool IsComplete { get; protected set; }

        public void Complete()
        {
            IsComplete = true;
        }

        public abstract void Dispose();
        public abstract void Flush();
    }
}
