using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation.Results;

namespace LanriRen.QUALARO.Shared.Exceptions
{
    /// <summary>
    /// Thrown when a validator finds broken rules; the message lists every failure.
    /// </summary>
    public class RuleViolationException : Exception
    {
        public RuleViolationException(IEnumerable<ValidationFailure> errors)
            : base(string.Join(Environment.NewLine, errors.Select(x => x.ErrorMessage)))
        {
        }
    }
}
