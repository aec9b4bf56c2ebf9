/*
 * Request body pairing an Id with the currently installed Version.
 */
using System;

namespace GalraVia.Business.DataExchange
{
    public class WebAPIRequestVersion
    {
        public Guid Id { get; set; }
        public Version CurrentVersion { get; set; }
    }
}
