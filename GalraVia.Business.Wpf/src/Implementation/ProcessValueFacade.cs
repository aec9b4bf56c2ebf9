/*
 * Turns one process-value reading from the state machine into display strings and passes them on
 * through ProcessValuesReceived. A caller starts with RequestProcessValues, which subscribes the
 * private handler to the state machine's ProcessValueReceived event and asks the current
 * communication facade to refresh. The handler removes itself on its first call, so each reading
 * needs a new request. For a usable reading it fills a new ProcessValues with temperatures,
 * voltages, load, error count, operating time and translated error entries. Otherwise only the
 * IsProcessValueAble flag is cleared before the event is raised.
 */
using AutoMapper;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using System;
using System.Data;
using System.Text;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Wpf.Translation;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Business.Wpf.Implementation
{
    public class ProcessValueFacade : AbstractBusinessFacade, IProcessValueFacade
    {
        private StateMachine _stateMachine;

        /// <summary>
        /// The empty default handler keeps the Invoke call in the receive handler from meeting a
        /// null delegate when no one has subscribed.
        /// </summary>
        public event EventHandler<ProcessValues> ProcessValuesReceived = (s, e) => { };

        public ProcessValueFacade(IUnitOfWorkFactory uowFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, StateMachine stateMachine) : base(uowFactory, serviceContext, mappingEngine)
        {
            _stateMachine = stateMachine;
        }

        private void OnProcessValueReceived(object sender, ProcessValuesEventArgs e)
        {
            // RequestProcessValues adds this handler on each call, so removing it here keeps
            // repeated requests from stacking handlers and raising the same reading several times.
            _stateMachine.ProcessValueReceived -= OnProcessValueReceived;

            ProcessValues result = new ProcessValues();

            if (e.IsProcessValueAble)
            {
                GetTemperature(e, result);
                GetVoltage(e, result);
                GetLoad(e, result);

                GetErrorCount(e, result);

                GetOperatingTime(e, result);

                GetErrorList(e, result);
            }
            else
            {
                // Every other field keeps the default that ProcessValues gives it.
                result.IsProcessValueAble = false;
            }

            ProcessValuesReceived.Invoke(this, result);
        }

        private void GetErrorCount(ProcessValuesEventArgs e, ProcessValues result)
        {
            try
            {
                // The second '_' part is the error count, so "245_3" gives "3". A null string or a
                // missing separator throws, and that shows as "?".
                result.ErrorCount = e.VoltageMax_ErrorCount.Split('_')[1];
            }
            catch
            {
                result.ErrorCount = "?";
            }
           
        }

        private void GetLoad(ProcessValuesEventArgs e, ProcessValues result)
        {
            // There is no guard here, so a value of 42 gives "42 %".
            result.LoadCurrent = string.Format("{0} %",e.LoadCurrent);
        }

        private void GetErrorList(ProcessValuesEventArgs e, ProcessValues result)
        {
            using (_unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {                
                // Entries are separated by ';' and have the form code_days_minutes. Empty segments
                // are skipped, so an empty string adds no entries.
                foreach (string error in e.ErrorCodes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    ErrorEntry errorEntry = new ErrorEntry();
                    string[] values = error.Split(new char[] { '_' });

                    int days = 0;

                    int minutes = 0;

                    // An entry with fewer than three parts throws at values[1] or values[2], and
                    // the empty catch drops just that entry. Days or minutes that are not numeric
                    // stay 0.
                    try
                    {
                        int.TryParse(values[1], out days);
                        int.TryParse(values[2], out minutes);

                        errorEntry.AllDays = days;
                        errorEntry.AllMinutes = minutes;

                        // The code is used as a suffix of the translation key, so "17_3_40" looks
                        // up "CommunicationMessage17".
                        errorEntry.Code = Translation.Engine.TranslateString("CommunicationMessage" + values[0]);

                        result.ErrorList.Add(errorEntry);
                    }
                    catch { }
                }
            }
        }

        private static void GetTemperature(ProcessValuesEventArgs e, ProcessValues result)
        {
            try
            {
                // The "max_min" string "60_-5" gives "60 °C" and "-5 °C". Any failure sets all
                // three fields to "?", including the current temperature.
                result.TemperatureMax = string.Format("{0} °C", e.TemperatureMax_Min.Split('_')[0]);
                result.TemperatureMin = string.Format("{0} °C", e.TemperatureMax_Min.Split('_')[1]);
                result.TemperatureCurrent = string.Format("{0} °C", e.TemperatureCurrent);
            }
            catch
            {
                result.TemperatureMax = "?";
                result.TemperatureMin = "?";
                result.TemperatureCurrent = "?";
            }
        }

        private static void GetVoltage(ProcessValuesEventArgs e, ProcessValues result)
        {
            // Guarded like the temperature: a null VoltageMax_ErrorCount falls to "?".
            try
            {
                result.VoltageMax = string.Format("{0} V", e.VoltageMax_ErrorCount.Split('_')[0]);
            }
            catch
            {
                result.VoltageMax = "?";
            }

            // The raw value is in tenths of a volt, so "236" gives "23.6 V" and "240" gives "24
            // V". An unparsable value stays 0, and "#.#" renders 0 as an empty string, which gives
            // " V".
            float voltageCurrent = 0.0f;
            float.TryParse(e.VoltageCurrent, out voltageCurrent);
            voltageCurrent /= 10;
            result.VoltageCurrent = string.Format("{0} V", voltageCurrent.ToString("#.#"));

            
        }

        private static void GetOperatingTime(ProcessValuesEventArgs e, ProcessValues result)
        {
            StringBuilder operatingTime = new StringBuilder();

            int days = 0;
            int minutes = 0;

            int.TryParse(e.Days, out days);
            int.TryParse(e.Minutes, out minutes);

            // A year is counted as 365 days. For example, days=400 and minutes=125 give "1
            // Year,\n35 Days,\n2 Hours,\n5 Minutes".
            int years = days / 365;     //365 days
            int date = days % 365;      //365 days

            int hours = minutes / 60;   //60 minutes
            int mins = minutes % 60;    //60 minutes

            //OperatingTime years & days & hours & mins

            if (years > 0)
            {
                if (years == 1)
                {
                    operatingTime.AppendFormat("{0} {1},\n", years, new TranslatedString("Year"));
                }
                else
                {
                    operatingTime.AppendFormat("{0} {1},\n", years, new TranslatedString("Years"));
                }

            }

            
            // Leading zero units are left out, but once a larger unit is shown the smaller ones
            // follow even at zero. So 365 days gives "1 Year,\n0 Days,\n0 Hours,\n0 Minutes".
            if (years > 0 || date > 0)
            {
                if (date == 1)
                {
                    operatingTime.AppendFormat("{0} {1},\n", date, new TranslatedString("Day"));
                }
                else
                {
                    operatingTime.AppendFormat("{0} {1},\n", date, new TranslatedString("Days"));
                }
            }
            

            if (years > 0 || date > 0 || hours > 0)
            {
                if (hours == 1)
                {
                    operatingTime.AppendFormat("{0} {1},\n", hours, new TranslatedString("Hour"));
                }
                else
                {
                    operatingTime.AppendFormat("{0} {1},\n", hours, new TranslatedString("Hours"));
                }
            }

            // Minutes are always appended, so all-zero input gives "0 Minutes". Minutes are never
            // carried into days, so hours can go past 23.
            if (mins == 1)
            {
                operatingTime.AppendFormat("{0} {1}", mins, new TranslatedString("Minute"));
            }
            else
            {
                operatingTime.AppendFormat("{0} {1}", mins, new TranslatedString("Minutes"));
            }

            result.OperatingTime = operatingTime.ToString();
        }

        /// <summary>
        /// The result arrives through ProcessValuesReceived once the state machine raises its event
        /// after this refresh.
        /// </summary>
        public void RequestProcessValues()
        {
            _stateMachine.ProcessValueReceived += OnProcessValueReceived;
            CommunicationFacadeSwitcher.CommunicationFacade.RefreshProcessValues();
        }
    }
}
