// Stand-in for the update web service: runs UpdateServer until Ctrl+C.
// Usage: UpdateService [port] [data folder]; prints the base address for the WebserviceURL setting.
using System;
using System.Threading;

namespace UpdateService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using (var server = new UpdateServer(args.Length > 1 ? args[1] : null))
            {
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                server.Start(port);
                Console.WriteLine(server.BaseUrl);
                stop.Wait();
            }
        }
    }
}
