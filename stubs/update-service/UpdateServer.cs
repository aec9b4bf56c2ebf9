// Stand-in for the update web service that UpdatesService / WebClient POST to. It answers from
// its own files in a data folder:
//   program-versions.json  program versions [{VersionString, PatchNotes}]
//   iolink-firmware.json   IO-Link firmware per device type [{HW_ID_Key, Version, Date, FirmwareFileName}]
//   firmware/<FirmwareFileName>  the firmware files
// Versions go out in the .NET Framework DataContract form {"_Major":..,"_Minor":..,"_Build":..,"_Revision":..}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace UpdateService
{
    public class UpdateServer : IDisposable
    {
        private readonly string _dataDirectory;
        private HttpListener _listener;
        private Thread _thread;

        /// <summary>
        /// The default data folder is the one copied beside this assembly.
        /// </summary>
        public UpdateServer(string dataDirectory = null)
        {
            _dataDirectory = dataDirectory ?? DefaultDataDirectory;
        }

        /// <summary>
        /// Base address to put into the WebserviceURL setting; endpoints are appended to it.
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// The data folder is expected to be copied to the output beside the assembly under
        /// "update-service".
        /// </summary>
        public static string DefaultDataDirectory
        {
            get { return Path.Combine(AppContext.BaseDirectory, "update-service"); }
        }

        /// <summary>
        /// Listens on 127.0.0.1, on the given port or else on a free one.
        /// </summary>
        public void Start(int port = 0)
        {
            // HttpListener cannot bind port 0, so a TcpListener asks the system for a free
            // loopback port and releases it for the HttpListener to take.
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            // The listener takes every path under the root, and Answer looks only at the last
            // segment, so the base path is not checked on requests.
            BaseUrl = "http://127.0.0.1:" + port + "/GalraVia/api/propxdng/";
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            // A background thread does not keep the test process alive if Stop is never called.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            if (_listener != null)
            {
                // Closing the listener makes the blocked GetContext throw, which ends Serve. Join
                // waits at most two seconds for that.
                _listener.Close();
                _listener = null;
                _thread.Join(2000);
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve()
        {
            // Serve keeps its own reference because Stop sets _listener to null while this loop
            // may still run.
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext fails once the listener is closed, and that is the normal way out
                    // of this loop.
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    try
                    {
                        // Any failure in Answer, such as a malformed data file or version string,
                        // reaches the client as a 500 whose body is the exception message as a
                        // JSON string.
                        Write(context.Response, 500, JsonValue.Create(ex.Message));
                    }
                    catch (Exception)
                    {
                        // The connection is already gone.
                    }
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            // An empty body gives a null request. GetVersionInfo then lists every version, and
            // GetIOLinkFirmware matches only entries that lack both keys.
            JsonNode request = string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body);
            // Only the last segment counts, and a trailing slash is ignored:
            // ".../propxdng/GetVersionInfo/" gives "GetVersionInfo".
            string endpoint = context.Request.Url.AbsolutePath.TrimEnd('/').Split('/').Last();

            if (context.Request.HttpMethod != "POST")
            {
                Write(context.Response, 405, JsonValue.Create("POST only"));
            }
            else if (endpoint == "GetVersionInfo")
            {
                Write(context.Response, 200, GetVersionInfo(request));
            }
            else if (endpoint == "GetIOLinkVersions")
            {
                Write(context.Response, 200, GetIOLinkVersions());
            }
            else if (endpoint == "GetIOLinkFirmware")
            {
                JsonNode firmware = GetIOLinkFirmware(request);
                // An unlisted firmware gives 404 with the body "null".
                Write(context.Response, firmware == null ? 404 : 200, firmware);
            }
            else
            {
                Write(context.Response, 404, JsonValue.Create("Unknown endpoint " + endpoint));
            }
        }

        /// <summary>
        /// The program versions newer than the request's CurrentVersion.
        /// </summary>
        private JsonNode GetVersionInfo(JsonNode request)
        {
            // Undefined Version parts compare as -1, so "1.2.0" counts as newer than a
            // CurrentVersion of "1.2".
            Version current = ReadVersion(request?["CurrentVersion"]) ?? new Version(0, 0);
            var infos = new JsonArray();
            foreach (var entry in ReadFile("program-versions.json").AsArray())
            {
                var version = new Version((string)entry["VersionString"]);
                if (version > current)
                {
                    infos.Add(new JsonObject
                    {
                        ["Version"] = WriteVersion(version),
                        ["PatchNotes"] = (string)entry["PatchNotes"],
                        ["VersionString"] = version.ToString()
                    });
                }
            }

            return new JsonObject { ["VersionInfos"] = infos };
        }

        private JsonNode GetIOLinkVersions()
        {
            var versions = new JsonArray();
            foreach (var entry in ReadFile("iolink-firmware.json").AsArray())
            {
                versions.Add(new JsonObject
                {
                    ["HW_ID_Key"] = (string)entry["HW_ID_Key"],
                    ["VersionNo"] = WriteVersion(new Version((string)entry["Version"])),
                    ["Date"] = (string)entry["Date"],
                    ["FirmwareFileName"] = (string)entry["FirmwareFileName"]
                });
            }

            return versions;
        }

        /// <summary>
        /// The bytes (base64, as JSON serialises byte[]) of the firmware file listed for the
        /// requested device type and file name; null when it is not listed.
        /// </summary>
        private JsonNode GetIOLinkFirmware(JsonNode request)
        {
            string key = (string)request?["HW_ID_Key"];
            string fileName = (string)request?["FirmwareFileName"];
            // Both the device type and the file name must match one listed entry. Only then is a
            // file read.
            var listed = ReadFile("iolink-firmware.json").AsArray()
                .FirstOrDefault(x => (string)x["HW_ID_Key"] == key && (string)x["FirmwareFileName"] == fileName);
            if (listed == null)
            {
                return null;
            }

            // Path.GetFileName keeps only the last segment, so the read stays inside the firmware
            // folder: "../x.bin" reads "firmware/x.bin".
            byte[] content = File.ReadAllBytes(Path.Combine(_dataDirectory, "firmware", Path.GetFileName(fileName)));
            return JsonValue.Create(Convert.ToBase64String(content));
        }

        private JsonNode ReadFile(string name)
        {
            // The data files may contain comments.
            return JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDirectory, name)), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        }

        private static JsonNode WriteVersion(Version version)
        {
            // Build and Revision are -1 when undefined and are left out: "2.5" gives
            // {"_Major":2,"_Minor":5}.
            var node = new JsonObject { ["_Major"] = version.Major, ["_Minor"] = version.Minor };
            if (version.Build >= 0)
            {
                node["_Build"] = version.Build;
            }

            if (version.Revision >= 0)
            {
                node["_Revision"] = version.Revision;
            }

            return node;
        }

        /// <summary>
        /// Reads a version sent as "1.2.3.4" or as an object with Major/Minor/Build/Revision
        /// (with or without a leading underscore).
        /// </summary>
        private static Version ReadVersion(JsonNode node)
        {
            if (node == null)
            {
                return null;
            }

            if (node is JsonValue)
            {
                return new Version((string)node);
            }

            var parts = new List<int>();
            foreach (var name in new[] { "Major", "Minor", "Build", "Revision" })
            {
                JsonNode part = node[name] ?? node["_" + name];
                // Parsing stops at the first missing or negative part.
                // {Major:3,Minor:1,Revision:4} without Build gives 3.1.
                if (part == null || (int)part < 0)
                {
                    break;
                }

                parts.Add((int)part);
            }

            // Version needs at least major and minor, so fewer than two parts give 0.0. For
            // example, {Major:3} alone gives 0.0.
            return new Version(string.Join(".", parts.Count < 2 ? new List<int> { 0, 0 } : parts));
        }

        private static void Write(HttpListenerResponse response, int statusCode, JsonNode content)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(content == null ? "null" : content.ToJsonString());
            response.StatusCode = statusCode;
            response.ContentType = "application/json; charset=utf-8";
            // The length is set before writing the body. Close then sends the response.
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
