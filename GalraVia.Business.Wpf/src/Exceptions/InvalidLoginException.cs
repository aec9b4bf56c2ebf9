/*
 * Exception type with only a parameterless constructor, adding no message, data or inner exception
 * to the base Exception.
 */
namespace GalraVia.Business.Wpf.Exceptions
{
    using System;
    using System.Security.Cryptography.X509Certificates;

    public class InvalidLoginException : Exception
    {
        public InvalidLoginException()
            : base()
        {
        }
    }
}
