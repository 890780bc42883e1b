/*
 * Holds the application version as a public, changeable static string.
 */
using System;

namespace Horizon.App.Statics
{
    public static class Version
    {
        public static string AppVersion = "101";
    }
}
