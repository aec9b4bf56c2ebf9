/*
 * Declares packed structs that mirror native memory layouts and P/Invoke entry points into one
 * native library, TMGIOLUSBIF20_271.DLL. The calls cover device listing, port configuration and
 * mode, process data, parameter requests, events, data logging, transparent mode, customer data
 * and firmware update. IOL_Create turns a device name into an int, and most other entry points
 * take an int Handle first, often followed by a uint Port. Structs are passed by ref, so the
 * marshaler copies them to native memory before a call and back after it. Every import returns an
 * int and sets SetLastError, so Marshal.GetLastWin32Error can be read right after a call.
 */
using System.Runtime.InteropServices;

namespace JALVARIO
{
	/// <summary>
	/// Internal holder with no instance members: every member is a nested struct or a static extern
	/// import.
	/// </summary>
	internal class clsTMGIOLUSBIF20_DLL
	{
		/// <summary>
		/// With Pack = 1 no padding is inserted, so the three leading bytes put dllReturnValue at
		/// offset 3 and Position at offset 7. Field order and types here must match the native
		/// struct exactly.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TBLOBStatus
		{
			public byte executedState;
			public byte errorCode;
			public byte additionalCode;
			public int dllReturnValue;
			public uint Position;
			public byte PercentComplete;
			public byte nextState;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TCustomerData
		{
			/// <summary>
			/// Fixed 16-byte block, used in both directions by IOL_SetCustomerData and
			/// IOL_GetCustomerData.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public byte[] Data;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TDeviceIdentification
		{
			/// <summary>
			/// Declared as one flat 1984-byte buffer rather than an array of entry structs, so no
			/// per-entry layout is described by this type.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1984)]
			public byte[] Entries;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TDllInfo
		{
			/// <summary>
			/// With ByValArray the marshaler copies exactly SizeConst elements of each array into
			/// and out of the struct, so all three lengths must keep matching the native layout.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20271)]
			public char[] Build;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20271)]
			public char[] Datum;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20271)]
			public char[] Version;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TEvent
		{
			/// <summary>
			/// Packed layout is three ushorts followed by five single-byte fields, 11 bytes with no
			/// padding.
			/// </summary>
			public ushort Number;
			public ushort Port;
			public ushort EventCode;
			public byte Instance;
			public byte Mode;
			public byte Type;
			public byte PDValid;
			public byte LocalGenerated;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TFWUpdateState
		{
			public byte executedState;
			public byte errorCode;
			public byte additionalCode;
			public int dllReturnValue;
			public int blobReturnValue;
			public byte nextState;
			/// <summary>
			/// The nested TBLOBStatus is embedded inline, so with Pack = 1 this struct is 3 + 4 + 4
			/// + 1 + 13 = 25 bytes: 12 bytes of its own fields plus the 13-byte BLOB status.
			/// </summary>
			public TBLOBStatus BlobStatus;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TFwUpdateInfo
		{
			/// <summary>
			/// Packed offsets: vendorID at 0, fwPasswordRequired at 2 and hwKey from 3, so the two
			/// uint fields follow the 65-element key with no alignment padding.
			/// </summary>
			public ushort vendorID;
			public byte fwPasswordRequired;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
			public char[] hwKey;
			public uint pFirmware;
			public uint fwLength;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct THardwareInfo
		{
			/// <summary>
			/// Three uints, 12 bytes in all; IOL_GetHWInfo passes it by ref.
			/// </summary>
			public uint InfoVersion;
			public uint PowerSource;
			public uint PowerLevel;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TInfoEx
		{
			/// <summary>
			/// Packed offsets: COM occupies 0 to 9 and DirectParameterPage 10 to 25, leaving the
			/// three status bytes at 26, 27 and 28. IOL_GetModeEx passes it by ref.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public byte[] COM;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public byte[] DirectParameterPage;
			public byte ActualMode;
			public byte DeviceStatus;
			public byte CurrentBaudrate;
		}

		/// <summary>
		/// Has no StructLayout attribute, so the C# default of sequential layout applies; with a
		/// single array field, packing makes no difference. IOL_ReadLoggingBuffer takes this
		/// 10000-byte buffer, with BufferSize passed beside it by ref.
		/// </summary>
		public struct TLogginData
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10000)]
			public byte[] LoggingData;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TMasterInfo
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
			public char[] Version;
			public byte Major;
			public byte Minor;
			public byte Build;
			public byte MajorRevisionIOLStack;
			public byte MinorRevisionIOLStack;
			public byte BuildRevisionIOLStack;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TParameter
		{
			/// <summary>
			/// Result comes first, so Index starts at offset 256. IOL_ReadReq and IOL_WriteReq both
			/// pass the whole struct by ref, so Result, Index, SubIndex, Length and both code bytes
			/// travel to native memory and back together.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public byte[] Result;
			public ushort Index;
			public byte SubIndex;
			public byte Length;
			public byte ErrorCode;
			public byte AdditionalCode;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TPortConfiguration
		{
			/// <summary>
			/// Packed size is 5 single bytes, then FunctionID 2, InspectionLevel 1, VendorID 2,
			/// DeviceID 3, SerialNumber 16 and the two length bytes: 31 bytes.
			/// </summary>
			public byte PortModeDetails;
			public byte TargetMode;
			public byte CRID;
			public byte DSConfigure;
			public byte Synchronisation;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] FunctionID;
			public byte InspectionLevel;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] VendorID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] DeviceID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public byte[] SerialNumber;
			public byte InputLength;
			public byte OutputLength;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TProcessData
		{
			/// <summary>
			/// 32-byte buffer shared by IOL_ReadOutputs, IOL_ReadInputs, IOL_WriteOutputs and
			/// IOL_TransferProcessData.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] ProcessData;
		}

		public struct TProcessDataAll
		{
			/// <summary>
			/// Like TLogginData it relies on default sequential layout. This 576-byte buffer is
			/// used only by the IOL_ReadAllInputs and IOL_WriteAllOutputs imports.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 576)]
			public byte[] ProcessData;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TTransparentParameter
		{
			/// <summary>
			/// The eleven uints fill offsets 0 to 43, StartPattern 44 to 59 and ReturnPattern 60 to
			/// 91, giving 92 bytes in all.
			/// </summary>
			public uint TPowerDown1;
			public uint TRecover1;
			public uint InitiateWakeup;
			public uint TWakeup;
			public uint TransmissionFlags;
			public uint Baudrate;
			public uint StartPatternLength;
			public uint TMinWait;
			public uint TWaitReturn;
			public uint ReturnPatternLength;
			public uint TPowerDown2;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public byte[] StartPattern;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] ReturnPattern;
		}

		/// <summary>
		/// The name goes to the driver as a null-terminated ANSI string (LPStr; VBByRefStr is
		/// refused by .NET outside Windows), so native changes are not copied back.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_Create", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_Create([MarshalAs(UnmanagedType.LPStr)] string Device);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_Destroy", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_Destroy(int Handle);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_SetPortConfig", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_SetPortConfig(int Handle, uint Port, ref TPortConfiguration pPortConfig);

		/// <summary>
		/// A C# bool parameter is marshaled by default as a 4-byte Win32 BOOL, not as a single
		/// byte.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_GetModeEx", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_GetModeEx(int Handle, uint Port, ref TInfoEx pInfo, bool OnlyStatus);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_SetCommand", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_SetCommand(int Handle, uint Port, uint Command);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_GetMasterInfo", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_GetMasterInfo(int Handle, ref TMasterInfo pMasterInfo);

		/// <summary>
		/// Unlike most entry points it has no Handle parameter. TDllInfo is passed by ref so its
		/// three arrays are copied back after the call.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_GetDLLInfo", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_GetDLLInfo(ref TDllInfo DllInfo);

		/// <summary>
		/// Length and Status are passed by ref, so the values set before the call go in and
		/// whatever the native side writes comes back.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_ReadOutputs", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_ReadOutputs(int Handle, uint Port, ref TProcessData pData, ref uint Length, ref uint Status);

		/// <summary>
		/// Binds to the same native IOL_ReadInputs export as the IOL_ReadInputs import below, but
		/// passes the 576-byte TProcessDataAll instead of the 32-byte TProcessData.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_ReadInputs", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_ReadAllInputs(int Handle, uint Port, ref TProcessDataAll pData, ref uint Length, ref uint Status);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_ReadInputs", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_ReadInputs(int Handle, uint Port, ref TProcessData pData, ref uint Length, ref uint Status);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_WriteOutputs", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_WriteOutputs(int Handle, uint Port, ref TProcessData pData, uint Length);

		/// <summary>
		/// Binds to the same native IOL_WriteOutputs export as the import above, with the 576-byte
		/// TProcessDataAll buffer; Length is passed by value.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_WriteOutputs", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_WriteAllOutputs(int Handle, uint Port, ref TProcessDataAll pData, uint Length);

		/// <summary>
		/// One call sends pDataOut with LengthOut by value and receives into pDataIn, LengthIn and
		/// Status by ref; both buffers are 32-byte TProcessData.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_TransferProcessData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_TransferProcessData(int Handle, uint Port, ref TProcessData pDataOut, uint LengthOut, ref TProcessData pDataIn, ref uint LengthIn, ref uint Status);

		/// <summary>
		/// The file name goes as a null-terminated ANSI string, and the sample time is passed by
		/// ref so a value written by the native side comes back.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_StartDataLogging", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_StartDataLogging(int Handle, uint Port, [MarshalAs(UnmanagedType.LPStr)] string pFileName, ref uint pSampleTimeMs);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_StartDataLoggingInBuffer", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_StartDataLoggingInBuffer(int Handle, uint Port, uint BufferSize, uint LoggingMode, ref uint pSampleTimeUs);

		/// <summary>
		/// Has no Port parameter. BufferSize goes in and comes back by ref alongside the 10000-byte
		/// TLogginData buffer.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_ReadLoggingBuffer", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_ReadLoggingBuffer(int Handle, ref uint BufferSize, ref TLogginData pLoggingData, ref uint Status);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_StopDataLogging", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_StopDataLogging(int Handle);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_ReadReq", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_ReadReq(int Handle, uint Port, ref TParameter pParameter);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_WriteReq", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_WriteReq(int Handle, uint Port, ref TParameter pParameter);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_ReadEvent", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_ReadEvent(int Handle, ref TEvent pEvent, ref uint Status);

		/// <summary>
		/// Takes no handle and fills the 1984-byte TDeviceIdentification; MaxNumberOfEntries is an
		/// int, not a uint.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_GetUSBDevices", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_GetUSBDevices(ref TDeviceIdentification pDeviceList, int MaxNumberOfEntries);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_DS_Command", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_DS_Command(int Handle, uint Port, uint DSCommand);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_GetHWInfo", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_GetHWInfo(int Handle, ref THardwareInfo Info);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_SetTransparentMode", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_SetTransparentMode(int Handle, ref TTransparentParameter pParameter);

		/// <summary>
		/// This overload binds to the IOL_SetTransparentModeExt export instead. C# picks it over
		/// the one above by the extra uint Port argument.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_SetTransparentModeExt", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_SetTransparentMode(int Handle, uint Port, ref TTransparentParameter pParameter);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_SetCustomerData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_SetCustomerData(int Handle, ref TCustomerData pCustomerData);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_GetCustomerData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_GetCustomerData(int Handle, ref TCustomerData pCustomerData);

		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_FwUpdateStart", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_FwUpdateStart(int Handle, uint Port, ref TFwUpdateInfo pFwUpdateInfo);

		/// <summary>
		/// Filename goes as an ANSI string, while both FwUpdateInfo and the 25-byte state struct
		/// are passed by ref and copied back.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_FwUpdateStartByMetafile", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_FwUpdateStartByMetafile(int Handle, uint Port, [MarshalAs(UnmanagedType.LPStr)] string Filename, ref TFwUpdateInfo FwUpdateInfo, ref TFWUpdateState pFWUpdateState);

		/// <summary>
		/// Password goes as a null-terminated ANSI string, and the update state struct is passed by
		/// ref so it is copied back after the call.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_FwUpdateContinue", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_FwUpdateContinue(int Handle, uint Port, [MarshalAs(UnmanagedType.LPStr)] string Password, ref TFWUpdateState FWUpdateState);

		/// <summary>
		/// Unlike the other firmware-update imports it has no Port parameter, only the handle and
		/// the state struct.
		/// </summary>
		[DllImport("TMGIOLUSBIF20_271.DLL", EntryPoint = "IOL_FwUpdateAbort", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int IOL_FwUpdateAbort(int Handle, ref TFWUpdateState pUpdateState);
	}
}
