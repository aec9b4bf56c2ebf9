namespace GalraVia.Business.Hardware.Interfaces
{
    /// <summary>
    /// One request line sent to the device: the parameter name, an optional value, and how the
    /// service waits for and checks the reply.
    /// </summary>
    public interface IStatement
    {
        string ParameterName { get; }
        string Value { get; }
        string Command { get; }
        bool HasValue { get; }
        bool HasExpectedResult { get; }
        string ExpectedResult { get; }
        bool HasSleepInterval { get; }
        int SleepInterval { get; }
        bool HasAnyResponse { get; }
    }
}
