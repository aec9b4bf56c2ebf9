/*
 * Response body carrying the list of VersionInfo entries from the server.
 */
using GalraVia.Shared.Settings;
using System.Collections.Generic;

namespace GalraVia.Business.DataExchange
{
    public class WebAPIResponseVersionInfo
    {
        public List<VersionInfo> VersionInfos { get; set; }
    }
}
