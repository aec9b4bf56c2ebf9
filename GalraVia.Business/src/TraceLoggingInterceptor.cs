/*
 * Ninject interceptor that, when trace logging is on, logs each intercepted call's target class,
 * method name, argument count and shortened type names of its non-null primitive, decimal and
 * string arguments. The call then always proceeds.
 */
using Ninject.Extensions.Interception;
using NLog;


using System.Collections.Generic;
using System.Linq;

namespace GalraVia.Business
{
    public class TraceLoggingInterceptor : IInterceptor
    {
        private static Logger _logger = LogManager.GetLogger(typeof(TraceLoggingInterceptor).FullName);

        public void Intercept(IInvocation invocation)
        {

            var request = (Ninject.Extensions.Interception.Request.IProxyRequest)invocation.Request;

            if (_logger.IsTraceEnabled)
            {
                List<string> hintList = new List<string>();
                string hint = string.Empty;

                foreach (var arg in (object[]) request.Arguments)
                {
                    if (arg == null)
                    {
                        continue;
                    }

                    var argType = arg.GetType();

                    if (argType.IsPrimitive || argType == typeof(decimal) || argType == typeof(string))
                    {
                        // ToString gives the full type name cut to ten characters, so Int32 and
                        // Int64 both appear as "System.Int" and a string as "System.Str"; argument
                        // values are never logged.
                        hint = argType.ToString();
                        if (hint.Length>10)
                        {
                            hint = hint.Substring(0, 10);
                        }
                        hintList.Add(hint);
                    } 
                }
                

                // The count includes null and non-primitive arguments, e.g.
                // "CustomerAreaService.GetCustomerAreaById #2(System.Int)".
                _logger.Trace("{0}.{1} #{3}({2})", request.Target.GetType().Name, request.Method.Name, string.Join(";", hintList.ToArray()), ((object[])request.Arguments).Count());
            }

            invocation.Proceed();
        }
    }
}
