/*
 * Describes one diagnostic input channel: whether it is read, how many readings are averaged and
 * how often it is read. Its display name is looked up by index in a shared table of 24 names.
 * toXMLNode writes these settings as an input element.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace HardwareSetup
{
    public class Diagnostics
    {
        /// <summary>
        /// This table is static and shared by every instance. Name indexes it directly, so Index
        /// must lie in 0 to 23 or Name throws.
        /// </summary>
        public static string[] m_gStrDiagnostics = new string[]{"3.3V","RF Ident","Extraction Monitor","-15V",
            "RF Temperature","RF Tune Voltage","+24V","-130V","Ion Energy","SEM Monitor","Source Current Monitor","Mass DAC","Filament Current","Electron Energy",
            "Resolution","Pole Bias","Electrometer Temperature","+15V","Internal Temperature","Vacuum Gauge Input",
            "External Input 2","External Input 1","External Input 0","External Input 3"};

        public XElement toXMLNode()
        {
            XElement input = new XElement("input");
            XAttribute id = new XAttribute("id", this.Index);
            // Enabled is written as "1" or "0", not as true or false.
            XAttribute enabled = new XAttribute("enabled", m_bEnabled == true ? "1" : "0");
            XAttribute averageof = new XAttribute("averageof", this.m_nAverageOf);
            XAttribute readeveryms = new XAttribute("readeveryms", this.m_nReadEveryms);
            input.Add(id);
            input.Add(enabled);
            input.Add(averageof);
            input.Add(readeveryms);
            return input;
        }

      

        public Diagnostics() { }
        /// <summary>
        /// The read interval comes before the averaging count here, the reverse of their order in
        /// the XML.
        /// </summary>
        public Diagnostics(int id, bool enabled, int readevery, int avg)
        {
            this.Enabled = enabled;
            this.AverageOf = avg;
            this.ReadEveryms = readevery;
            this.Index = id;
        }

        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }
        private bool m_bEnabled;

        public int AverageOf
        {
            get { return m_nAverageOf; }
            set { m_nAverageOf = value; }
        }
        private int m_nAverageOf = 10;

        public int ReadEveryms
        {
            get { return m_nReadEveryms; }
            set { m_nReadEveryms = value; }
        }
        private int m_nReadEveryms = 100;

        public int Index
        {
            get { return m_nIndex; }
            set { m_nIndex = value; }
        }
        private int m_nIndex;

        public string Name
        {
            get
            {
                return m_gStrDiagnostics[m_nIndex];
            }
        }
    }
} 
