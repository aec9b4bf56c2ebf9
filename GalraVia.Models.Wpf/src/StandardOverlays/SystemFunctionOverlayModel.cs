/*
 * Two overlay models that each carry a ParameterFile. It is a plain auto-property, so assigning it
 * raises no change notification. The constructors only call the base constructor.
 */
using GalraVia.Models.Wpf.DataModels;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.StandardOverlays
{
    public class SystemFunctionOverlayModel : WpfModel
    {
        public ParameterFile ParameterFile { get; set; }

        #region Constructor / Destructor

        public SystemFunctionOverlayModel() : base() { }

        #endregion Constructor / Destructor
    }

    public class ConfirmationYesNoOverlayModel : WpfModel
    {
        public ParameterFile ParameterFile { get; set; }

        #region Constructor / Destructor

        public ConfirmationYesNoOverlayModel() : base() { }

        #endregion Constructor / Destructor
    }

}
