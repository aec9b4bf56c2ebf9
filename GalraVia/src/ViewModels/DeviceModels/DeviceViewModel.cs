/*
 * Provides the shared view-model base for device diagrams, whose buttons open parameter groups for
 * a control type. GetDeviceButton reads the injected StateMachine's program mode and parameter
 * file to decide which parameters a button stands for. From those parameters it derives the
 * button's enabled state, change marker and label. Clicking an enabled button goes through the
 * overridable ExcecuteChangeViewFunc to the change-view callback given at construction.
 * OverrideParameterGroup hides or shows a group by control type, and both methods need
 * StateMachine and its ParameterFile in place before they run.
 */
namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using LanriRen.QUALARO.Components.ViewModels;
    using LanriRen.QUALARO.Shared.Translation;
    using LanriRen.QUALARO.Wpf.Commands;
    using Business.Wpf;
    using global::GalraVia.Business.Wpf.Interfaces;
    using global::GalraVia.Models.Wpf.DeviceModels;
    using global::GalraVia.Models.Wpf.Parameters;
    using global::GalraVia.Shared.Enums;
    using global::GalraVia.Wpf.Internal;
    using Ninject;

    /// <summary>
    /// TControlType may be any enum, but the composite groups, forced enabling and group naming in
    /// GetDeviceButton apply only when it is ControlType.
    /// </summary>
    public class DeviceViewModel<TModel, TControlType> : ScreenViewModel<TModel> where TModel : class where TControlType : Enum
    {
        /// <summary>
        /// Stored from the constructor for subclasses; nothing in this class reads it.
        /// </summary>
        protected bool _showMeasurementPoints;

        /// <summary>
        /// Called with the control type of a clicked button through ExcecuteChangeViewFunc.
        /// </summary>
        protected readonly Action<TControlType> _changeViewFunc;

        public DeviceViewModel(Action<TControlType> changeViewFunc, bool showMeasurementPoints)
            : base()
        {
            _changeViewFunc = changeViewFunc;
            _showMeasurementPoints = showMeasurementPoints;
        }

        /// <summary>
        /// Filled by Ninject property injection after construction, so it is still null inside the
        /// constructor.
        /// </summary>
        [Inject]
        public StateMachine StateMachine { get; set; }

        [Inject]
        public IDeviceModelFacade DeviceModelFacade { get; set; }

        protected void OverrideParameterGroup(TControlType controlType, bool hideGroup)
        {
            // Only the group of the first matching parameter is changed, and parameters without a
            // group are skipped; with no match the call does nothing.
            var group = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.ParameterGroup?.ControlType.Equals(controlType) == true)?.ParameterGroup;
            if (group != null)
            {
                group.OverrideHidden = hideGroup;
            }
        }

        protected DeviceButtonViewModel GetDeviceButton(TControlType controlType, string iconPath)
        {
            var translator = Translation.Engine;
            var isEnabled = false;
            DeviceButtonMode textSize;

            var parameters = Enumerable.Empty<ParameterModel>();
            var controlTypes = new List<ControlType>();
            // Equals on the boxed value is true only when TControlType is ControlType and the
            // values match.
            if(controlType.Equals(ControlType.GeneralContrast))
            {
                // GeneralContrast stands for these four groups, so its button reflects parameters
                // from all of them.
                controlTypes = new()
                    {
                        ControlType.Brightness,
                        ControlType.Contrast,
                        ControlType.HV,
                        ControlType.CAA
                    };
            }
            else if(controlType.Equals(ControlType.SingleShot) || controlType.Equals(ControlType.Continuous))
            {
                // Continuous has no group list of its own; both it and SingleShot read the
                // SingleShot parameters.
                controlTypes = new()
                    {
                        ControlType.SingleShot
                    };
            }

            if (controlTypes.Any())
            {
                foreach (var listControlType in controlTypes)
                {
                    // Each mode filters by a different rule: user rights in PreView, expert rights
                    // in CalculateGainOffset, customer area in CustomerArea, developer rights in
                    // Maintenance. In any other mode the list stays empty and the button is
                    // disabled.
                    if (StateMachine.ProgramMode == ProgramMode.PreView)
                    {
                        // Results are appended for each listed type; e.g. GeneralContrast in
                        // PreView collects the Brightness, Contrast, HV and CAA parameters that
                        // have user rights, in that order.
                        parameters = parameters.Concat(StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType.Equals(listControlType) == true && x.UserPermission > GalraViaRightsEnum.none)
                            .ToList()).ToList();
                    }
                    else if (StateMachine.ProgramMode == ProgramMode.CalculateGainOffset)
                    {
                        parameters = parameters.Concat(StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType.Equals(listControlType) == true && x.ExpertPermission > GalraViaRightsEnum.none)
                            .ToList()).ToList();
                    }
                    else if (StateMachine.ProgramMode == ProgramMode.CustomerArea)
                    {
                        parameters = parameters.Concat(StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType.Equals(listControlType) == true && x.ShouldDisplayInCustomerArea(StateMachine.CustomerAreaId))
                            .ToList()).ToList();
                    }
                    else if(StateMachine.ProgramMode == ProgramMode.Maintenance)
                    {
                        parameters = parameters.Concat(StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType.Equals(listControlType) == true && x.DeveloperPermission > GalraViaRightsEnum.none)
                            .ToList()).ToList();
                    }
                }
            }
            else if (StateMachine.ProgramMode == ProgramMode.PreView)
            {
                // Non-composite types use the same per-mode rules against the single control type.
                parameters = StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType.Equals(controlType) == true && x.UserPermission > GalraViaRightsEnum.none)
                    .ToList();
            }
            else if(StateMachine.ProgramMode == ProgramMode.CalculateGainOffset)
            {
                parameters = StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType.Equals(controlType) == true && x.ExpertPermission > GalraViaRightsEnum.none)
                    .ToList();
            }
            else if(StateMachine.ProgramMode == ProgramMode.CustomerArea)
            {
                parameters = StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType.Equals(controlType) == true && x.ShouldDisplayInCustomerArea(StateMachine.CustomerAreaId))
                    .ToList();
            }
            else if (StateMachine.ProgramMode == ProgramMode.Maintenance)
            {
                parameters = StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType.Equals(controlType) == true && x.DeveloperPermission > GalraViaRightsEnum.none)
                    .ToList();
            }

            if (parameters.Any())
            {
                // Text size is Small on both branches; only isEnabled depends on whether
                // parameters were found.
                textSize = DeviceButtonMode.Small;
                isEnabled = true;
            }
            else
            {
                textSize = DeviceButtonMode.Small;
                isEnabled = false;
            }

            if (controlType is ControlType type)
            {
                // These types are enabled even with no visible parameters; e.g. GeneralContrast in
                // a mode with zero matches still gets an enabled button, but HasVisibleParameters
                // stays false.
                if (type == ControlType.Measure || type == ControlType.Brightness || type == ControlType.CAA || type == ControlType.GeneralContrast || type == ControlType.Contrast)
                {
                    isEnabled = true;
                }
            }
            Thickness controlMargin;
            if (string.IsNullOrEmpty(iconPath))
            {
                controlMargin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // Buttons with an icon get 10 on three sides and 30 at the bottom; text-only
                // buttons get no margin.
                controlMargin = new Thickness(10, 10, 10, 30);
            }
            // The can-execute check captures the final isEnabled, so the command agrees with the
            // IsEnabled set below.
            var controlInLineAction = new ParameterlessAction(() => isEnabled, () => ExcecuteChangeViewFunc(controlType));
            var robustButton = new DeviceButtonViewModel(translator.TranslateEnum(controlType), textSize, iconPath, controlMargin, controlInLineAction);
            robustButton.IsEnabled = isEnabled;
            robustButton.HasVisibleParameters = parameters.Any();

            // A parameter counts as changed only when it has a loaded value and HasDifferentValues
            // is true; parameters never loaded do not mark the button.
            var parametersChanged = parameters.Where(x => x.LoadedValue !=  null && x.HasDifferentValues);
            robustButton.HasChanges = parametersChanged.Any();

            if (StateMachine != null && controlType is ControlType cType)
            { 
                if (((object)controlType as ControlType?).HasValue)
                {
                    // A non-null group name from the state machine replaces the translated enum
                    // text.
                    robustButton.Text = StateMachine.GetParameterGroupName(cType) ?? robustButton.Text;
                }
            }

            return robustButton;
        }

        /// <summary>
        /// Virtual so a subclass can redirect or silence view changes.
        /// </summary>
        protected virtual void ExcecuteChangeViewFunc(TControlType controlType)
        {
            _changeViewFunc.Invoke(controlType);
        }
    }
}
