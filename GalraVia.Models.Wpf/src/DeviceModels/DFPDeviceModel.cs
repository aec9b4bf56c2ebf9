/*
 * Groups the view models for one device model: eleven measurement points in top, middle and bottom
 * groups, sixteen device buttons, an input type and a communication type string. Each property
 * pairs a backing field with a setter that stores the value and then calls the inherited
 * OnPropertyChanged, so a change notification follows each assignment. No constructor here creates
 * the view models, so they stay null until assigned through the setters.
 */
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
	public class DFPDeviceModel : DeviceModel
	{
		private MeasurementPointViewModel _middleMp1;
		/// <summary>
		/// Its backing field, _deviceButtonDigitalSetPoint, is declared much further down with the
		/// input button fields; keep the pair in step when renaming.
		/// </summary>
		public DeviceButtonViewModel DeviceButtonDigitalSetPoint
		{
			get { return _deviceButtonDigitalSetPoint; }
			// The lambda names the property through the compiler, so renaming the property updates
			// the notification too, unlike a string literal.
			set { _deviceButtonDigitalSetPoint = value; OnPropertyChanged(() => DeviceButtonDigitalSetPoint); }
		}
		public MeasurementPointViewModel MiddleMP1
		{
			get { return _middleMp1; }
			// The setter does not compare old and new values, so reassigning the same instance
			// still calls OnPropertyChanged.
			set { _middleMp1 = value; OnPropertyChanged(() => MiddleMP1); }
		}
		private DeviceButtonViewModel _deviceButtonSetPoint;
		public DeviceButtonViewModel DeviceButtonSetPoint
		{
			get { return _deviceButtonSetPoint; }
			set { _deviceButtonSetPoint = value; OnPropertyChanged(() => DeviceButtonSetPoint); }
		}
		private DeviceButtonViewModel _deviceButtonRamps;
		public DeviceButtonViewModel DeviceButtonRamps
		{
			get { return _deviceButtonRamps; }
			// Ramps, MinMax and the demand value generator buttons each hold a separate
			// DeviceButtonViewModel, with no link between them.
			set { _deviceButtonRamps = value; OnPropertyChanged(() => DeviceButtonRamps); }
		}
		private DeviceButtonViewModel _deviceButtonMinMax;
		public DeviceButtonViewModel DeviceButtonMinMax
		{
			get { return _deviceButtonMinMax; }
			set { _deviceButtonMinMax = value; OnPropertyChanged(() => DeviceButtonMinMax); }
		}
		private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
		public DeviceButtonViewModel DeviceButtonDemandValueGenerator
		{
			get { return _deviceButtonDemandValueGenerator; }
			set { _deviceButtonDemandValueGenerator = value; OnPropertyChanged(() => DeviceButtonDemandValueGenerator); }
		}
		/// <summary>
		/// Top measurement points run from TopMP1 to TopMP7, each with its own field and notifying
		/// setter.
		/// </summary>
		private MeasurementPointViewModel _topMp1;
		public MeasurementPointViewModel TopMP1
		{
			get { return _topMp1; }
			set { _topMp1 = value; OnPropertyChanged(() => TopMP1); }
		}
		private MeasurementPointViewModel _topMp2;
		public MeasurementPointViewModel TopMP2
		{
			get { return _topMp2; }
			set { _topMp2 = value; OnPropertyChanged(() => TopMP2); }
		}
		private MeasurementPointViewModel _topMp3;
		public MeasurementPointViewModel TopMP3
		{
			get { return _topMp3; }
			set { _topMp3 = value; OnPropertyChanged(() => TopMP3); }
		}
		private MeasurementPointViewModel _topMp4;
		public MeasurementPointViewModel TopMP4
		{
			get { return _topMp4; }
			set { _topMp4 = value; OnPropertyChanged(() => TopMP4); }
		}
		private MeasurementPointViewModel _topMp5;
		public MeasurementPointViewModel TopMP5
		{
			get { return _topMp5; }
			set { _topMp5 = value; OnPropertyChanged(() => TopMP5); }
		}
		private MeasurementPointViewModel _topMp6;
		public MeasurementPointViewModel TopMP6
		{
			get { return _topMp6; }
			set { _topMp6 = value; OnPropertyChanged(() => TopMP6); }
		}
		private MeasurementPointViewModel _topMp7;
		public MeasurementPointViewModel TopMP7
		{
			get { return _topMp7; }
			set { _topMp7 = value; OnPropertyChanged(() => TopMP7); }
		}
		/// <summary>
		/// Like every button here, this is a DeviceButtonViewModel reference that stays null until
		/// set.
		/// </summary>
		private DeviceButtonViewModel _deviceButtonHardwareMonitoring;
		public DeviceButtonViewModel DeviceButtonHardwareMonitoring
		{
			get { return _deviceButtonHardwareMonitoring; }
			set { _deviceButtonHardwareMonitoring = value; OnPropertyChanged(() => DeviceButtonHardwareMonitoring); }
		}

		/// <summary>
		/// Only two bottom measurement points exist, against seven on top.
		/// </summary>
		private MeasurementPointViewModel _bottomMp1;
		public MeasurementPointViewModel BottomMP1
		{
			get { return _bottomMp1; }
			set { _bottomMp1 = value; OnPropertyChanged(() => BottomMP1); }
		}
		private MeasurementPointViewModel _bottomMp2;
		public MeasurementPointViewModel BottomMP2
		{
			get { return _bottomMp2; }
			set { _bottomMp2 = value; OnPropertyChanged(() => BottomMP2); }
		}
		/// <summary>
		/// Offset and the rule circle, feedback and valve hardware buttons below follow the same
		/// field-plus-notifying-setter pattern.
		/// </summary>
		private DeviceButtonViewModel _deviceButtonOffset;
		public DeviceButtonViewModel DeviceButtonOffset
		{
			get { return _deviceButtonOffset; }
			set { _deviceButtonOffset = value; OnPropertyChanged(() => DeviceButtonOffset); }
		}
		private DeviceButtonViewModel _deviceButtonFirstRuleCircleFeedback;
		public DeviceButtonViewModel DeviceButtonFirstRuleCircleFeedback
		{
			get { return _deviceButtonFirstRuleCircleFeedback; }
			set { _deviceButtonFirstRuleCircleFeedback = value; OnPropertyChanged(() => DeviceButtonFirstRuleCircleFeedback); }
		}
		private DeviceButtonViewModel _deviceButtonValveHardware;
		public DeviceButtonViewModel DeviceButtonValveHardware
		{
			get { return _deviceButtonValveHardware; }
			set { _deviceButtonValveHardware = value; OnPropertyChanged(() => DeviceButtonValveHardware); }
		}
		/// <summary>
		/// Second middle point; its twin MiddleMP1 sits at the top of the class, not next to it.
		/// </summary>
		private MeasurementPointViewModel _middleMp2;
		public MeasurementPointViewModel MiddleMP2
		{
			get { return _middleMp2; }
			set { _middleMp2 = value; OnPropertyChanged(() => MiddleMP2); }
		}
		private DeviceButtonViewModel _deviceButtonFirstRuleCircle;
		public DeviceButtonViewModel DeviceButtonFirstRuleCircle
		{
			get { return _deviceButtonFirstRuleCircle; }
			set { _deviceButtonFirstRuleCircle = value; OnPropertyChanged(() => DeviceButtonFirstRuleCircle); }
		}
		private DeviceButtonViewModel _deviceButtonVoltageSlider;
		public DeviceButtonViewModel DeviceButtonVoltageSlider
		{
			get { return _deviceButtonVoltageSlider; }
			set { _deviceButtonVoltageSlider = value; OnPropertyChanged(() => DeviceButtonVoltageSlider); }
		}
		private DeviceButtonViewModel _deviceButtonDiagnosticsExit;
		public DeviceButtonViewModel DeviceButtonDiagnosticsExit
		{
			get { return _deviceButtonDiagnosticsExit; }
			set { _deviceButtonDiagnosticsExit = value; OnPropertyChanged(() => DeviceButtonDiagnosticsExit); }
		}
		/// <summary>
		/// Backing field for DeviceButtonDigitalSetPoint, whose property is declared at the start
		/// of the class.
		/// </summary>
		private DeviceButtonViewModel _deviceButtonDigitalSetPoint;
		/// <summary>
		/// The first and second control input buttons are separate properties, each raising its own
		/// notification.
		/// </summary>
		private DeviceButtonViewModel _deviceButtonFirstControlInput;
		public DeviceButtonViewModel DeviceButtonFirstControlInput
		{ get { return _deviceButtonFirstControlInput; }
			set { _deviceButtonFirstControlInput = value; OnPropertyChanged(() => DeviceButtonFirstControlInput); } }
		
		private DeviceButtonViewModel _deviceButtonSecondControlInput;
		public DeviceButtonViewModel DeviceButtonSecondControlInput
		{ get { return _deviceButtonSecondControlInput; }
			set { _deviceButtonSecondControlInput = value; OnPropertyChanged(() => DeviceButtonSecondControlInput); } }
		private DeviceInputType _inputType;
		public DeviceInputType InputType
		{ get { return _inputType; }
			set { _inputType = value; OnPropertyChanged(() => InputType);  } }

		/// <summary>
		/// A free string, not an enum, so nothing here limits which values it takes; null until
		/// set.
		/// </summary>
		private string _communicationType;
		public string CommunicationType
		{ get { return _communicationType; }
			set { _communicationType = value; OnPropertyChanged(() => CommunicationType); }
		}
		/// <summary>
		/// Both output fields are declared together, ahead of their two properties.
		/// </summary>
		private DeviceButtonViewModel _deviceButtonFirstOutput;
		private DeviceButtonViewModel _deviceButtonSecondOutput;

		public DeviceButtonViewModel DeviceButtonFirstOutput
		{
			get { return _deviceButtonFirstOutput; }
			// Stores first, then notifies, so handlers reading DeviceButtonFirstOutput during the
			// notification see the new value.
			set { _deviceButtonFirstOutput = value;
				OnPropertyChanged(() => DeviceButtonFirstOutput);
			}
		}

		public DeviceButtonViewModel DeviceButtonSecondOutput
		{
			get { return _deviceButtonSecondOutput; }
			// Same store-then-notify order as the first output.
			set { _deviceButtonSecondOutput = value;
				OnPropertyChanged(() => DeviceButtonSecondOutput);
			}
		}
	}
}
