/*
 * Wraps a native IO-Link USB master library, reached through the static clsTMGIOLUSBIF20_DLL
 * class, and turns its marshalled structures and integer return codes into .NET objects and enums.
 * GetUSBMaster lists the attached devices and keeps the ones whose product code matches. Calling
 * IOL_Create on one of them opens a native handle and checks it by reading master info. Only after
 * that check does it build the event, transparent-mode, customer-data, data-logging and two port
 * objects, each holding that same handle for its own native calls. Port objects keep Inputs,
 * Outputs and DeviceState buffers that successful read and transfer calls overwrite. The remaining
 * classes decode parameter pages, device-state bytes and hex text.
 */
using System;
using System.Reflection;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace JALVARIO
{

	/// <summary>
	/// Holds the device enumeration and a shared ClsUtils helper; all device access goes through
	/// the clsUSBIOLMaster objects that GetUSBMaster returns.
	/// </summary>
	public class clsTMGIOLUSBIF20
	{
		/// <summary>
		/// The native return value is treated as the number of filled table entries, and only
		/// entries whose product code equals "USB20020F" are kept, in table order; when nothing
		/// matches the result is an empty array, never null.
		/// </summary>
		public clsUSBIOLMaster[] GetUSBMaster()
		{
			//USB-IOL-Master suchen
			clsTMGIOLUSBIF20_DLL.TDeviceIdentification objDeviceIdentification = new clsTMGIOLUSBIF20_DLL.TDeviceIdentification();
			// Works out how many 124-byte records fit in the unmanaged size of the identification
			// structure, rounded to a whole count; the byte buffer is then sized to exactly that
			// many records for the native call to fill.
			int cntEntry = (int)(Math.Round((double)(System.Runtime.InteropServices.Marshal.SizeOf(objDeviceIdentification) / 124.0)));
			objDeviceIdentification.Entries = new byte[cntEntry * 124];

			// A zero return exits early; a negative return makes the loop below run zero times, so
			// that case also yields an empty array.
			int retVal = clsTMGIOLUSBIF20_DLL.IOL_GetUSBDevices(ref objDeviceIdentification, cntEntry);
			clsUSBIOLMaster[] arrUSBIOLMaster = new clsUSBIOLMaster[0];
            if (retVal == 0)
			{
				return arrUSBIOLMaster;
			}

			for (int USBDevice = 0; USBDevice <= retVal - 1; USBDevice++)
			{
				// Each record is 8 name bytes at offset 0, 16 product-code bytes at offset 8 and
				// 100 view-name bytes at offset 24, 124 bytes in all; record 2, for example,
				// starts at byte 248 and its product code at byte 256.
				string strProductCode = GetStringFromBytes(objDeviceIdentification.Entries, USBDevice * 124 + 8, 16);
				//nur USB-IOL-Master in Listerfassen
				if (Operators.CompareString(strProductCode, "USB20020F", false) == 0)
				{
					// The array grows by one element per match through a copy into a new array, so
					// the last slot is always the newly added master.
					arrUSBIOLMaster = (clsUSBIOLMaster[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray((Array)arrUSBIOLMaster, new clsUSBIOLMaster[arrUSBIOLMaster.Length + 1]);
					arrUSBIOLMaster[arrUSBIOLMaster.Length - 1] = new clsUSBIOLMaster();
					// Name is the key that IOL_Create later passes to the native open call, so it
					// must stay exactly as read here.
					arrUSBIOLMaster[arrUSBIOLMaster.Length - 1].Name = GetStringFromBytes(objDeviceIdentification.Entries, USBDevice * 124, 8);
					arrUSBIOLMaster[arrUSBIOLMaster.Length - 1].ProductCode = strProductCode;
					arrUSBIOLMaster[arrUSBIOLMaster.Length - 1].ViewName = GetStringFromBytes(objDeviceIdentification.Entries, USBDevice * 124 + 24, 100);
				}
			}
			return arrUSBIOLMaster;
		}

		/// <summary>
		/// Reads at most length bytes starting at offset and stops at the first zero byte. A field
		/// with no terminator yields exactly length characters, and a field whose first byte is 0
		/// yields "". Bytes above 127 go through Chr, which uses the system ANSI code page.
		/// </summary>
		private string GetStringFromBytes(byte[] data, int offset, int length)
		{
			string funcRetVal = "";
			for (int i = offset; i <= offset + length - 1; i++)
			{
				if (data[i] == 0)
				{
					break;
				}
				funcRetVal = funcRetVal + Conversions.ToString(Strings.Chr(data[i]));
			}
			return funcRetVal;
		}

		/// <summary>
		/// Every instance gets its own ClsUtils, reachable through the public Utils field.
		/// </summary>
		public clsTMGIOLUSBIF20()
		{
			this.Utils = new ClsUtils();
		}

		public ClsUtils Utils;

		/// <summary>
		/// Building an instance performs a native call: the constructor fills the C_DLL_* fields
		/// from the native library and NET_DLL_Version from the executing assembly.
		/// </summary>
		public class clsDllInfo
		{
			public string NET_DLL_Version;
			public string C_DLL_Version;
			public string C_DLL_Build;
			public string C_DLL_Date;

            public clsDllInfo()
            {
				NET_DLL_Version = "";
				C_DLL_Version = "";
				C_DLL_Build = "";
				C_DLL_Date = "";

				clsTMGIOLUSBIF20_DLL.TDllInfo tDllInfo = new clsTMGIOLUSBIF20_DLL.TDllInfo();
				// The fields below are read from tDllInfo whatever retVal is; if the char arrays
				// stay null, GetString turns each of them into "".
				int retVal = clsTMGIOLUSBIF20_DLL.IOL_GetDLLInfo(ref tDllInfo);

				C_DLL_Version = GetString(ref tDllInfo.Version);
				C_DLL_Build = GetString(ref tDllInfo.Build);
				C_DLL_Date = GetString(ref tDllInfo.Datum);

				int vers_nr_0 = Assembly.GetExecutingAssembly().GetName().Version.Major;
				int vers_nr_1 = Assembly.GetExecutingAssembly().GetName().Version.Minor;
				int vers_nr_2 = Assembly.GetExecutingAssembly().GetName().Version.Build;
				NET_DLL_Version = Conversions.ToString(vers_nr_0) + "." + Conversions.ToString(vers_nr_1) + "." + Conversions.ToString(vers_nr_2);
			}

			/// <summary>
			/// Collects characters up to the first NUL; a null array or a leading NUL gives "".
			/// </summary>
			private string GetString(ref char[] CHRS)
			{
				string funcRetVal = "";
				if (!Information.IsNothing(CHRS))
				{
					foreach (char CHR in CHRS)
					{
						if (Strings.Asc(CHR) == 0)
						{
							break;
						}
						funcRetVal = funcRetVal + Conversions.ToString(CHR);
					}
				}
				return funcRetVal;
			}
		}

		/// <summary>
		/// Data holds 33 bytes (indexes 0..32) and Length counts the valid bytes in it. Read calls
		/// set Length for inputs, and the caller sets it for outputs.
		/// </summary>
		public class ClsPortProcessData
		{
			/// <summary>
			/// Code that copies up to Length bytes indexes Data directly, so Length must not exceed
			/// 33.
			/// </summary>
			public byte[] Data = new byte[32 + 1];
			public byte Length;
		}

		/// <summary>
		/// Represents one enumerated master. Port has two slots that stay null, and LastEvent,
		/// Transparent, CustomerData and DataLogging stay unset, until IOL_Create succeeds.
		/// </summary>
		public class clsUSBIOLMaster
		{
			public string Name = "";
			public string ProductCode = "";
			public string ViewName = "";
			public string RevisionFirmware;
			public string RevisionIOLStack;
			/// <summary>
			/// Native handle. It is 0 until IOL_Create runs, and every sub-object gets a copy of it
			/// when IOL_Create builds them.
			/// </summary>
			private int vHandle;
			public clsEvent LastEvent;
			public clsTransparentMode Transparent;
			public ClsCustomerData CustomerData;
			public clsPort[] Port = new clsPort[2];
			public clsDataLogging DataLogging;

			/// <summary>
			/// Opens the device by Name, checks it with GetMasterInfo, and only then builds the
			/// sub-objects. Any failure returns DEVICE_NOT_AVAILABLE and leaves the sub-objects
			/// unset, so callers must check the result before touching Port, LastEvent or the other
			/// members.
			/// </summary>
			public eError IOL_Create()
			{
				vHandle = clsTMGIOLUSBIF20_DLL.IOL_Create(Name);
				if (vHandle == 0)
				{
					return eError.DEVICE_NOT_AVAILABLE;
				}

                //Masterinfo lesen, um Funktionsfähigkeit des Masters zu prüfen
                eError eErr = GetMasterInfo();
                // Any nonzero code from GetMasterInfo, positive result codes included, is reported
                // as DEVICE_NOT_AVAILABLE rather than passed through.
                if (eErr != eError.OK)
				{
					return eError.DEVICE_NOT_AVAILABLE;
				}

                // Each sub-object gets the handle by value, so they all keep the current handle
                // value even after IOL_Destroy.
                LastEvent = new clsEvent(vHandle);
				Transparent = new clsTransparentMode(vHandle);
				CustomerData = new ClsCustomerData(vHandle);
				DataLogging = new clsDataLogging(vHandle);

				// The port numbers 0 and 1 given here are what each port object passes to the
				// native library as its port argument.
				Port[0] = new clsPort(vHandle, 0);
				Port[1] = new clsPort(vHandle, 1);
				return eErr;
			}

			/// <summary>
			/// Formats each revision as three dot-separated numbers; Major 1, Minor 2 and Build 30,
			/// for example, give "1.2.30". The strings are written even when errNr is nonzero.
			/// </summary>
			private eError GetMasterInfo()
			{
				clsTMGIOLUSBIF20_DLL.TMasterInfo tMasterInfo = new clsTMGIOLUSBIF20_DLL.TMasterInfo();

				int errNr = clsTMGIOLUSBIF20_DLL.IOL_GetMasterInfo(vHandle, ref tMasterInfo);
				RevisionFirmware = Conversions.ToString(tMasterInfo.Major) + "." + Conversions.ToString(tMasterInfo.Minor) + "." + Conversions.ToString(tMasterInfo.Build);
				RevisionIOLStack = Conversions.ToString(tMasterInfo.MajorRevisionIOLStack) + "." + Conversions.ToString(tMasterInfo.MinorRevisionIOLStack) + "." + Conversions.ToString(tMasterInfo.BuildRevisionIOLStack);

				return (eError)errNr;
			}

            /// <summary>
            /// Releases the native handle; vHandle and the sub-objects are left as they are.
            /// </summary>
            public eError IOL_Destroy()
			{
				return (eError)clsTMGIOLUSBIF20_DLL.IOL_Destroy(vHandle);
			}

			/// <summary>
			/// Packs all ports into one stream, in port order: for each port a length byte followed
			/// by that many output bytes. For example, port 0 with Length 2 and bytes AA BB, plus
			/// port 1 with Length 0, gives 02 AA BB 00 and byteCount 4. Both Port entries must
			/// exist, which means IOL_Create must have succeeded.
			/// </summary>
			public eError IOL_WriteAllOutputs()
			{
				clsTMGIOLUSBIF20_DLL.TProcessDataAll objPD;
				int byteCount = 0;

				objPD.ProcessData = new byte[576 + 1];
				for (int portID = 0; portID <= Port.Length - 1; portID++)
				{
					// Outputs.Length is both the prefix byte and the copy bound, so a Length above
					// 33 indexes past Data and throws.
					objPD.ProcessData[byteCount] = Port[portID].Outputs.Length;
					byteCount += 1;
					for (int i = 0; i <= Port[portID].Outputs.Length - 1; i++)
					{
						objPD.ProcessData[byteCount] = Port[portID].Outputs.Data[i];
						byteCount += 1;
					}
				}

				// byteCount is the exact number of packed bytes, not the 577-byte buffer size.
				int retVal = clsTMGIOLUSBIF20_DLL.IOL_WriteAllOutputs(vHandle, (uint)255, ref objPD, (uint)byteCount);

				return (eError)retVal;
			}

			/// <summary>
			/// Unpacks the combined input stream one port at a time. Each record is a length byte
			/// L, then L-1 input bytes, then one device-state byte, so the next record starts L+1
			/// bytes later. For example, with L=3 the inputs are at index+1 and index+2, the state
			/// at index+3, Inputs.Length becomes 2 and index advances by 4.
			/// </summary>
			public eError IOL_ReadAllInputs()
			{
				clsTMGIOLUSBIF20_DLL.TProcessDataAll objPD = new clsTMGIOLUSBIF20_DLL.TProcessDataAll();
				objPD.ProcessData = new byte[576 + 1];
				uint DataLength = 576;
				uint DeviceState = 0;

				int retVal = clsTMGIOLUSBIF20_DLL.IOL_ReadAllInputs(vHandle, (uint)255, ref objPD, ref DataLength, ref DeviceState);
				if (retVal == 0)
				{
					int index = 0;
					int portID = 0;
					bool appendPorts = Port.Length == 0;
					// Stops when the reported DataLength is used up or every existing port has
					// been filled, whichever comes first.
					while (index < DataLength && portID <= Port.Length - 1)
					{
						//es ist noch kein Port vorhanden --> neuer Port wird angelegt
						if (appendPorts)
						{
							Port = (clsPort[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray((Array)Port, new clsPort[Port.Length + 1]);
						}
						//Länge bestimmen
						byte Length = objPD.ProcessData[index];
						// Copies L-1 bytes (dataIndex 0..L-2); an L of 0 or 1 copies nothing.
						for (int dataIndex = 0; dataIndex <= Length - 2; dataIndex++)
						{
							Port[portID].Inputs.Data[dataIndex] = objPD.ProcessData[index + 1 + dataIndex];
						}
						//Rest mit 0 füllen
						for (int i = Length - 2 + 1; i <= Port[portID].Inputs.Data.GetUpperBound(0); i++)
						{
							// Clearing the tail keeps bytes from an earlier, longer read from
							// lingering past the new length.
							Port[portID].Inputs.Data[i] = 0;
						}
						// The length byte counts the state byte too, hence the minus one; as a
						// byte cast, an L of 0 wraps to 255.
						Port[portID].Inputs.Length = (byte)(Length - 1);
						// The device-state byte is the last byte of the record, at index+L.
						Port[portID].DeviceState = new clsDeviceState(objPD.ProcessData[index + Length]);
						index += Length + 1;
						portID += 1;
					}
				}

				return (eError)retVal;
			}

			/// <summary>
			/// Filled by IOL_GetHWInfo; the caller must supply the instance.
			/// </summary>
			public class CHardwareInfo
			{
				public bool isExternalPower;
				public float PowerLevel;
			}

			/// <summary>
			/// A null Info returns WRONG_PARAMETER without any native call. On success, PowerSource
			/// 0 sets isExternalPower to false and any other value sets it to true, and PowerLevel
			/// is the raw value divided by 10, so 52 becomes 5.2. On failure Info is left untouched
			/// and the native code is returned.
			/// </summary>
			public eError IOL_GetHWInfo(ref CHardwareInfo Info)
			{
				eError funcRetVal = default(eError);
				bool isnull = Information.IsNothing(Info);
				if (isnull)
				{
					funcRetVal = eError.WRONG_PARAMETER;
				}
				else
				{
					clsTMGIOLUSBIF20_DLL.THardwareInfo hwInfo = new clsTMGIOLUSBIF20_DLL.THardwareInfo();
					int retVal = clsTMGIOLUSBIF20_DLL.IOL_GetHWInfo(vHandle, ref hwInfo);
					// As the code stands, error is true when the native call succeeded (retVal 0).
					bool error = retVal == 0;
					if (error)
					{
						bool isexternal = hwInfo.PowerSource == 0u;
						if (isexternal)
						{
							Info.isExternalPower = false;
						}
						else
						{
							Info.isExternalPower = true;
						}
						Info.PowerLevel = (float)hwInfo.PowerLevel / 10;
					}
					funcRetVal = (eError)retVal;
				}
				return funcRetVal;
			}

			/// <summary>
			/// Holds the most recently read event. When a read fails, for example with NO_EVENT,
			/// the fields keep their earlier values.
			/// </summary>
			public class clsEvent
			{
				private int vHandle;
				public ushort Port;
				public ushort Number;
				public ushort EventCode;
				public eEventInstance Instance;
				public eEventMode Mode;
				public eEventType Type;
				public bool PDValid;
				public bool LocalGenerated;

				internal clsEvent(int Handle)
				{
					Port = 0;
					Number = 0;
					EventCode = 0;
					Instance = eEventInstance.Unknown;
					Mode = (eEventMode)0;
					Type = (eEventType)0;
					PDValid = false;
					LocalGenerated = false;
					vHandle = Handle;
				}

				/// <summary>
				/// On success, copies the event fields and sets only State.EventAvailable, from bit
				/// 0x04 of the returned state byte; the other State fields are left as they were.
				/// State must not be null when the read succeeds. LocalGenerated and PDValid are
				/// true only when the native value is exactly 1.
				/// </summary>
				public eError IOL_ReadEvent(ref clsDeviceState State)
				{
					clsTMGIOLUSBIF20_DLL.TEvent objEvent = new clsTMGIOLUSBIF20_DLL.TEvent();
					uint state = 0;
					int retVal = clsTMGIOLUSBIF20_DLL.IOL_ReadEvent(vHandle, ref objEvent, ref state);
					if (retVal == 0)
					{
						Port = objEvent.Port;
						EventCode = objEvent.EventCode;
						Instance = (eEventInstance)objEvent.Instance;
						LocalGenerated = objEvent.LocalGenerated == 1;
						Mode = (eEventMode)objEvent.Mode;
						Number = objEvent.Number;
						PDValid = objEvent.PDValid == 1;
						Type = (eEventType)objEvent.Type;

						//DeviceState
						clsDeviceState dsState = new clsDeviceState((byte)state);
						State.EventAvailable = dsState.EventAvailable;
					}
					return (eError)retVal;
				}
			}

			public class clsTransparentMode
			{
				/// <summary>
				/// These are bit flags that are ORed into TransmissionFlags. The zero-valued ones
				/// name the setting that applies when the paired bit is clear; 7-bit, for example,
				/// is simply the absence of TRANSFLAGS_8BIT.
				/// </summary>
				public const byte TRANSFLAGS_7BIT = 0;
				public const byte TRANSFLAGS_8BIT = 1;
				public const byte TRANSFLAGS_NOPARITY = 0;
				public const byte TRANSFLAGS_ODDPARITY = 2;
				public const byte TRANSFLAGS_EVENPARITY = 6;
				public const byte TRANSFLAGS_MSBFIRST = 0;
				public const byte TRANSFLAGS_LSBFIRST = 8;
				public const byte TRANSFLAGS_SENDRETURN = 0;
				public const byte TRANSFLAGS_DONTSENDRETURN = 16;
				public const byte TRANSFLAGS_ECHO = 32;
				public const byte TRANSFLAGS_NOPOWERATEND = 32;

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
				/// <summary>
				/// Activate copies exactly 16 StartPattern bytes and 32 ReturnPattern bytes, so
				/// replacing these arrays with shorter ones makes Activate throw.
				/// </summary>
				public byte[] StartPattern = new byte[16];
				public byte[] ReturnPattern = new byte[32];
				/// <summary>
				/// Port 0 selects the native overload without a port argument; any other value is
				/// passed explicitly.
				/// </summary>
				public uint Port;
				private int vHandle;

				/// <summary>
				/// Copies every field into the native parameter structure, whose pattern arrays are
				/// one byte longer (17 and 33) with the last byte left at 0. StartPatternLength and
				/// ReturnPatternLength are passed as set and are not checked against the arrays.
				/// </summary>
				public eError Activate()
                {
					eError funcRetVal;
					clsTMGIOLUSBIF20_DLL.TTransparentParameter objTransParam = new clsTMGIOLUSBIF20_DLL.TTransparentParameter();

					objTransParam.TPowerDown1 = TPowerDown1;
					objTransParam.TRecover1 = TRecover1;
					objTransParam.InitiateWakeup = InitiateWakeup;
					objTransParam.TWakeup = TWakeup;
					objTransParam.TransmissionFlags = TransmissionFlags;
					objTransParam.Baudrate = Baudrate;
					objTransParam.StartPatternLength = StartPatternLength;
					objTransParam.TMinWait = TMinWait;
					objTransParam.TWaitReturn = TWaitReturn;
					objTransParam.ReturnPatternLength = ReturnPatternLength;
					objTransParam.TPowerDown2 = TPowerDown2;
					objTransParam.StartPattern = new byte[17];
					objTransParam.ReturnPattern = new byte[33];

					int indexStartPattern = default;
					do
					{
						objTransParam.StartPattern[indexStartPattern] = StartPattern[indexStartPattern];
						indexStartPattern = indexStartPattern + 1;
					}
					while (indexStartPattern <= 15);
					int indexReturnPattern = default;
					do
					{
						objTransParam.ReturnPattern[indexReturnPattern] = ReturnPattern[indexReturnPattern];
						indexReturnPattern = indexReturnPattern + 1;
					}
					while (indexReturnPattern <= 31);

					int errVal;
					if (Port == 0u)
					{
						errVal = clsTMGIOLUSBIF20_DLL.IOL_SetTransparentMode(vHandle, ref objTransParam);
					}
					else
					{
						errVal = clsTMGIOLUSBIF20_DLL.IOL_SetTransparentMode(vHandle, Port, ref objTransParam);
					}
					funcRetVal = (eError)errVal;
					return funcRetVal;
				}

				/// <summary>
				/// The defaults give TransmissionFlags 1|8|16 = 25 (8-bit, LSB first, no return
				/// sent) at 38400 baud, a StartPatternLength of 0 and a ReturnPatternLength of 32,
				/// which is the full ReturnPattern size.
				/// </summary>
				public clsTransparentMode(int Handle)
				{
					StartPattern = new byte[16];
					ReturnPattern = new byte[32];

					vHandle = Handle;
					TPowerDown1 = 0;
					TRecover1 = 0;
					InitiateWakeup = 0;
					TWakeup = 0;
					TransmissionFlags = TRANSFLAGS_8BIT | TRANSFLAGS_LSBFIRST | TRANSFLAGS_DONTSENDRETURN;
					Baudrate = 38400U;
					StartPatternLength = 0;
					TMinWait = 0;
					TWaitReturn = 0;
					ReturnPatternLength = 32;
					Port = 0;
					ReturnPattern = new byte[32];
					StartPattern = new byte[16];
				}
			}

			/// <summary>
			/// Holds 15 customer-data bytes plus a checksum byte, all starting at 255 until Read
			/// replaces them.
			/// </summary>
			public class ClsCustomerData
			{
				public byte[] CustomerData;
				public byte Checksum;
				private int vHandle;

				public ClsCustomerData(int Handle)
				{
					CustomerData = new byte[15];
					vHandle = Handle;
					CustomerData = new byte[15];
					CustomerData[0] = 255;
					CustomerData[1] = 255;
					CustomerData[2] = 255;
					CustomerData[3] = 255;
					CustomerData[4] = 255;
					CustomerData[5] = 255;
					CustomerData[6] = 255;
					CustomerData[7] = 255;
					CustomerData[8] = 255;
					CustomerData[9] = 255;
					CustomerData[10] = 255;
					CustomerData[11] = 255;
					CustomerData[12] = 255;
					CustomerData[13] = 255;
					CustomerData[14] = 255;
					Checksum = 255;
				}

				/// <summary>
				/// Native data is 16 bytes: bytes 0..14 go to CustomerData and byte 15 to Checksum,
				/// but only when the call succeeds. The raw native int is returned, not an eError.
				/// </summary>
				public int Read()
				{
					clsTMGIOLUSBIF20_DLL.TCustomerData objCustomerData = new clsTMGIOLUSBIF20_DLL.TCustomerData();
					objCustomerData.Data = new byte[16];
					int retVal = clsTMGIOLUSBIF20_DLL.IOL_GetCustomerData(vHandle, ref objCustomerData);
					if (retVal == 0)
					{
						int index = default;
						do
						{
							CustomerData[index] = objCustomerData.Data[index];
							index = index + 1;
						}
						while (index <= 14);
						Checksum = objCustomerData.Data[15];
					}

					return retVal;
				}

				/// <summary>
				/// Sends CustomerData[0..14] with byte 15 forced to 0, so the Checksum field is
				/// never sent. CustomerData must hold at least 15 bytes.
				/// </summary>
				public int Write()
				{
					clsTMGIOLUSBIF20_DLL.TCustomerData objCustomerData = new clsTMGIOLUSBIF20_DLL.TCustomerData();
					objCustomerData.Data = new byte[16];
					int index = default;
					do
					{
						objCustomerData.Data[index] = CustomerData[index];
						index = index + 1;
					}
					while (index <= 14);
					objCustomerData.Data[15] = 0;

					int retVal = clsTMGIOLUSBIF20_DLL.IOL_SetCustomerData(vHandle, ref objCustomerData);

					return retVal;
				}
			}

			/// <summary>
			/// Each method passes the master handle straight to the matching native logging call
			/// and returns its code as eError.
			/// </summary>
			public class clsDataLogging
			{
				private int vHandle;

				public clsDataLogging(int Handle)
				{
					vHandle = Handle;
				}

				/// <summary>
				/// SampleTime is passed by reference, so after the call it holds whatever the
				/// native side leaves in it.
				/// </summary>
				public eError IOL_StartDataLoggingInBuffer(uint Port, uint LoggingMode, ref uint SampleTime)
				{
					int retVal = clsTMGIOLUSBIF20_DLL.IOL_StartDataLoggingInBuffer(vHandle, Port, 1000000U, LoggingMode, ref SampleTime);
					return (eError)retVal;
				}

				public eError IOL_StopDataLogging()
				{
					int retVal = clsTMGIOLUSBIF20_DLL.IOL_StopDataLogging(vHandle);
					return (eError)retVal;
				}

				/// <summary>
				/// Data must not be null, but its contents are only replaced. The native buffer
				/// holds 10001 bytes, and eventCount goes in as a capacity of 10000. On success the
				/// returned eventCount is used as the number of bytes to copy into a new Data array
				/// of exactly that length. Status is passed through by reference.
				/// </summary>
				public eError IOL_ReadLoggingBuffer(ref byte[] Data, ref uint Status)
				{
					if (Data == null)
						return eError.WRONG_PARAMETER;

					clsTMGIOLUSBIF20_DLL.TLogginData objLoggingData = new clsTMGIOLUSBIF20_DLL.TLogginData();

					objLoggingData.LoggingData = new byte[10000 + 1];
					int indexInitArray = default;
					do
					{
						// Prefills the first 11 buffer bytes with 0..10 before the native call;
						// the remaining bytes stay zero.
						objLoggingData.LoggingData[indexInitArray] = (byte)indexInitArray;
						indexInitArray = (byte)(indexInitArray + 1);
					}
					while (indexInitArray <= 10);

					uint eventCount = 10000U;

					int errVal = clsTMGIOLUSBIF20_DLL.IOL_ReadLoggingBuffer(vHandle, ref eventCount, ref objLoggingData, ref Status);
					if (errVal == 0)
					{
						// An eventCount of 0 gives ((int)(0 - 1L)) + 1 = 0, an empty array; 37
						// gives 37 bytes.
						Data = new byte[((int)(eventCount - 1L)) + 1];
						Array.Copy(objLoggingData.LoggingData, Data, (long)eventCount);
					}

					return (eError)errVal;
				}

				public class clsLoggingEntry
				{
					public byte Port;
					public bool InputsValid;
					public byte[] InData;
					public byte[] OutData;
				}

				/// <summary>
				/// Splits a logging buffer into entries. Each record is a port byte, an input
				/// length byte N, N-1 input bytes, a status byte (0 means the inputs are valid), an
				/// output length byte M, and M output bytes. Null Data, or any read past the end,
				/// returns null; an empty array returns an empty result.
				/// </summary>
				public clsLoggingEntry[] IOL_AnalyzeLoggingBuffer(ref byte[] Data)
				{
                    if (Data != null)
                    {
                        clsLoggingEntry[] arrLoggingEntry = new clsLoggingEntry[0];

                        int index = 0;
                        try
                        {
							while (index < Data.Length)
                            {
								arrLoggingEntry = (clsLoggingEntry[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(arrLoggingEntry, new clsLoggingEntry[arrLoggingEntry.Length + 1]);
								arrLoggingEntry[arrLoggingEntry.Length - 1] = new clsLoggingEntry();
								clsLoggingEntry objLastEntry = arrLoggingEntry[arrLoggingEntry.Length - 1];

                                objLastEntry.Port = Data[index];
								index = index + 1;
                                // Input length is N-1; a length byte of 0 makes the size -1, which
                                // throws and ends in null.
                                objLastEntry.InData = new byte[Data[index] - 2 + 1];
								index = index + 1;
                                // The index now points to the first input byte, so index + N - 1
                                // is the status byte after the N-1 inputs; with N=3, for example,
                                // the inputs are at index and index+1 and the status is at
                                // index+2.
                                objLastEntry.InputsValid = Data[index + Data[index - 1] - 1] == 0;
                                for (int dataByte = 0; dataByte <= objLastEntry.InData.Length - 1; dataByte++)
                                {
                                    objLastEntry.InData[dataByte] = Data[index];
									index = index + 1;
                                }
								// Skips the status byte that was already checked above.
								index = index + 1;
                                objLastEntry.OutData = new byte[Data[index]];
								index = index + 1;
                                for (int dataByte = 0; dataByte <= objLastEntry.OutData.Length - 1; dataByte++)
                                {
                                    objLastEntry.OutData[dataByte] = Data[index];
									index = index + 1;
                                }
                                objLastEntry = null;
                            }
							return arrLoggingEntry;
                        }
                        catch (Exception ex)
                        {
							return null;
                        }
                    }
					return null;
				}
			}
		}

		/// <summary>
		/// One per master port, built by IOL_Create with port number 0 or 1. Every native call here
		/// passes the master handle and that port number.
		/// </summary>
		public class clsPort
		{
			private UInt32 vPort;
			private int vHandle;
			public clsDeviceState DeviceState;

			public ClsPortProcessData Inputs;

			public ClsPortProcessData Outputs;

			public clsPortConfiguration Configuration;

			public clsMode Mode;

			public clsFirmwareUpdate FirmwareUpdate;

			/// <summary>
			/// Inputs and Outputs start with Length 0 and zeroed 33-byte Data, and DeviceState
			/// starts decoded from 0, which means UNKNOWN.
			/// </summary>
			internal clsPort(int Handle, UInt32 Port)
			{
				vPort = Port;
				vHandle = Handle;
				Configuration = new clsPortConfiguration(vHandle, vPort);
				FirmwareUpdate = new clsFirmwareUpdate(vHandle, vPort);
				Mode = new clsMode(vHandle, vPort);
				Inputs = new ClsPortProcessData();
				Inputs.Length = 0;
				Outputs = new ClsPortProcessData();
				Outputs.Length = 0;
				DeviceState = new clsDeviceState(0);
			}

			/// <summary>
			/// A configuration that the caller edits; nothing reaches the device until
			/// IOL_SetPortConfig or Deactivate is called.
			/// </summary>
			public class clsPortConfiguration
			{
				private UInt32 vPort;
				private int vHandle;
				public eModeDetails ModeDetails;
				public eConfiguredMode ConfiguredMode;
				public eConfiguredRevisionId ConfiguredRevisionId;
				public eDSConfigure DSConfigure;
				public eInspectionLevel InspectionLevel;
				public int VendorID;
				public int DeviceID;
				public string SerialNumber;
				public int InputLength;
				public int OutputLength;
				public eIECType IECType;

				/// <summary>
				/// These defaults match Clear, so the two must be kept the same.
				/// </summary>
				internal clsPortConfiguration(int Handle, UInt32 Port)
				{
					ModeDetails = eModeDetails.NORMAL;
					ConfiguredMode = eConfiguredMode.NC;
					ConfiguredRevisionId = eConfiguredRevisionId.V11;
					DSConfigure = eDSConfigure.DISABLED;
					InspectionLevel = eInspectionLevel.NONE;
					VendorID = 0;
					DeviceID = 0;
					SerialNumber = "";
					InputLength = 32;
					OutputLength = 32;
					IECType = eIECType.IEC_TYPE_1;

					vPort = Port;
					vHandle = Handle;
				}

				public void Clear()
				{
					ModeDetails = eModeDetails.NORMAL;
					ConfiguredMode = eConfiguredMode.NC;
					ConfiguredRevisionId = eConfiguredRevisionId.V11;
					DSConfigure = eDSConfigure.DISABLED;
					InspectionLevel = eInspectionLevel.NONE;
					VendorID = 0;
					DeviceID = 0;
					SerialNumber = "";
					InputLength = 32;
					OutputLength = 32;
					IECType = eIECType.IEC_TYPE_1;
				}

				/// <summary>
				/// Clear sets ConfiguredMode to NC, so the deactivate step inside IOL_SetPortConfig
				/// is skipped and only one native call is made. This also wipes every setting held
				/// in this object.
				/// </summary>
				public eError Deactivate()
				{
					Clear();
					eError errVal = IOL_SetPortConfig();
					return errVal;
				}

                /// <summary>
                /// When the target mode is not NC, a fresh object first sends an NC configuration,
                /// so this object's values survive; if that step fails, its error is returned and
                /// the real configuration is not sent.
                /// </summary>
                public eError IOL_SetPortConfig()
                {
                    eError errVal;
					//if Port is not deactivate, deactivate port before activate port
					//New Port Configuration assumes that the port is deactivated
                    if (ConfiguredMode != eConfiguredMode.NC)
                    {
                        clsPortConfiguration objPortConfigDeactivate = new clsPortConfiguration(vHandle, vPort);
                        errVal = objPortConfigDeactivate.Deactivate();
                        if (errVal != eError.OK)
						return errVal;
                    }

                    clsTMGIOLUSBIF20_DLL.TPortConfiguration objPortConfig = new clsTMGIOLUSBIF20_DLL.TPortConfiguration();
                    // Mode details and IEC type are added into one byte because their enum values
                    // sit in different bits; OUTPUT_HIGHSIDE 0x80 plus IEC_TYPE_2 0x04, for
                    // example, gives 0x84.
                    objPortConfig.PortModeDetails = unchecked((byte)((byte)ModeDetails + (byte)IECType));
                    objPortConfig.TargetMode = (byte)ConfiguredMode;
                    objPortConfig.CRID = (byte)ConfiguredRevisionId;
                    objPortConfig.InspectionLevel = (byte)InspectionLevel;
                    objPortConfig.DSConfigure = (byte)DSConfigure;
                    objPortConfig.VendorID = new byte[1 + 1];
                    // VendorID is sent as 2 bytes, high byte first; 0x012A becomes 01 2A.
                    objPortConfig.VendorID[0] = (byte)(VendorID / 256);
                    objPortConfig.VendorID[1] = (byte)(VendorID % 256);
                    objPortConfig.DeviceID = new byte[2 + 1];
                    // DeviceID is sent as 3 bytes, high byte first; 0x123456 becomes 12 34 56, and
                    // bits above 24 are lost in the byte casts.
                    objPortConfig.DeviceID[0] = (byte)(DeviceID / 256 / 256);
                    objPortConfig.DeviceID[1] = (byte)((DeviceID / 256) % 256);
                    objPortConfig.DeviceID[2] = (byte)(DeviceID % 256);
                    objPortConfig.SerialNumber = new byte[16 + 1];
                    int indexArray = default;
                    do
                    {
                        objPortConfig.SerialNumber[indexArray] = 0;
                        indexArray = indexArray + 1;
                    }
                    while (indexArray <= 15);

                    //SerialNumber Umwandeln in Byte Array
                    byte[] SNbytes = System.Text.Encoding.UTF8.GetBytes(SerialNumber);
                    // The serial number is sent as UTF-8 and cut to its first 16 bytes, not
                    // characters, with the rest of the buffer left at 0.
                    if (SNbytes.Length > 0)
                    {
                        int SerialNrLength = (int)SNbytes.Length;
                        for (int i = 0; i <= SerialNrLength - 1; i++)
                        {
                            if (i < 16) objPortConfig.SerialNumber[i] = SNbytes[i];
                        }
                    }

                    // Each length is cast to a byte, so values above 255 wrap.
                    objPortConfig.InputLength = (byte)InputLength;
                    objPortConfig.OutputLength = (byte)OutputLength;

                    int retVal = clsTMGIOLUSBIF20_DLL.IOL_SetPortConfig(vHandle, vPort, ref objPortConfig);
                    return (eError)retVal;
                }
            }

            /// <summary>
            /// Sends the command's enum value unchanged as the native command code for this port.
            /// </summary>
            public eError IOL_SetCommand(eCommand Command)
            {
                uint cmd = (uint)Command;
                int retVal = clsTMGIOLUSBIF20_DLL.IOL_SetCommand(vHandle, vPort, cmd);
                return (eError)retVal;
            }

            public eError IOL_DS_Command(eDSCommand DSCommand)
            {
                int retVal = clsTMGIOLUSBIF20_DLL.IOL_DS_Command(vHandle, vPort, (uint)DSCommand);
                return (eError)retVal;
            }

            /// <summary>
            /// Reads the current outputs back into Outputs.Data, up to DataLength bytes.
            /// Outputs.Length is then set from the direct parameter page's output length, rounded
            /// up to whole bytes, so IOL_GetMode should have run first. Any exception becomes
            /// INTERNAL_ERROR.
            /// </summary>
            public eError IOL_ReadOutputs()
            {
                try
                {
                    clsTMGIOLUSBIF20_DLL.TProcessData tProcessData;
                    tProcessData.ProcessData = new byte[32];
                    uint DataLength = 32;
                    uint DeviceState = 0;
                    int retVal = clsTMGIOLUSBIF20_DLL.IOL_ReadOutputs(vHandle, vPort, ref tProcessData, ref DataLength, ref DeviceState);
                    if (retVal == 0)
                    {
                        if (DataLength > 0)
                        {
                            for (int i = 0; i <= (int)DataLength - 1; i++)
                                Outputs.Data[i] = tProcessData.ProcessData[i];
                        }
                        if (Mode != null)
                            if (Mode.DirectParameterPage1 != null)
                                Outputs.Length = (byte)((Mode.DirectParameterPage1.PDOutLength() + 7) / 8);
                        this.DeviceState = new clsDeviceState((byte)DeviceState);
                    }
                    return (eError)retVal;
                }
                catch (Exception ex)
                {
                    return eError.INTERNAL_ERROR;
                }

            }

            /// <summary>
            /// On success, copies DataLength bytes and sets Inputs.Length to DataLength; the bytes
            /// beyond it are not cleared.
            /// </summary>
            public eError IOL_ReadInputs()
            {
                clsTMGIOLUSBIF20_DLL.TProcessData objProcessData = new clsTMGIOLUSBIF20_DLL.TProcessData();
                objProcessData.ProcessData = new byte[32 + 1];
                uint DataLength = 32;
                uint DeviceState = 0;
                int retVal = clsTMGIOLUSBIF20_DLL.IOL_ReadInputs(vHandle, vPort, ref objProcessData, ref DataLength, ref DeviceState);
                if (retVal == 0)
                {
                    for (int i = 0; i <= (int)DataLength - 1; i++)
                        Inputs.Data[i] = objProcessData.ProcessData[i];
                    this.DeviceState = new clsDeviceState((byte)DeviceState);
                    Inputs.Length = (byte)DataLength;
                }
                return (eError)retVal;
            }

            /// <summary>
            /// When Data has at least 32 elements (the default is 33), all 32 bytes are sent and
            /// Outputs.Length is ignored; only a shorter Data limits the copy to Length. The native
            /// call is always told 32 bytes, and any bytes not copied are 0.
            /// </summary>
            public eError IOL_WriteOutputs()
            {
                clsTMGIOLUSBIF20_DLL.TProcessData objProcessData;
                objProcessData.ProcessData = new byte[32 + 1];
                int length = 32;
                if (Information.IsNothing(Outputs.Data))
                    length = 0;
                else
                {
                    if (Outputs.Data.Length < 32) length = Outputs.Length;
                }
                if (length > 0)
                {
                    for (int i = 0; i <= length - 1; i++)
                        objProcessData.ProcessData[i] = Outputs.Data[i];
                }
                uint DataLength = 32;
                int retVal = clsTMGIOLUSBIF20_DLL.IOL_WriteOutputs(vHandle, vPort, ref objProcessData, DataLength);
                return (eError)retVal;
            }

			/// <summary>
			/// Chooses the outputs the same way as IOL_WriteOutputs, then writes outputs and reads
			/// inputs in one native call. Inputs, Inputs.Length and DeviceState are updated only on
			/// success.
			/// </summary>
			public eError IOL_TransferProcessData()
            {
				clsTMGIOLUSBIF20_DLL.TProcessData objInput = new clsTMGIOLUSBIF20_DLL.TProcessData();
                objInput.ProcessData = new byte[32 + 1];
                uint InputLength = 32;
                uint DeviceState = 0;

                clsTMGIOLUSBIF20_DLL.TProcessData objOutput;
                objOutput.ProcessData = new byte[32];
                int outputLength = 32;
                if (Information.IsNothing(Outputs.Data))
                    outputLength = 0;
                else
                {
                    if (Outputs.Data.Length < 32) outputLength = Outputs.Length;
                }
                if (outputLength > 0)
                {
                    for (int i = 0; i <= outputLength - 1; i++)
                        objOutput.ProcessData[i] = Outputs.Data[i];
                }
                uint OutputLength = 32;
                int retVal = clsTMGIOLUSBIF20_DLL.IOL_TransferProcessData(vHandle, vPort, ref objOutput, OutputLength, ref objInput, ref InputLength,
                                                                          ref DeviceState);

                if (retVal == 0)
                {
                    //Input bytes kopieren bis zur empfangenen Input-Länge
                    for (int i = 0; i <= (int)InputLength - 1; i++)
                        Inputs.Data[i] = objInput.ProcessData[i];
                    this.DeviceState = new clsDeviceState((byte)DeviceState);
                    Inputs.Length = (byte)InputLength;
                }

                return (eError)retVal;
            }

			/// <summary>
			/// Index and subindex are cast to ushort and byte. data is replaced only on success
			/// with a nonzero length, otherwise it is left as passed in. ErrorCode is always set to
			/// ErrorCode*256 + AdditionalCode; 0x80 and 0x11, for example, give 0x8011.
			/// </summary>
			public eError IOL_ReadReq(int Index, int subindex, ref byte[] data, ref int ErrorCode)
            {
				clsTMGIOLUSBIF20_DLL.TParameter objGetParam = new clsTMGIOLUSBIF20_DLL.TParameter();
                objGetParam.Index = (ushort)Index;
                objGetParam.SubIndex = (byte)subindex;

                int retVal = clsTMGIOLUSBIF20_DLL.IOL_ReadReq(vHandle, vPort, ref objGetParam);
                if (retVal == 0)
                {
                    if (objGetParam.Length > 0)
                    {
                        data = new byte[objGetParam.Length];
                        for (int i = 0; i <= objGetParam.Length - 1; i++)
                            data[i] = objGetParam.Result[i];
                    }
                }
                ErrorCode = objGetParam.ErrorCode * 256 + objGetParam.AdditionalCode;
                return (eError)retVal;
            }

            /// <summary>
            /// data must not be null, and more than 256 bytes overflows the Result buffer and
            /// throws. ErrorCode is combined the same way as in IOL_ReadReq.
            /// </summary>
            public eError IOL_WriteReq(int Index, int subindex, ref byte[] data, ref int ErrorCode)
            {
                clsTMGIOLUSBIF20_DLL.TParameter objPutParam = new clsTMGIOLUSBIF20_DLL.TParameter();
                objPutParam.Index = (ushort)Index;
                objPutParam.SubIndex = (byte)subindex;
                objPutParam.Length = (byte)data.Length;
                objPutParam.Result = new byte[255 + 1];
                for (int i = 0; i <= data.Length - 1; i++)
                    objPutParam.Result[i] = data[i];
                int retVal = clsTMGIOLUSBIF20_DLL.IOL_WriteReq(vHandle, vPort, ref objPutParam);
                ErrorCode = objPutParam.ErrorCode * 256 + objPutParam.AdditionalCode;
                return (eError)retVal;
            }

            public class clsMode
            {
                /// <summary>
                /// Decodes the raw direct parameter page bytes, which IOL_GetMode fills; every
                /// accessor reads Bytes directly.
                /// </summary>
                public class clsDirectParameterPage1
                {
                    public byte[] Bytes;

                    /// <summary>
                    /// The top two bits pick a time base and an offset, and the low six bits are
                    /// the multiplier. 0x48 (01 001000), for example, gives 6400 + 400*8 = 9600.
                    /// </summary>
                    private int GetCycleTime(byte DPP2)
                    {
                        int timeBase = 0;
                        int offset = 0;
                        switch ((byte)(DPP2 >> 6))
                        {
                            case 0:
                                {
                                    timeBase = 100;
                                    offset = 0;
                                    break;
                                }
                            case 1:
                                {
                                    timeBase = 400;
                                    offset = 6400;
                                    break;
                                }
                            case 2:
                                {
                                    timeBase = 1600;
                                    offset = 32000;
                                    break;
                                }
                            case 3:
                                {
                                    timeBase = 6400;
                                    offset = 134400;
                                    break;
                                }
                        }

                        return offset + timeBase * (DPP2 & 0x3F);
                    }

                    public int MasterCycleTime()
                    {
                        return GetCycleTime(Bytes[1]);
                    }

                    public int MinCycleTime()
                    {
                        return GetCycleTime(Bytes[2]);
                    }

                    public byte MSequenceCapability()
                    {
                        return Bytes[3];
                    }

                    /// <summary>
                    /// 0x11 maps to V11; any other value, not just 0x10, maps to V10.
                    /// </summary>
                    public eConfiguredRevisionId RevisionId()
                    {
                        switch (Bytes[4])
                        {
                            case 0x10:
                                {
                                    return eConfiguredRevisionId.V10;
                                }
                            case 0x11:
                                {
                                    return eConfiguredRevisionId.V11;
                                }
                        }
                        return eConfiguredRevisionId.V10;
                    }

                    //PD Input Länge
                    public int PDInLength()
                    {
                        // The low five bits hold n. With bit 0x80 set the result is (n+1)*8, so
                        // 0x83 gives 32; otherwise it is n itself. IOL_ReadOutputs treats the
                        // result as a bit count.
                        int length = Bytes[5] & 0x1F;
                        if ((Bytes[5] & 0x80) > 0)
                            return (length + 1) * 8;
                        else
                            return length;
                    }

                    public bool SIOModeSupported()
                    {
                        return (Bytes[5] & 0x40) > 0;
                    }

                    public int PDOutLength()
                    {
                        int length = Bytes[6] & 0x1F;
                        if ((Bytes[6] & 0x80) > 0)
                            return (length + 1) * 8;
                        else
                            return length;
                    }

                    public int VendorId()
                    {
                        // Both IDs are read high byte first, matching the order IOL_SetPortConfig
                        // uses when sending them.
                        return Bytes[7] * 256 + Bytes[8];
                    }

                    public int DeviceId()
                    {
                        return Bytes[9] * 256 * 256 + Bytes[10] * 256 + Bytes[11];
                    }

                    public clsDirectParameterPage1()
                    {
                        Bytes = new byte[16 + 1];
                    }
                }

                private UInt32 vPort;
                private int vHandle;
                public clsDirectParameterPage1 DirectParameterPage1;
                public eMode ActualMode;
                public clsDeviceState DeviceState;
                public eCOM CurrentBaudrate;

                internal clsMode(int Handle, UInt32 Port)
                {
                    DirectParameterPage1 = new clsDirectParameterPage1();
                    DeviceState = new clsDeviceState(0);
                    vPort = Port;
                    vHandle = Handle;
                }

                /// <summary>
                /// Overwrites every field whatever retVal is. The page bytes are replaced by the
                /// native array reference itself, so accessors then depend on its length.
                /// </summary>
                public eError IOL_GetMode(bool OnlyStatus)
                {
                    clsTMGIOLUSBIF20_DLL.TInfoEx objInfo = new clsTMGIOLUSBIF20_DLL.TInfoEx();
                    int retVal = clsTMGIOLUSBIF20_DLL.IOL_GetModeEx(vHandle, vPort, ref objInfo, OnlyStatus);
                    DirectParameterPage1.Bytes = objInfo.DirectParameterPage;
                    ActualMode = (eMode)objInfo.ActualMode;
                    DeviceState = new clsDeviceState(objInfo.DeviceStatus);
                    CurrentBaudrate = (eCOM)objInfo.CurrentBaudrate;
                    return (eError)retVal;
                }
            }

            /// <summary>
            /// Wraps the native firmware-update calls for one port. Each call copies the native
            /// state into the caller's objects when those are non-null and returns the native code
            /// as eFwUpdateReturnValue.
            /// </summary>
            public class clsFirmwareUpdate
            {
                private UInt32 vPort;
                private int vHandle;

                internal clsFirmwareUpdate(int Handle, UInt32 Port)
                {
                    vPort = Port;
                    vHandle = Handle;
                }

                /// <summary>
                /// Collects characters up to the first NUL; a null array gives "".
                /// </summary>
                private string GetString(ref char[] CHRS)
                {
                    string funcRetVal = "";
                    if (!Information.IsNothing(CHRS))
                    {
                        foreach (char CHR in CHRS)
                        {
                            if (Strings.Asc(CHR) == 0)
                            {
                                break;
                            }
                            funcRetVal = funcRetVal + Conversions.ToString(CHR);
                        }
                    }
                    return funcRetVal;
                }

                /// <summary>
                /// Copies every status field, nested blob status included; a null target is skipped
                /// silently.
                /// </summary>
                private void copyStatus(ref clsTMGIOLUSBIF20_DLL.TFWUpdateState updatestate, ref clsFwUpdateStatus FWUpdateState)
                {
                    if (!Information.IsNothing(FWUpdateState))
                    {
                        FWUpdateState.blobReturnValue = (eBlobReturnValue)updatestate.blobReturnValue;
                        FWUpdateState.additionalCode = updatestate.additionalCode;
                        FWUpdateState.BlobStatus.additionalCode = updatestate.BlobStatus.additionalCode;
                        FWUpdateState.BlobStatus.dllReturnValue = (eError)updatestate.BlobStatus.dllReturnValue;
                        FWUpdateState.BlobStatus.executedState = (eBlobState)updatestate.BlobStatus.executedState;
                        FWUpdateState.BlobStatus.nextState = (eBlobState)updatestate.BlobStatus.nextState;
                        FWUpdateState.BlobStatus.PercentComplete = updatestate.BlobStatus.PercentComplete;
                        FWUpdateState.BlobStatus.Position = updatestate.BlobStatus.Position;
                        FWUpdateState.dllReturnValue = (eError)updatestate.dllReturnValue;
                        FWUpdateState.errorCode = updatestate.errorCode;
                        FWUpdateState.executedState = (eFwUpdateState)updatestate.executedState;
                        FWUpdateState.nextState = (eFwUpdateState)updatestate.nextState;
                    }
                }

                /// <summary>
                /// A nonzero password flag becomes true; a null target is skipped.
                /// </summary>
                private void copyInfo(ref clsTMGIOLUSBIF20_DLL.TFwUpdateInfo updateinfo, ref clsFwUpdateInfo FWUpdateInfo)
                {
                    if (!Information.IsNothing(FWUpdateInfo))
                    {
                        FWUpdateInfo.fwLength = updateinfo.fwLength;
                        FWUpdateInfo.fwPasswordRequired = Conversions.ToBoolean(Interaction.IIf(updateinfo.fwPasswordRequired == 0, false, true));
                        FWUpdateInfo.hwKey = GetString(ref updateinfo.hwKey);
                        FWUpdateInfo.vendorID = updateinfo.vendorID;
                    }
                }

                public eFwUpdateReturnValue Abort(ref clsFwUpdateStatus FWUpdateState)
                {
                    clsTMGIOLUSBIF20_DLL.TFWUpdateState updatestate = new clsTMGIOLUSBIF20_DLL.TFWUpdateState();

                    int retVal = clsTMGIOLUSBIF20_DLL.IOL_FwUpdateAbort(vHandle, ref updatestate);

                    copyStatus(ref updatestate, ref FWUpdateState);

                    return (eFwUpdateReturnValue)retVal;
                }

                /// <summary>
                /// The state structure is prefilled with fixed values before the call, and whatever
                /// it holds afterwards is copied to FWUpdateState along with the update info.
                /// </summary>
                public eFwUpdateReturnValue StartByMetafile(string Filename, ref clsFwUpdateInfo FwUpdateInfo, ref clsFwUpdateStatus FWUpdateState)
                {

                    clsTMGIOLUSBIF20_DLL.TFwUpdateInfo updateinfo = new clsTMGIOLUSBIF20_DLL.TFwUpdateInfo();

                    clsTMGIOLUSBIF20_DLL.TFWUpdateState updatestate = new clsTMGIOLUSBIF20_DLL.TFWUpdateState();
                    updatestate.executedState = 1;
                    updatestate.errorCode = 2;
                    updatestate.additionalCode = 3;
                    updatestate.dllReturnValue = -4;
                    updatestate.blobReturnValue = 5555;
                    updatestate.nextState = 6;

                    int retVal = clsTMGIOLUSBIF20_DLL.IOL_FwUpdateStartByMetafile(vHandle, vPort, Filename, ref updateinfo, ref updatestate);

                    copyStatus(ref updatestate, ref FWUpdateState);
                    copyInfo(ref updateinfo, ref FwUpdateInfo);

                    return (eFwUpdateReturnValue)retVal;
                }

                public eFwUpdateReturnValue IOL_FwUpdateContinue(string Password, ref clsFwUpdateStatus FWUpdateState)
                {
                    clsTMGIOLUSBIF20_DLL.TFWUpdateState updatestate = new clsTMGIOLUSBIF20_DLL.TFWUpdateState();

                    int retVal = clsTMGIOLUSBIF20_DLL.IOL_FwUpdateContinue(vHandle, vPort, Password, ref updatestate);

                    copyStatus(ref updatestate, ref FWUpdateState);

                    return (eFwUpdateReturnValue)retVal;
                }
            }
        }

        /// <summary>
        /// Bit 0x80 marks the state as valid, and then the state is Value &amp; 0x13; otherwise it
        /// is UNKNOWN. Bits 0x04 and 0x08 give EventAvailable and PDValid. For example, 0x89 gives
        /// OPERATE with PDValid true, and 0 gives UNKNOWN.
        /// </summary>
        public class clsDeviceState
        {
            public eDeviceState DeviceState;
            public bool EventAvailable;
            public bool PDValid;

            public clsDeviceState(byte Value)
            {
                DeviceState = eDeviceState.UNKNOWN;
                EventAvailable = false;
                PDValid = false;

                if ((Value & 0x80) == 0x80)
                    DeviceState = (eDeviceState)(Value & 0x13);
                else
                    DeviceState = eDeviceState.UNKNOWN;

                EventAvailable = (Value & 0x4) == 0x4;
                PDValid = (Value & 0x8) == 0x8;
            }
        }

        public class ClsUtils
		{
			public ClsUtils()
			{

			}

			/// <summary>
			/// Splits on single spaces and parses each token as hex through Val with an "&amp;H"
			/// prefix; results outside 0..255 become 0. For example, "0A FF 100" gives 10, 255, 0.
			/// Consecutive spaces produce empty tokens.
			/// </summary>
			public byte[] GetBytesFromTextHex(string text)
			{
                string[] arrHex = new string[0];
				while (Strings.InStr(text, " ", CompareMethod.Binary) > 0)
				{
					arrHex = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(arrHex, new string[arrHex.Length + 1]);
					arrHex[arrHex.Length - 1] = Strings.Mid(text, 1, Strings.InStr(text, " ", CompareMethod.Binary) - 1);
					text = Strings.Mid(text, Strings.InStr(text, " ", CompareMethod.Binary) + 1);
				}

				if (Operators.CompareString(text, "", false) != 0)
				{
					arrHex = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(arrHex, new string[arrHex.Length + 1]);
					arrHex[arrHex.Length - 1] = text;
				}
				byte[] funcRetVal = new byte[arrHex.Length];
				for (int i = 0; i <= arrHex.Length - 1; i++)
				{
					int valDec = (int)(Math.Round(Conversion.Val("&H" + arrHex[i])));
					if (valDec > -1 & valDec < 256)
						funcRetVal[i] = (byte)valDec;
					else
                    {
						funcRetVal[i] = 0;
					}
				}
				return funcRetVal;
			}

			public string GetHexStringFromBytes(ref byte[] Bytes)
			{
				string funcRetVal = "";
				if (!Information.IsNothing(Bytes))
				{
					for (int i = 0; i <= Bytes.Length - 1; i++)
					{
						// Each byte becomes two uppercase hex digits, so 10 becomes "0A"; they are
						// joined by single spaces with no trailing space.
						funcRetVal = funcRetVal + Strings.Right("0" + Conversion.Hex(Bytes[i]), 2);
						if (i != Bytes.Length - 1)
							funcRetVal = funcRetVal + " ";
					}
				}
				return funcRetVal;
			}

			/// <summary>
			/// Loops over maxLength bytes whatever the array length, so a maxLength above
			/// Bytes.Length throws. A space follows every byte except index Bytes.Length-1, so four
			/// bytes with maxLength 2 give "01 02 ".
			/// </summary>
			public string GetHexStringFromBytes(ref byte[] Bytes, int maxLength)
			{
				string funcRetVal = "";
				if (!Information.IsNothing(Bytes))
				{
					for (int i = 0; i <= maxLength - 1; i++)
					{
						funcRetVal = funcRetVal + Strings.Right("0" + Conversion.Hex(Bytes[i]), 2);
						if (i != Bytes.Length - 1)
							funcRetVal = funcRetVal + " ";
					}
				}
				return funcRetVal;
			}
		}

        /// <summary>
        /// Managed copy of the native blob status, filled by copyStatus.
        /// </summary>
        public class clsBlobStatus
        {
            public eBlobState executedState;
            public byte errorCode;
            public byte additionalCode;
            public eError dllReturnValue;
            public UInt32 Position;
            public byte PercentComplete;
            public eBlobState nextState;

            public clsBlobStatus()
            {
                executedState = eBlobState.BLOB_STATE_IDLE;
                errorCode = 0;
                additionalCode = 0;
                dllReturnValue = eError.OK;
                Position = 0;
                PercentComplete = 0;
                nextState = eBlobState.BLOB_STATE_IDLE;
            }
        }

        public class clsFwUpdateStatus
        {
            public eFwUpdateState executedState;
            public byte errorCode;
            public byte additionalCode;
            public eError dllReturnValue;
            public eBlobReturnValue blobReturnValue;
            public eFwUpdateState nextState;
            /// <summary>
            /// Created in the constructor so that copyStatus can write the nested fields without a
            /// null check.
            /// </summary>
            public clsBlobStatus BlobStatus;

            public clsFwUpdateStatus()
            {
                BlobStatus = new clsBlobStatus();
                executedState = eFwUpdateState.FWUPDATE_STATE_IDLE;
                errorCode = 0;
                additionalCode = 0;
                dllReturnValue = eError.OK;
                blobReturnValue = eBlobReturnValue.BLOB_RET_OK;
                nextState = eFwUpdateState.FWUPDATE_STATE_IDLE;
            }
        }

        /// <summary>
        /// Filled by copyInfo after StartByMetafile.
        /// </summary>
        public class clsFwUpdateInfo
        {
            public ushort vendorID;
            public bool fwPasswordRequired;
            public string hwKey;
            public uint fwLength;
        }

        public enum eCOM
        {
            COM1 = 1,
            COM2 = 2,
            COM3 = 3
        }

        /// <summary>
        /// Values are passed unchanged to the native set-command call.
        /// </summary>
        public enum eCommand
        {
            FALLBACK = 5,
            PD_OUT_VALID = 6,
            PD_OUT_INVALID = 7,
            RESTART = 9
        }

        public enum eDSCommand
        {
            UPLOAD = 1,
            DOWNLOAD = 2,
            CLEAR = 3
        }

        /// <summary>
        /// ENABLED 0x83 is the bitwise OR of UPLOAD_ENABLED 0x81 and DOWNLOAD_ENABLED 0x82.
        /// </summary>
        public enum eDSConfigure
        {
            DISABLED = 0x00,
            ENABLED = 0x83,
            UPLOAD_ENABLED = 0x81,
            DOWNLOAD_ENABLED = 0x82
        }

        public enum eEventInstance
        {
            Unknown = 0,
            PHL = 1,
            DL = 2,
            AL = 3,
            APP = 4
        }

        public enum eEventMode
        {
            SINGLESHOT = 0x40,
            APPEARS = 0xC0,
            DISAPPEARS = 0x80
        }

        public enum eEventType
        {
            ERR = 0x30,
            WARNING = 0x20,
            MESSAGE = 0x10
        }
        /// <summary>
        /// Negative values are library errors and positive values are stack results. Native ints
        /// are cast straight to this enum, so codes without a name stay as plain numbers.
        /// </summary>
        public enum eError
        {
            RETURN_FIRMWARE_NOT_COMPATIBLE = -16,
            RETURN_FUNCTION_CALLEDFROMCALLBACK = -15,
            RETURN_FUNCTION_DELAYED = -14,
            RETURN_FUNCTION_NOT_IMPLEMENTED = -13,
            RETURN_STATE_CONFLICT = -12,
            WRONG_COMMAND = -11,
            WRONG_PARAMETER = -10,
            WRONG_DEVICE = -9,
            NO_EVENT = -8,
            UNKNOWN_HANDLE = -7,
            UART_TIMEOUT = -6,
            CONNECTION_LOST = -5,
            OUT_OF_MEMORY = -4,
            DEVICE_TIMEOUT = -3,
            DEVICE_NOT_AVAILABLE = -2,
            INTERNAL_ERROR = -1,
            OK = 0,
            RESULT_STATE_CONFLICT = 1,
            RESULT_NOT_SUPPORTED = 2,
            RESULT_SERVICE_PENDING = 3,
            RESULT_WRONG_PARAMETER_STACK = 4
        }
        public enum eMode
        {
            NC = 0x00,
            IOLINK = 0x01,
            SIO_INPUT = 0x03,
            SIO_OUTPUT = 0x04,
            SIO_INOUT = 0x05
        }

        /// <summary>
        /// These bits are added to eIECType in IOL_SetPortConfig, which works because neither set
        /// shares bits with the other.
        /// </summary>
        public enum eModeDetails
        {
            NORMAL = 0x00,
            DIAGNOSTIC_INPUT = 0x01,
            INVERTED_INPUT = 0x02,
            OUTPUT_HIGHSIDE = 0x80,
            OUTPUT_LOWSIDE = 0x40
        }

        public enum eConfiguredMode
        {
            NC = 0x00,
            IOLINK_OPERATE = 0x0C,
            IOLINK_FALLBACK = 0x0D,
            IOLINK_PREOPERATE = 0x0A,
            SIO_INPUT = 0x03,
            SIO_OUTPUT = 0x04,
            SIO_INOUT = 0x05
        }

        public enum eConfiguredRevisionId
        {
            V11 = 0x11,
            V10 = 0x10
        }

        public enum eInspectionLevel
        {
            NONE = 0x00,
            COMPATIBLE = 0x01,
            IDENTICAL = 0x02
        }

        public enum eIECType
        {
            IEC_TYPE_1 = 0x00,
            IEC_TYPE_2 = 0x04
        }

        /// <summary>
        /// UNKNOWN is assigned only when the validity bit is clear; other states come from masking
        /// with 0x13, so combinations such as 0x11 yield unnamed values.
        /// </summary>
        public enum eDeviceState
        {
            UNKNOWN = 0x80,
            LOST = 0x00,
            OPERATE = 0x01,
            PREOPERATE = 0x02,
            VALIDATIONERROR = 0x10
        }

        public enum eBlobReturnValue
        {
            BLOB_RET_OK = 0,
            BLOB_RET_ERROR_ISDU_READ = 2,
            BLOB_RET_ERROR_ISDU_WRITE = 3,
            BLOB_RET_ERROR_STATECONFLICT = 4,
            BLOB_RET_ERROR_CHECKBLOBINFO_FAILED = 5,
            BLOB_RET_ERROR_WRONGCRC = 6,
            BLOB_RET_ERROR_SIZEOVERRUN = 7,
            BLOB_RET_ERROR_STOPPED = 8
        }

        public enum eBlobState
        {
            BLOB_STATE_IDLE = 0,
            BLOB_STATE_PREPARE_DOWNLOAD = 1,
            BLOB_STATE_DOWNLOAD = 2,
            BLOB_STATE_FINALIZE_DOWNLOAD = 3,
            BLOB_STATE_PREPARE_UPLOAD = 4,
            BLOB_STATE_UPLOAD = 5,
            BLOB_STATE_FINALIZE_UPLOAD = 6,
            BLOB_STATE_ERROR = 7
        }

        public enum eFwUpdateReturnValue
        {
            FWUPDATE_RET_OK = 0,
            FWUPDATE_ID_WRONG_VENDORID = 2,
            FWUPDATE_ID_WRONG_REVISION = 3,
            FWUPDATE_ID_WRONG_HWKEY = 4,
            FWUPDATE_ID_WRONG_BOOTSTATUS = 5,
            FWUPDATE_BOOT_MODE_NOT_REACHED = 6,
            FWUPDATE_RET_ACTIVATION_FAILED = 7,
            FWUPDATE_RET_BLOB_ERROR = 8
        }

        public enum eFwUpdateState
        {
            FWUPDATE_STATE_IDLE = 0,
            FWUPDATE_STATE_IDENTIFICATION = 1,
            FWUPDATE_STATE_VERIFICATION = 2,
            FWUPDATE_STATE_PASSWORD = 3,
            FWUPDATE_STATE_SWITCHTOBOOTLOADER = 4,
            FWUPDATE_STATE_WAITREBOOT = 5,
            FWUPDATE_STATE_STARTDOWNLOAD = 6,
            FWUPDATE_STATE_DOWNLOADFIRMWARE = 7,
            FWUPDATE_STATE_ACTIVATENEWFIRMWARE = 8,
            FWUPDATE_STATE_WAITACTIVATE = 9,
            FWUPDATE_STATE_CHECKNEWFIRMWARE = 10,
            FWUPDATE_STATE_ERROR = 11
        }
    }
}
