/*
 * Maps measurement-point names such as "MP3" to description texts through a table built on first
 * use. Each dictionary entry holds the name at index 0 and the description at index 1 of its list.
 * Lookups search the values by name, so the int keys only keep entries apart, and gaps in them
 * such as 30 and 40 change nothing.
 */
using System.Collections.Generic;
using System.Linq;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using NLog;

namespace GalraVia.Business.Services
{
    public class DeviceModelService : AbstractBusinessService
    {
        public DeviceModelService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext) : base(repositoryFactory, serviceContext)
        {
        }

        /// <summary>
        /// Null until GetDescriptionForName or FillIdTranslation runs; FillIdTranslation replaces
        /// it with a fresh table.
        /// </summary>
        private Dictionary<int, List<string>> _idTranslation;

        /// <summary>
        /// Scans the entries up to twice per call. "MP3" returns "Controller output main stage",
        /// while a null or unlisted name returns the fixed "unknown Measurement Point" text.
        /// </summary>
        public string GetDescriptionForName(string name)
        {
            if (_idTranslation == null)
            {
                this.FillIdTranslation();
            }

            // Comparison is exact, case-sensitive string equality, so "mp3" or "MP 3" do not
            // match.
            if (!_idTranslation.Any(x => x.Value[0] == name))
            {
                return "unknown Measurement Point";
            }

            // If two entries shared a name, whichever the dictionary enumerates first would win.
            // The Any check above ensures a match, so FirstOrDefault never yields the default pair
            // whose null Value would throw.
            return _idTranslation.FirstOrDefault(x => x.Value[0] == name).Value[1];
        }

        /// <summary>
        /// Each call discards the previous table and adds every entry anew, so repeated calls
        /// cannot hit duplicate-key errors from Add.
        /// </summary>
        public void FillIdTranslation()
        {
            _idTranslation = new Dictionary<int, List<string>>();
            // Keys must stay unique within one fill because Dictionary.Add throws on a repeated
            // key.
            _idTranslation.Add(0, new List<string>() { "MP A", "Istwert" });
            _idTranslation.Add(1, new List<string>() { "MP B", "Sollwert" });
            _idTranslation.Add(2, new List<string>() { "MP C", "Schleppfehler" });
            _idTranslation.Add(3, new List<string>() { "MP D", "PID" });
            _idTranslation.Add(4, new List<string>() { "MP E", "Komparator" });
            _idTranslation.Add(5, new List<string>() { "MP1", "Sollwert Hauptstufe incl.Min/Max Skalierung" });
            _idTranslation.Add(6, new List<string>() { "MP2", "Istwert Hauptstufe" });
            _idTranslation.Add(7, new List<string>() { "MP3", "Controller output main stage" });
            _idTranslation.Add(8, new List<string>() { "MP4", "Regelfehler Hauptstufe" });
            _idTranslation.Add(9, new List<string>() { "MP5", "P-Output MainStage" });
            _idTranslation.Add(10, new List<string>() { "MP6", "I-output (1/Error) main stage" });
            _idTranslation.Add(11, new List<string>() { "MP7", "D-output main stage" });
            _idTranslation.Add(12, new List<string>() { "MP8", "polarity I-output main stage" });
            _idTranslation.Add(13, new List<string>() { "MP9", "Istwert Haupsufe (MIN/MAX Skalierung)" });
            _idTranslation.Add(14, new List<string>() { "MP10", "Stellwert Pilot Ventil incl. MIN/MAX Skalierung" });
            _idTranslation.Add(15, new List<string>() { "MP11", "Istwert Pilot Ventil" });
            _idTranslation.Add(16, new List<string>() { "MP12", "controller output pilot" });
            _idTranslation.Add(17, new List<string>() { "MP13", "Regelfehler Pilot Ventil" });
            _idTranslation.Add(18, new List<string>() { "MP14", "P-output 1 pilot" });
            _idTranslation.Add(19, new List<string>() { "MP15", "I-output (normal) main stage" });
            _idTranslation.Add(20, new List<string>() { "MP16", "I-output 1 pilot" });
            _idTranslation.Add(21, new List<string>() { "MP17", "velocity output main stage" });
            _idTranslation.Add(22, new List<string>() { "MP18", "Status Regelfehler Überwachung" });
            _idTranslation.Add(23, new List<string>() { "MP19", "D-output pilot" });
            _idTranslation.Add(24, new List<string>() { "MP20", "V1-output pilot" });
            _idTranslation.Add(25, new List<string>() { "MP21", "Status Überwachung sichere Ventilstellung" });
            _idTranslation.Add(26, new List<string>() { "MP22", "Status Regelfehler Überwachung & Status Überwachung sichere Ventilstellung" });
            _idTranslation.Add(27, new List<string>() { "MP23", "Status Positions Überwachung" });
            _idTranslation.Add(28, new List<string>() { "MP24", "Status Valve OK" });
            _idTranslation.Add(29, new List<string>() { "MP25", "Istwert Pilot Ventil incl. MIN/MAX Skalierung" });
            _idTranslation.Add(31, new List<string>() { "MP27", "average PWM-Output" });
            _idTranslation.Add(32, new List<string>() { "MP28", "set point current controller" });
            _idTranslation.Add(33, new List<string>() { "MP29", "feedback current controller" });
            _idTranslation.Add(34, new List<string>() { "MP30", "controller output current controller" });
            _idTranslation.Add(35, new List<string>() { "MP31", "error current controller" });
            _idTranslation.Add(36, new List<string>() { "MP32", "P-output current controller" });
            _idTranslation.Add(37, new List<string>() { "MP33", "I-output current controller" });
            _idTranslation.Add(38, new List<string>() { "MP34", "CMD forward current controller" });
            _idTranslation.Add(39, new List<string>() { "MP35", "Bypass current controller" });
            _idTranslation.Add(41, new List<string>() { "MP37", "Bypass pilot" });
            _idTranslation.Add(42, new List<string>() { "MP38", "Temperatur" });
            _idTranslation.Add(43, new List<string>() { "MP39", "Versorgungsspannung" });
            _idTranslation.Add(44, new List<string>() { "MP40", "TDP close position" });        
        }
    }
}
