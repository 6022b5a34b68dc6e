/*
 * Gives the current UTC time as whole seconds since the Unix epoch, rounded by Convert.ToInt32.
 */
using System;

namespace SayKitInternal
{
    class Utils
    {
        public static int currentTimestamp
        {
            get {
                return Convert.ToInt32(DateTime.UtcNow.Subtract(new DateTime(1970,1,1)).TotalSeconds);
            }
        }
    }
}
