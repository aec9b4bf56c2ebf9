using System.Collections.Generic;

namespace GalraVia.Business.Hardware.Interfaces
{
    /// <summary>
    /// A device command: its statements in sending order.
    /// </summary>
    public interface ICommand
    {
        IEnumerable<IStatement> Statements { get; }

        /// <summary>
        /// Puts the argument into the statements that take a custom value.
        /// </summary>
        void SetArgument(string argument);
    }
}
