/*
 * Holds the bindable state of an oscilloscope view: module type and firmware text, the
 * actual-value and set-point measurement points, two diagnose selections (A and B), the U2 and U3
 * point lists, and four channel-activation flags. Each property with a backing field raises a
 * change notification through OnPropertyChanged, so bound controls refresh when values are
 * assigned. Channels A and B can only be switched while their diagnose point is selected, so
 * callers must select the point first.
 */
#region Using Directives

using GalraVia.Shared.Tools;
using System.Collections.ObjectModel;
using GalraVia.Shared.Enums;
using GalraVia.Models.DataModels;
using LanriRen.QUALARO.Wpf;

#endregion

namespace GalraVia.Models.Wpf.Oscilloscope
{
	public class OscilloscopeModel : WpfModel
	{
		private ModuleType? _moduleType;
		private string _firmwareVersion;
        private MeasurementPointDataModel _actualValueMeasurementPoint;
		private MeasurementPointDataModel _setPointMeasurementPoint;
 
		private MeasurementPointDataModel _selectedMeasurementPointDiagnoseB;
		private MeasurementPointDataModel _selectedMeasurementPointDiagnoseA;

		/// <summary>
		/// Assigning a new list notifies through the setter, while adding or removing items is
		/// reported by the ObservableCollection itself.
		/// </summary>
		private ObservableCollection<MeasurementPointDataModel> _measurementPointsU2;
		private ObservableCollection<MeasurementPointDataModel> _measurementPointsU3;

		private bool _isActualValueActive;
		private bool _isSetPointChannelActive;
		private bool _isChannelAActive;
		private bool _isChannelBActive;


        public ModuleType? ModuleType
		{
			get { return _moduleType; }
			set
			{
				_moduleType = value;
				// ModuleTypeAsString has no setter of its own, so this is the only place its
				// change is announced.
				OnPropertyChanged(() => ModuleType);
                OnPropertyChanged(() => ModuleTypeAsString);

            }
		}

        public string ModuleTypeAsString
        {
            get {
                // The text is computed on every read, using whatever A2Value and DeviceCode hold
                // at that moment.
                if (!ModuleType.HasValue)
                    return null;

                return EnumTools.ToCorrectedString(ModuleType, A2Value, DeviceCode);
            }
        }

        public string FirmwareVersion
		{
			get { return _firmwareVersion; }
			set
			{
				_firmwareVersion = value;
				OnPropertyChanged(() => FirmwareVersion);
			}
		}

		public MeasurementPointDataModel ActualValueMeasurementPoint
		{
			get { return _actualValueMeasurementPoint; }
			set
			{
				_actualValueMeasurementPoint = value;
				OnPropertyChanged(() => ActualValueMeasurementPoint);
			}
		}

		public MeasurementPointDataModel SetPointMeasurementPoint
		{
			get { return _setPointMeasurementPoint; }
			set
			{
				_setPointMeasurementPoint = value;
				OnPropertyChanged(() => SetPointMeasurementPoint);
			}
		}

		public MeasurementPointDataModel SelectedMeasurementPointDiagnoseB
		{
			get { return _selectedMeasurementPointDiagnoseB; }
			set
			{
				_selectedMeasurementPointDiagnoseB = value;
				OnPropertyChanged(() => SelectedMeasurementPointDiagnoseB);
			}
		}

		public MeasurementPointDataModel SelectedMeasurementPointDiagnoseA
		{
			get { return _selectedMeasurementPointDiagnoseA; }
			set
			{
				_selectedMeasurementPointDiagnoseA = value;
				OnPropertyChanged(() => SelectedMeasurementPointDiagnoseA);
			}
		}

		public ObservableCollection<MeasurementPointDataModel> MeasurementPointsU2
		{
			get { return _measurementPointsU2; }
			set
			{
				_measurementPointsU2 = value;
				OnPropertyChanged(() => MeasurementPointsU2);
            }
		}

		public ObservableCollection<MeasurementPointDataModel> MeasurementPointsU3
		{
			get { return _measurementPointsU3; }
			set
			{
				_measurementPointsU3 = value;
				OnPropertyChanged(() => MeasurementPointsU3);
			}
		}

		public bool IsActualValueChannelActive
		{
			get { return _isActualValueActive; }
			set
			{
				_isActualValueActive = value;
		    	OnPropertyChanged(() => IsActualValueChannelActive);
			}
		}

		public bool IsSetPointChannelActive
		{
			get { return _isSetPointChannelActive; }
			set
			{
				_isSetPointChannelActive = value;
			    OnPropertyChanged(() => IsSetPointChannelActive);
			}
		}

		public bool IsChannelAActive
		{
			get { return _isChannelAActive; }
			set
			{
				// While no A point is selected the assignment is dropped without notification.
				// Clearing the point later does not reset a flag that is already true.
				if (SelectedMeasurementPointDiagnoseA != null)
				{
					_isChannelAActive = value;
					OnPropertyChanged(() => IsChannelAActive);
				}
			}
		}

		public bool IsChannelBActive
		{
			get { return _isChannelBActive; }
			set
			{
				// Same rule as channel A: an assignment is ignored until a B diagnose point is
				// selected.
				if (SelectedMeasurementPointDiagnoseB != null)
				{
					_isChannelBActive = value;
					OnPropertyChanged(() => IsChannelBActive);
				}
			}
		}

        /// <summary>
        /// These raise no notification, so changing them after ModuleType leaves a bound
        /// ModuleTypeAsString stale until ModuleType is assigned again.
        /// </summary>
        public int? A2Value { get; set; } 

        public string DeviceCode { get; set; }
    }
}
