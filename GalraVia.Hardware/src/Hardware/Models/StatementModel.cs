/*
 * Describes one command step: a parameter name, an optional value, and flags about the expected
 * answer, result and sleep interval. Command joins name and value for sending. Only the internal
 * constructor marks a statement as taking a custom value, and SetValue requires that mark.
 */
using GalraVia.Business.Hardware.Interfaces;
using System;

namespace GalraVia.Hardware.Models
{
    public class StatementModel : IStatement
    {
        public int Order { get; private set; }
		public string ParameterName { get; private set; }
        public string Value { get; private set; }
        public bool HasAnswer { get; private set; }
        public string ExpectedAnswer { get; private set; }
        public bool IsSetpoint { get; private set; }
        public bool HasCustomValue { get; private set; }
        public int? WaitTime { get; private set; }
        public bool HasValue => !string.IsNullOrEmpty(Value);
        /// <summary>
        /// Example: name "X" and value "5" give "X=5"; a null, empty or whitespace value gives "X".
        /// HasValue uses IsNullOrEmpty, so a value of spaces counts as present while Command leaves
        /// it out.
        /// </summary>
        public string Command { get { var command = ParameterName; if (!string.IsNullOrWhiteSpace(Value)) command += "=" + Value; return command; } }
		public bool HasExpectedResult { get; internal set; }
		public string ExpectedResult { get; internal set; }
		public bool HasSleepInterval { get; internal set; }
		public int SleepInterval { get; internal set; }
		/// <summary>
		/// Starts true, so a statement expects some response unless code in this assembly clears
		/// it.
		/// </summary>
		public bool HasAnyResponse { get; internal set; } = true;

		internal StatementModel(string parameter, bool hasAnswer, string value)
        {
            ParameterName = parameter;
            HasAnswer = hasAnswer;
            HasCustomValue = true;
            Value = value;
        }

        public StatementModel(string parameter)
        {
            ParameterName = parameter;
        }

        /// <summary>
        /// Throws InvalidOperationException for statements built with the public constructor, whose
        /// HasCustomValue stays false.
        /// </summary>
        public void SetValue(string value)
        {
            if (!HasCustomValue)
                throw new InvalidOperationException();

            Value = value;
        }
    }
}
