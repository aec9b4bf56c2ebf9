using System;
using GalraVia.Shared.Enums;

namespace GalraVia.Shared.Event
{
    /// <summary>
    /// Raised when the program mode has changed; carries the new mode.
    /// </summary>
    public class ProgrammModeChangedEventArgs : EventArgs
    {
        public ProgrammModeChangedEventArgs(ProgramMode programMode)
        {
            ProgramMode = programMode;
        }

        public ProgramMode ProgramMode { get; }
    }
}
