using GalraVia.Business.Hardware.Interfaces;
using System.Collections.Generic;

namespace GalraVia.Hardware.Models
{
    /// <summary>
    /// A device command made of statements. The static messages are the fixed identification
    /// queries every serial device answers: type code (M), firmware version (V), and designation and
    /// serial number (M1, M2).
    /// </summary>
    public class CommandModel : ICommand
    {
        public static CommandModel TestMessage => new CommandModel { Statements = new List<IStatement> { new StatementModel("M", true, null) } };

        public static CommandModel VersionMessage => new CommandModel { Statements = new List<IStatement> { new StatementModel("V", true, null) } };

        public static CommandModel ValveInfoMessage => new CommandModel { Statements = new List<IStatement> { new StatementModel("M1", true, null), new StatementModel("M2", true, null) } };

        public IEnumerable<IStatement> Statements { get; set; }

        /// <summary>
        /// Only statements that take a custom value get the argument; the others keep their value.
        /// </summary>
        public void SetArgument(string argument)
        {
            foreach (var statement in Statements)
            {
                var model = statement as StatementModel;

                if (model != null && model.HasCustomValue)
                {
                    model.SetValue(argument);
                }
            }
        }
    }
}
