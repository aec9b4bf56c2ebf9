/*
 * Prompts the user for a password in a dialog and classifies the answer as OK, Cancel, Incorrect
 * or NotAvailable. Each static entry point creates a fresh PasswordRequester, runs it once, and
 * then reads its Result and its bound SecureString. Show hashes the trimmed ASCII text with SHA-1.
 * It then checks the password in one of three ways: against a connected IO-Link device, against
 * the hashes stored on customer areas, or against a fixed hash chosen by program mode.
 * ShowFirmwarePassword sends the untrimmed ASCII bytes to the device and hands back the plain text
 * when the device accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;

using GalraVia.Business.Wpf.Implementation;
using GalraVia.Entities;
using GalraVia.Shared.Enums;

using LanriRen.QUALARO.Shared.Extensions;
using LanriRen.QUALARO.Wpf;
using System.Security.Cryptography;

namespace GalraVia.Wpf.ViewModels
{
    /// <summary>
    /// Adds only the entered password to DialogModel. The static methods create and discard each
    /// instance, so one instance serves exactly one prompt.
    /// </summary>
    public class PasswordRequester : DialogModel
    {
        #region Inner enums

        /// <summary>
        /// OK is pinned to 0, and the others follow implicitly as 1, 2 and 3. NotAvailable arises
        /// only in customer-area mode when the area list is empty.
        /// </summary>
        public enum PasswordRequesterResult
        {
            OK = 0,
            Cancel,
            Incorrect,
            NotAvailable
        }

        /// <summary>
        /// Password is filled only by a successful ShowFirmwarePassword. SelectedCustomerArea is
        /// filled only by a successful customer-area check. In every other outcome both stay null.
        /// </summary>
        public class PasswordRequesterReturnValue
        {
            public PasswordRequesterResult PasswordRequesterResult { get; set; }

            public string Password { get; set; }

            public long? SelectedCustomerArea { get; set; }
        }
        #endregion

        private SecureString _password;
        
        public SecureString Password
        {
            get { return _password; }
            set
            {
                _password = value;
                // Raising the change notification keeps the dialog's binding in step when the
                // password is replaced from code.
                OnPropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// cusomterAreas is read only when programMode is CustomerArea, and it must then be
        /// non-null because Count is taken without a check. A null programMode matches no branch
        /// and ends in the comparison with the initial fixed hash.
        /// </summary>
        public static PasswordRequesterReturnValue Show(GalraVia.Shared.Enums.ProgramMode? programMode, bool isIOLink, bool isDeviceConnected, List<CustomerArea> cusomterAreas)
        {
            PasswordRequesterReturnValue returnValue;

            PasswordRequester vm = new PasswordRequester();
            // Result and Password are read only after this call returns, so they reflect what the
            // user left in the dialog.
            vm.RunOnce("DialogWindowStyle");

            // Cancel returns before any hashing, so the SecureString content is never converted to
            // a string.
            if (vm.Result == DialogResult.Cancel)
            {
                returnValue = new PasswordRequesterReturnValue()
                {
                    PasswordRequesterResult = PasswordRequesterResult.Cancel
                };
                return returnValue;
            }

            // A dialog left without input yields a null Password, which counts as a wrong password
            // rather than a cancel.
            if (vm.Password == null)
            {
                returnValue = new PasswordRequesterReturnValue()
                {
                    PasswordRequesterResult = PasswordRequesterResult.Incorrect
                };
                return returnValue;
            }

            // Surrounding whitespace is trimmed. ASCII encoding turns any non-ASCII character into
            // '?', so such passwords hash as if typed with question marks. The same trimmed bytes,
            // not the hash, are sent to the device checks below.
            byte[] passwordByteArray = Encoding.ASCII.GetBytes(vm.Password.GetString().Trim());
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] hashedPasswordByteArray = sha1.ComputeHash(passwordByteArray);
            // BitConverter writes uppercase hex pairs joined by hyphens; for example, bytes
            // 0x0A,0xFF become "0A-FF". A 20-byte SHA-1 result therefore gives 59 characters, the
            // same form as the constants below and the stored customer-area passwords.
            string hashedPassword = BitConverter.ToString(hashedPasswordByteArray);

            // This value stays in effect for any mode not matched below, including null and
            // CustomerArea; in CustomerArea mode it is never compared.
            string hashedDefaultPassword = "46-D5-51-DA-E6-0A-98-7B-58-7D-AC-7B-14-41-91-1A-70-45-89-9F";
            if (programMode == ProgramMode.Develope)
            {
                hashedDefaultPassword = "EB-15-F8-D0-D6-EE-F1-25-18-DB-85-95-2B-C2-23-98-A4-12-86-8D";
            }
            else if (programMode == ProgramMode.Production && isIOLink)
            {
                hashedDefaultPassword = "32-3D-FC-63-96-29-E6-88-30-1A-35-21-4B-C5-90-6F-89-1E-62-92";
            }
            else if (programMode == ProgramMode.Production && !isIOLink)
            {
                hashedDefaultPassword = "41-8A-6B-C4-DE-CC-F0-F7-D5-18-21-92-D5-1A-54-E5-04-B3-F3-C9";
            }

            if (vm.Result == DialogResult.OK)
            {
                // With a connected IO-Link device in production, the device alone decides. The
                // production IO-Link hash chosen above is compared only when the device is not
                // connected, through the final else branch.
                if (isIOLink && programMode == ProgramMode.Production && isDeviceConnected)
                {
                    // The cast through object throws InvalidCastException if the current facade is
                    // not an IOLinkCommunicationFacade.
                    var isProductionPasswordOK = ((IOLinkCommunicationFacade)(object)CommunicationFacadeSwitcher.CommunicationFacade).CheckProductionPasswordOK(passwordByteArray);
                    if (isProductionPasswordOK)
                    {
                        returnValue = new PasswordRequesterReturnValue()
                        {
                            PasswordRequesterResult = PasswordRequesterResult.OK
                        };
                    }
                    else
                    {
                        returnValue = new PasswordRequesterReturnValue()
                        {
                            PasswordRequesterResult = PasswordRequesterResult.Incorrect
                        };
                    }
                }
                else if (programMode == ProgramMode.CustomerArea)
                {
                    // An empty list means no password can unlock this mode, and that is reported
                    // separately from a wrong password.
                    if(cusomterAreas.Count == 0)
                    {
                        returnValue = new PasswordRequesterReturnValue()
                        {
                            PasswordRequesterResult = PasswordRequesterResult.NotAvailable
                        };
                    }
                    else if (cusomterAreas.Any(x => x.Password == hashedPassword))
                    {
                        // A hash match is required but not sufficient when an IO-Link device is
                        // connected: the device must also accept the plain bytes.
                        if (isIOLink && isDeviceConnected)
                        {
                            var isCustomerAreaPasswordOK = ((IOLinkCommunicationFacade)(object)CommunicationFacadeSwitcher.CommunicationFacade).CheckCustomerAreaPassword(passwordByteArray);
                            if (isCustomerAreaPasswordOK)
                            {
                                // If several areas share the same hash, the Id of the first one in
                                // list order is returned.
                                returnValue = new PasswordRequesterReturnValue()
                                {
                                    PasswordRequesterResult = PasswordRequesterResult.OK,
                                    SelectedCustomerArea = cusomterAreas.FirstOrDefault(x => x.Password == hashedPassword)?.Id
                                };
                            }
                            else
                            {
                                returnValue = new PasswordRequesterReturnValue()
                                {
                                    PasswordRequesterResult = PasswordRequesterResult.Incorrect
                                };
                            }
                        }
                        else
                        {
                            if (cusomterAreas.Any(x => x.Password == hashedPassword))
                            {
                                returnValue = new PasswordRequesterReturnValue()
                                {
                                    PasswordRequesterResult = PasswordRequesterResult.OK,
                                    SelectedCustomerArea = cusomterAreas.FirstOrDefault(x => x.Password == hashedPassword)?.Id
                                };
                            }
                            else
                            {
                                returnValue = new PasswordRequesterReturnValue()
                                {
                                    PasswordRequesterResult = PasswordRequesterResult.Incorrect
                                };
                            }
                        }
                    }
                    else
                    {
                        returnValue = new PasswordRequesterReturnValue()
                        {
                            PasswordRequesterResult = PasswordRequesterResult.Incorrect
                        };
                    }
                }
                else
                {
                    // This branch covers Develope, production without a connected IO-Link device,
                    // and any other non-customer-area mode. For example, in Develope mode only
                    // text whose hash equals the Develope constant passes.
                    if (hashedPassword == hashedDefaultPassword)
                    {
                        returnValue = new PasswordRequesterReturnValue()
                        {
                            PasswordRequesterResult = PasswordRequesterResult.OK
                        };
                    }
                    else
                    {
                        returnValue = new PasswordRequesterReturnValue()
                        {
                            PasswordRequesterResult = PasswordRequesterResult.Incorrect
                        };
                    }
                }
            }
            else if (vm.Result == DialogResult.Cancel)
            {
                returnValue = new PasswordRequesterReturnValue()
                {
                    PasswordRequesterResult = PasswordRequesterResult.Cancel
                };
            }
            else
            {
                // Any dialog result other than OK or Cancel is treated as Incorrect.
                returnValue = new PasswordRequesterReturnValue()
                {
                    PasswordRequesterResult = PasswordRequesterResult.Incorrect
                };
            }

            return returnValue;
        }

        /// <summary>
        /// Firmware variant that ignores program mode and customer areas and does no hashing. Only
        /// the device decides.
        /// </summary>
        public static PasswordRequesterReturnValue ShowFirmwarePassword()
        {
            PasswordRequesterReturnValue returnValue;

            PasswordRequester vm = new PasswordRequester();
            vm.RunOnce("DialogWindowStyle");

            if (vm.Result == DialogResult.Cancel)
            {
                returnValue = new PasswordRequesterReturnValue()
                {
                    PasswordRequesterResult = PasswordRequesterResult.Cancel
                };
                return returnValue;
            }

            if (vm.Password == null)
            {
                returnValue = new PasswordRequesterReturnValue()
                {
                    PasswordRequesterResult = PasswordRequesterResult.Incorrect
                };
                return returnValue;
            }

            // Unlike Show, the text is not trimmed, so leading or trailing spaces are sent to the
            // device as part of the password.
            byte[] passwordByteArray = Encoding.ASCII.GetBytes(vm.Password.GetString());

            if (vm.Result == DialogResult.OK)
            {
                // Over serial communication the firmware check is not attempted, and the result is
                // Incorrect whatever was typed.
                if(!CommunicationFacadeSwitcher.IsSerialCommunication)
                {
                    var isFirmwarePasswordOK = ((IOLinkCommunicationFacade)(object)CommunicationFacadeSwitcher.CommunicationFacade).CheckFirmwarePasswordOK(passwordByteArray);
                    if (isFirmwarePasswordOK)
                    {
                        // This is the only path that passes the plain password text back to the
                        // caller.
                        returnValue = new PasswordRequesterReturnValue()
                        {
                            PasswordRequesterResult = PasswordRequesterResult.OK,
                            Password = vm.Password.GetString()
                        };
                    }
                    else
                    {
                        returnValue = new PasswordRequesterReturnValue()
                        {
                            PasswordRequesterResult = PasswordRequesterResult.Incorrect
                        };
                    }

                }
                else
                {
                    returnValue = new PasswordRequesterReturnValue()
                    {
                        PasswordRequesterResult = PasswordRequesterResult.Incorrect
                    };
                }
            }
            else if (vm.Result == DialogResult.Cancel)
            {
                returnValue = new PasswordRequesterReturnValue()
                {
                    PasswordRequesterResult = PasswordRequesterResult.Cancel
                };
            }
            else
            {
                returnValue = new PasswordRequesterReturnValue()
                {
                    PasswordRequesterResult = PasswordRequesterResult.Incorrect
                };
            }

            return returnValue;
        }
    }
}
