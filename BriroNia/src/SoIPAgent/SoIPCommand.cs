using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace BriroNia.SoIPAgent
{
    /// <summary>
    /// A command built from a copy of its settings element. The "format" attribute selects binary
    /// or text, with text as the default, and "hasParameter" marks commands that take a user value.
    /// </summary>
    public class SoIPCommand : XElement
    {
        //indicates the format of the command
        public enum CommandFormat { Binary=0, Text=1 };

        //indicates the format of the command, all commands refer to this member
        private CommandFormat _command_format;
        public CommandFormat Format
        {
            get { return _command_format; }
            set { _command_format = value; }
        }

        //indicates if the command is user-defined dependent (e.g. set volume of monitor, the volume value is user-defined)
        private bool _hasParameter;

        //the end of command (e.g. \r, \n, \r\n, and etc.)
        private byte[] enterCode;

        //indicates all the available variable attribute definition. 
        //non-use of this member for now
        private Dictionary<string, byte[]> attributeList;

        //indicates the command made for parameterized command or baked command
        private List<byte> CommandInBin;

        public bool HasParameter()
        {
            return _hasParameter;
        }

        public SoIPCommand(XElement element, string enter_code = "")
            : base(element)
        {
            attributeList = new Dictionary<string, byte[]>();
            _hasParameter = false;
            Format = CommandFormat.Text;
            if (element.HasAttributes)
            {
                if (element.Attribute("format") != null)
                {
                    // The match is case-sensitive: only "binary" or "hex" select Binary, and any
                    // other value leaves the command as Text.
                    if (element.Attribute("format").Value.Equals("binary") || element.Attribute("format").Value.Equals("hex"))
                    {
                        Format = CommandFormat.Binary;
                    }
                }

                if (element.Attribute("hasParameter") != null)
                {
                    // Only the exact value "1" marks a parameterized command.
                    if (element.Attribute("hasParameter").Value.Equals("1"))
                    {
                        _hasParameter = true;
                    }
                }
            }

            // Encoding.Default is the system ANSI code page, so text bytes depend on the machine's
            // locale.
            enterCode = Encoding.Default.GetBytes(enter_code);
            string cmd = Value;
            // Fixed commands are encoded once here and cached. Parameterized ones are rebuilt on
            // every GetCommandInBytes(int) call.
            if (!_hasParameter)
            {
                /*binary array with bytes representing hex string, e.g. 01 02 where 01 or 02 is hex number, no leading 0x*/
                if (Format == CommandFormat.Binary)
                {
                    CommandInBin = new List<byte>();
                    foreach (string cmd_part in cmd.Split(new char[]{' '},StringSplitOptions.RemoveEmptyEntries))
	                {
                        byte cmd_byte;
                        // A token that is not a one-byte hex value is skipped without error, so
                        // "01 ZZ 0D" yields 01 0D, and "1FF" is dropped as too large.
                        if (byte.TryParse(cmd_part, System.Globalization.NumberStyles.HexNumber, null, out cmd_byte))
                        {
                            CommandInBin.Add(cmd_byte);
                        }
	                }
                }
                else
                {
                    //text format
                    CommandInBin = Encoding.Default.GetBytes(cmd).ToList();
                }

                // The terminator always follows the command body.
                CommandInBin.AddRange(enterCode);
            }            
        }

        public byte[] GetCommandInBytes()
        {
            if (!_hasParameter) return CommandInBin.ToArray();
            // A parameterized command asked for without a value is built with 0.
            return GetCommandInBytes(0);
        }

        public byte[] GetCommandInBytes(int paramValue)
        {
            if (_hasParameter)
            {
                // Text commands take the value through string.Format, so {0} is the placeholder
                // and any literal brace must be doubled.
                string cmd = Value;
                //binary array with bytes representing hex string, e.g. 01 02 where 01 or 02 is hex number, no leading 0x
                if (Format == CommandFormat.Binary)
                {
                    CommandInBin = new List<byte>();
                    foreach (string cmd_part in cmd.Split(new char[]{' '},StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (cmd_part.StartsWith("X"))
                        //if contains user data
                        {
                            int byte_len;
                            // "Xn" inserts n bytes of the value. A missing or non-digit n means 1,
                            // n above 4 is cut to the 4 bytes of an int, and "X0" adds nothing.
                            if (cmd_part.Length < 2 || !int.TryParse(cmd_part.Substring(1, 1), out byte_len))
                            {
                                byte_len = 1;
                            }
                            byte_len = byte_len > 4 ? 4 : byte_len;

                            // Bytes come in BitConverter's order, low byte first on a
                            // little-endian machine. For example, 300 with "X2" gives 2C 01.
                            byte[] tmp = BitConverter.GetBytes(paramValue);
                            byte[] partial_data = new byte[byte_len];
                            Array.Copy(tmp, partial_data, byte_len);

                            CommandInBin.AddRange(partial_data);
                        }
                        else
                        {
                            byte cmd_byte;
                            if (byte.TryParse(cmd_part, System.Globalization.NumberStyles.HexNumber, null, out cmd_byte))
                            {
                                CommandInBin.Add(cmd_byte);
                            }
                        }
                    }
                }
                else
                {
                    //Text format
                    cmd = string.Format(cmd, paramValue);
                    CommandInBin = Encoding.Default.GetBytes(cmd).ToList();
                }
                CommandInBin.AddRange(enterCode);
            }
            // ToArray returns a new array, so a caller cannot alter the cached bytes.
            return CommandInBin.ToArray();
        }

        public string InnerText { get { return this.Value; } }
        /// <summary>
        /// Throws if the attribute is absent.
        /// </summary>
        public string AttributeValue(string attr_name) { return this.Attribute(attr_name).Value; }
    }
}
