/*
 * Turns a WebException into a message for the user based on its Status. A name resolution failure
 * says a connection is needed, a protocol error says no license was found, and a timeout or any
 * other status gives the no-response message.
 */
using System;
using System.Net;

namespace VelmeTro.Framework.Exception
{
    public class ExceptionUtils
    {
        public static string GetMessage(WebException e)
        {
            switch(e.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                    return "Network connection is necessary for license activation.";
                case WebExceptionStatus.Timeout:
                    return "There was no response from DalriVio Server";
                case WebExceptionStatus.ProtocolError:
                    return "No license was found in your BrataDor Account. Please either obtain a valid license, \r\n        or deregister and register with the correct account.";
                default:
                    return "There was no response from DalriVio Server";
            }
        }
    }
}
