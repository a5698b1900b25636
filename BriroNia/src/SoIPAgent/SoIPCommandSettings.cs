/*
 * Loads the settings XML and, in ParseCommands, builds two caches keyed by monitor name: command
 * key to SoIPCommand, and monitor to its list of receiver IPs. GetCommand and GetSoIPCommand
 * resolve a receiver IP and command key by joining those two caches, so a command is found through
 * whichever monitor lists that IP. The Update methods edit only the in-memory document, not the
 * caches. Their changes reach disk only when UpdateToFile runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.Xml;

namespace BriroNia.SoIPAgent
{
    /// <summary>
    /// Loads the settings XML once and caches commands and receiver IPs per monitor. The cached
    /// commands are copies of their elements, so later edits to the document do not change them.
    /// Only SetEnabled, DeleteMonitor and UpdateToFile write the file.
    /// </summary>
    public class SoIPCommandSettings
    {    
        /*for parsing purpose*/
        private string[] commands = { "monitor_on", "monitor_off", "monitor_stat", "monitor_inp", "EnterCode", "setvol"  };

        /*for storing purpose*/
        private Dictionary<string, Dictionary<string, SoIPCommand>> dictMonitorSoIPCommands = new Dictionary<string, Dictionary<string, SoIPCommand>>();

        /// <summary>
        /// Rebuilt for each monitor while parsing. After the constructor it holds the last
        /// monitor's terminator.
        /// </summary>
        private string strEnterCode;
        public SoIPCommandSettings(string pathtoSettings)
        {
            if (pathtoSettings.StartsWith("/")) pathtoSettings = pathtoSettings.Substring(1);
            pathtoSettings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pathtoSettings);
            PathToSettings = pathtoSettings;
            // XDocument.Load throws on a missing file or malformed XML, so the constructor fails
            // instead of producing an empty object.
            doc = XDocument.Load(pathtoSettings);
            ParseCommands(doc);/*here we go to parse all commands*/
        }

        public string GetLocalIP()
        {
            // Uses the first Host element. A missing Host, NetInfo or IP element throws
            // NullReferenceException.
            return doc.Descendants("Host").Select(a => a.Element("NetInfo")).FirstOrDefault().Element("IP").Value;
        }

        public byte[] GetCommand(string ip, string key, int? paramValue = null)
        {
            // An unknown IP or key yields an empty array, not null.
            SoIPCommand command = GetSoIPCommand(ip, key);
            if(command != null)
            {
                // For a command without parameters, the int overload ignores the value and returns
                // the prebuilt bytes. Without a value, a parameterized command is built with 0.
                if (paramValue != null)
                {
                    return command.GetCommandInBytes(paramValue.Value);
                }
                return command.GetCommandInBytes();
            }
            return new byte[0];
        }

        /*for temporary use to retrieve all monitor names*/
        private XDocument doc;
        private IEnumerable<string> GrepMonitors(XDocument doc)
        {
            // Every Monitor needs a name attribute or enumeration throws. Duplicate names are
            // yielded twice.
            return doc.Descendants("Monitor").Select(a => a.Attribute("name").Value);
        }
        
        private string PathToSettings;

        /*other monitors settings, IP addresses, Command, and etc..*/
        //setting monitor on
        public void SetEnabled(string monitor, bool enabled)
        {
            // Only the first Monitor with that name changes. The file is rewritten even when no
            // monitor matches.
            foreach (XElement element in doc.Descendants("Monitor"))
            {
                if (element.Attribute("name").Value == monitor)
                {
                    // "1" and "0" are the values CheckMonitor compares against.
                    element.SetAttributeValue("enable", enabled ? "1" : "0");
                    break;
                }
            }
            UpdateToFile();
        }

        //delete monitor
        public void DeleteMonitor(string monitor)
        {
            // Removing both cache entries makes GetSoIPCommand and GetRxIPs stop finding this
            // monitor at once, even before the file write.
            if(dictMonitorSoIPCommands.ContainsKey(monitor))
            {
                dictMonitorSoIPCommands.Remove(monitor);
            }

            if(dictIPListByMonitor.ContainsKey(monitor))
            {
                dictIPListByMonitor.Remove(monitor);
            }

            foreach (XElement element in doc.Descendants("Monitor"))
            {
                if (element.Attribute("name").Value == monitor)
                {
                    element.Remove();
                    break;
                }
            }            
            UpdateToFile();
        }
        
        //update monitor name
        public void UpdateMonitorName(string oldName, string newName)
        {
            // Only the document changes. The caches stay keyed by the old name.
            foreach (XElement element in doc.Descendants("Monitor"))
            {
                if (element.Attribute("name").Value == oldName)
                {
                    element.SetAttributeValue("name", newName);
                    break;
                }
            }            
        }

        //update command format
        public void UpdateCommandFormat(string monitor, string format)
        {           
            // Throws NullReferenceException if no Monitor has this name or it has no Commands
            // element.
            IEnumerable<XElement> commands = doc.Descendants("Monitor").Where(a => a.Attribute("name").Value == monitor).Select(a => a.Element("Commands")).FirstOrDefault().Elements("Command");
            foreach (XElement command in commands)
            {
                if(command.Attribute("name").Value != "EnterCode")
                {
                    // Lower-cased because SoIPCommand matches "binary" and "hex" case-sensitively.
                    command.SetAttributeValue("format", format.ToLower());
                }                
            }            
        }
        
        //update command value
        public void UpdateCommandValue(string monitor, string cmdName, params string[] values)
        {
            IEnumerable<XElement> commands = doc.Descendants("Monitor").Where(a => a.Attribute("name").Value == monitor).Select(a => a.Element("Commands")).FirstOrDefault().Elements("Command");
            foreach (XElement command in commands)
            {
                if (command.Attribute("name").Value == cmdName)
                {
                    // values[0] is always needed. For monitor_stat, values[1] and values[2] are
                    // needed as well, or IndexOutOfRangeException is thrown.
                    command.Value = values[0];
                    if (cmdName == "monitor_stat")
                    {
                        command.SetAttributeValue("on_stat", values[1]);
                        command.SetAttributeValue("off_stat", values[2]);
                    }
                    break;
                }
            }
        }

        //update to settings file
        public void UpdateToFile()
        {
            // XmlTextWriter truncates and rewrites the whole file from the current document.
            using (XmlTextWriter writer = new XmlTextWriter(PathToSettings, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented; 
                doc.WriteTo(writer);
            }
        }

		public bool CheckMonitor(string monitor)
        {
            // A missing monitor and a monitor without an enable attribute both give null, and
            // therefore count as enabled.
            XAttribute xattr = doc.Descendants("Monitor").Where(a => a.Attribute("name").Value == monitor).Select(a => a.Attribute("enable")).FirstOrDefault();
            if(xattr == null) return true;
            // Only the exact value "1" counts as enabled. For example, "true" reads as disabled.
            return xattr.Value == "1";
        }
        /*general purpose*/

        /*parsing all monitor names*/
        public IEnumerable<string> GetAllMonitors() { return GrepMonitors(doc); }
        
        /*select commands of a particular monitor; e.g. dictMonitorSoIPCommands["BENQ_W710ST001"]*/
        public Dictionary<string, SoIPCommand> GetSoIPCommandByMonitor(string monitor) { return dictMonitorSoIPCommands[monitor]; }

        /*parse command for each monitor, which is our dictionary object*/
        private void ParseCommands(XDocument doc)
        {            
            IEnumerable<string> monitors = GrepMonitors(doc);

            dictIPListByMonitor.Clear();/*monitor name corresponds to a list of rx ip addresses*/

            dictMonitorSoIPCommands.Clear();/*monitor name corresponds to a list of iocomponents*/

            foreach (string monitor in monitors)
            {
                // Takes the first Monitor with this name. A duplicate name makes the Add below
                // throw ArgumentException.
                IEnumerable<XElement> temp = doc.Descendants("Monitor").Where(a => a.Attribute("name").Value == monitor).Select(a => a.Element("Commands")).FirstOrDefault().Elements("Command");

                XElement enter_code_element = temp.Where(a => a.Attribute("name").Value == "EnterCode").FirstOrDefault();

                strEnterCode = string.Empty;
                if (enter_code_element != null)
                {
                    SoIPCommand temp_cmd = new SoIPCommand(enter_code_element);
                    string tempvalue = temp_cmd.InnerText;

                    // The EnterCode text is searched for the substrings "0d" and "0a", whatever
                    // its format. Both "0D 0A" and "0A 0D" give "\r\n", because CR is always
                    // appended before LF.
                    if (tempvalue.ToLower().IndexOf("0d") >= 0)/*for interpreting entercode, because soip socket doesn't accept special character*/
                    {
                        strEnterCode += "\r";
                    }
                    if (tempvalue.ToLower().IndexOf("0a") >= 0)
                    {
                        strEnterCode += "\n";
                    }
                }

                // Only names in the commands array are loaded, and others are ignored. If a name
                // repeats, the later element replaces the earlier one below.
                IEnumerable<XElement> selectedSoip = temp.Where(a => commands.Contains(a.Attribute("name").Value) && a.Attribute("name").Value != "EnterCode");

                Dictionary<string, SoIPCommand> soip = new Dictionary<string, SoIPCommand>();

                foreach (XElement element in selectedSoip)
                {
                    string key = element.Attribute("name").Value;
                    // Each command gets this monitor's terminator appended to its bytes.
                    SoIPCommand socmd = new SoIPCommand(element, strEnterCode);
                    if (soip.ContainsKey(key))
                    {
                        soip[key] = socmd;
                    }
                    else
                    {
                        soip.Add(key, socmd);
                    }
                }

                // EnterCode is stored without a terminator of its own, so callers can read its raw
                // text.
                if (enter_code_element != null) soip["EnterCode"] = new SoIPCommand(enter_code_element);
                dictMonitorSoIPCommands.Add(monitor, soip);
                
                // A Monitor without an IPList element throws NullReferenceException.
                List<string> iplist = doc.Descendants("Monitor").Where(a => a.Attribute("name").Value == monitor).Select(a => a.Element("IPList")).FirstOrDefault().Elements("IP").Select(o => o.Value).ToList();
                if (dictIPListByMonitor.ContainsKey(monitor))
                {
                    dictIPListByMonitor[monitor] = iplist;
                }
                else
                {
                    dictIPListByMonitor.Add(monitor, iplist);
                }
            }
        }      

        /*retrive all rx ip addresses by monitor name.*/
        private Dictionary<string, List<string>> dictIPListByMonitor = new Dictionary<string, List<string>>();
        public List<string> GetRxIPs(string monitor)
        {
            if(dictIPListByMonitor.ContainsKey(monitor))
            {
                return dictIPListByMonitor[monitor];
            }
            else if (monitor == "all")/*special command to grap all the rx ip addresses*/
            {
                // Reached only when no monitor is named "all". It reads the live document, so it
                // reflects edits, and returns each IP once in the order it first appears.
                return (from a in doc.Descendants("IP") where a.Parent.Name == "IPList" select a.Value).Distinct().ToList();
            }
            return new List<string>();
        }

        /*retrieve the command by using rx ip addrss and command key*/
        public SoIPCommand GetSoIPCommand(string ip, string cmd_key)
        {
            // If one IP is listed under several monitors that define the key, whichever pair the
            // join yields first wins. Null means no match.
            return (from a in dictMonitorSoIPCommands join b in dictIPListByMonitor on a.Key equals b.Key where a.Value.ContainsKey(cmd_key) && b.Value.Contains(ip) select a.Value[cmd_key]).FirstOrDefault();
        }
    }
}
