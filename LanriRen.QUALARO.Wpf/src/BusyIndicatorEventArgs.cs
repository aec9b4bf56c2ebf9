/*
 * Carries a progress report: a step description and a percentage. The parameterless constructor
 * leaves them null and zero until set.
 */
using System;

namespace LanriRen.QUALARO.Wpf
{
    public class BusyIndicatorEventArgs : EventArgs
    {
        public BusyIndicatorEventArgs() { }

        public BusyIndicatorEventArgs(string currentStep, int currentPercentage)
        {
            CurrentPercentage = currentPercentage;
            CurrentStep = currentStep;
        }

        public string CurrentStep { get; set; }
        public int CurrentPercentage { get; set; }
    }
}
