/*
 * Supplies the three selectable digital modes and the type behind each choice. Every read of
 * GetListDigitalIO builds a new list of None, Input and Output. Digitals compares and hashes by
 * its mode text, so separately built entries with the same mode count as equal.
 */
using System.Collections.Generic;
using System;

namespace HardwareSetup
{
    public class DigitalIOProvider
    {
        public List<Digitals> GetListDigitalIO
        {
            get
            {
                return new List<Digitals>()
            {
                new Digitals(){Mode = "None"},
                new Digitals(){Mode = "Input"},
                new Digitals(){Mode = "Output"}
            };
            }
        }
    }

    public class Digitals
    {
        string m_sMode;
        public string Mode
        {
            get { return m_sMode; }
            set { m_sMode = value; }
        }
        public override string ToString()
        {
            return m_sMode;
        }

        public string ImageName
        {
            get
            {
                // Modes outside these three yield an empty string.
                if (m_sMode.CompareTo("None") == 0)
                    return new Uri("digioNone.png", UriKind.Relative).ToString();
                if (m_sMode.CompareTo("Input") == 0)
                    return new Uri("digioInput.png", UriKind.Relative).ToString();
                if (m_sMode.CompareTo("Output") == 0)
                    return new Uri("digioOutput.png", UriKind.Relative).ToString();
                return "";
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // obj must be a Digitals, or the cast throws; a null Mode on this side also throws.
            return this.Mode.CompareTo(((Digitals)obj).Mode) == 0;
        }

        public override int GetHashCode()
        {
            return Mode.GetHashCode();
        }
    }
}
