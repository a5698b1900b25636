/*
 * Reads a settings XML file, resolved against the application base directory, and returns the
 * name/value pairs of the Rule elements under the first CommandRule element. The two constants are
 * names to look up in that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace BriroNia.SoIPAgent
{
    public class Resource
    {       
        public const string K_CR_MonitorOffOnAudioBroadcast = "MonitorOffOnAudioBroadcast";
        public const string K_CR_ScheduleChangeConnectionRebootTxTimesAndInterval = "ScheduleChangeConnectionRebootTxTimesAndInterval";
        public static Dictionary<string, string> GetCommandRule(string pathtoSettings)
        {
            // A leading slash is removed because Path.Combine returns a rooted second argument
            // unchanged, which would drop the base directory.
            if (pathtoSettings.StartsWith("/")) pathtoSettings = pathtoSettings.Substring(1);
            pathtoSettings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pathtoSettings);
            XDocument doc = XDocument.Load(pathtoSettings);
            Dictionary<string, string> rules = new Dictionary<string, string>();
            if (doc == null) return rules;

            XElement element = doc.Descendants("CommandRule").Select(a => a).FirstOrDefault();
            if (element == null) return rules;

            // A Rule without a name or value attribute throws NullReferenceException while the
            // loop enumerates.
            var rule = element.Elements("Rule").Select(o => new { name = o.Attribute("name").Value, value = o.Attribute("value").Value });
            if (rule.Any())
            {
                foreach (var x in rule)
                {
                    // Dictionary.Add throws ArgumentException if two Rule elements share a name.
                    rules.Add(x.name, x.value);
                }
            }

            return rules;
        }
    }
}
