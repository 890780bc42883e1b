/*
 * Holds the fixed list of subject choices as a public, changeable static list.
 */
using System.Collections.Generic;
using System.Windows;

namespace Horizon.App.Statics
{
    public static class MailSubjects
    {
        public static List<string> Subjects = new List<string>() { "Bug Report", "Suggestions", "Technical Support", "Other" };
    }
}
