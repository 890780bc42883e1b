/*
 * Extension methods that convert between strings, DateTime and DateTimeOffset. The string parser
 * returns null on bad input, while the two struct conversions log and rethrow.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Serilog;

namespace HorizonApplication.Utilities
{
    public static class DateTimeHelpers
    {
        /// <summary>
        /// Null or unparsable input returns null. With withTime set, the input must match the exact
        /// pattern, including the current culture's AM/PM designator. Otherwise any format that
        /// DateTime.Parse accepts in the current culture is taken.
        /// </summary>
        public static DateTime? ToDateTime(this string dateTime, bool withTime = false)
        {
            try
            {
                DateTime result;
                if (withTime)
                {
                    //yyyy-MM-dd HH:mm AM
                    result = DateTime.ParseExact(dateTime, "yyyy-MM-dd HH:mm tt", null);
                }
                else
                {
                    //yyyy-MM-dd
                    result = DateTime.Parse(dateTime);
                }

                return result;
            }
            catch (Exception)
            {
                return null;
            }

        }

        public static DateTimeOffset ToDateTimeOffset(this DateTime dateTime)
        {
            try
            {
                // The offset comes from the DateTime's Kind: Utc gives zero, while Local and
                // Unspecified take the local zone's offset.
                return new DateTimeOffset(dateTime);
            }
            catch (Exception exp)
            {
                Log.Error(exp.ToString());
                throw;
            }
        }

        public static DateTime ToDateTime(this DateTimeOffset dateTimeOffset)
        {
            try
            {
                // Drops the offset and returns the clock time as written, with Kind Unspecified.
                return dateTimeOffset.DateTime;
            }
            catch (Exception exp)
            {
                Log.Error(exp.ToString());
                throw;
            }
        }
    }
}
