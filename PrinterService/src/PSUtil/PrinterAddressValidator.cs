/*
 * Accepts a string only if it parses as an IPv4 or IPv6 address with no path. The normalised URI
 * form is returned through validatedUri.
 */
using System;

namespace PrinterService.PSUtil
{
    public static class PrinterAddressValidator
    {
        public static bool IsValidPrinterAddress(string value, out string validatedUri)
        {
            validatedUri = "";

            var toValidate = string.Format("ip://{0}", value);
            // The bracketed form lets a bare IPv6 literal such as ::1 be read as the host. It is
            // tried only when the unbracketed form fails to parse.
            var toValidateIpv6 = string.Format("ip://[{0}]", value);

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (!Uri.TryCreate(toValidate, UriKind.Absolute, out var result) &&
                !Uri.TryCreate(toValidateIpv6, UriKind.Absolute, out result))
            {
                return false;
            }

            if (result.AbsolutePath != "/")
            {
                return false;
            }

            if (result.HostNameType != UriHostNameType.IPv4 && result.HostNameType != UriHostNameType.IPv6)
            {
                return false;
            }

            validatedUri = result.AbsoluteUri;
            return true;
        }
    }
}
