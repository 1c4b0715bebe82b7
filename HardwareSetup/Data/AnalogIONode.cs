/*
 * Holds the setup of analog input channels and analog outputs, and turns each one into an XML
 * element ("input" or "output") whose attributes carry its settings. An input gets its index in
 * one of three ways: from an explicit argument, from a static counter shared by all instances
 * built without arguments, or by copying another input. toXMLNode is the only place a name is
 * derived. If Name is empty when it runs, a one-based default is written back into the field
 * before serializing. Booleans are written as "1" or "0", and numbers are passed to XAttribute as
 * values.
 */
using System;
using System.Xml.Linq;
namespace HardwareSetup
{
    public class AnalogInputs
    {
        private bool m_bEnabled = false;
        /// <summary>
        /// Number of readings to average and the read period in milliseconds. Both are stored and
        /// serialized as given, with no range check.
        /// </summary>
        private int m_nAverageOf = 10;
        private int m_nReadEveryms = 100;
        private int m_nIndex;
        private string m_sName = "";
        private string m_sType = "none";
        /// <summary>
        /// Log is an int written verbatim to the "log" attribute.
        /// </summary>
        private int m_nLog = 0;
        /// <summary>
        /// Slope and intercept go unchanged to the "slope" and "intercept" attributes. A fresh
        /// input has slope 1 and intercept 0.
        /// </summary>
        private float m_fSlope = 1;
        private float m_fIntercept = 0;
        /// <summary>
        /// These limits are written as "underrangevoltage" and "overrangevoltage". By default they
        /// span -11 to 11.
        /// </summary>
        private float m_fUnderRange = -11; 
        private float m_fOverRange = 11;
        /// <summary>
        /// Static, so it is shared by every AnalogInputs. Only the parameterless constructor reads
        /// and advances it, and nothing here resets it.
        /// </summary>
        private static int CurrentCount = 0;
        //Functions
        public XElement toXMLNode()
        {
            XElement inputnode = new XElement("input");
            XAttribute _enabled = new XAttribute("enabled", m_bEnabled ? "1" : "0");
            XAttribute _averageof = new XAttribute("averageof", m_nAverageOf);
            XAttribute _readevery = new XAttribute("readeveryms",m_nReadEveryms);
            // An empty name is filled in here and kept. With m_nIndex 0 the field becomes AI1, and
            // Name returns AI1 from then on. This default is one-based, while the index
            // constructor uses the raw index.
            if (m_sName.CompareTo("") == 0)
            {
                m_sName = "AI" + (m_nIndex + 1);
            }
            XAttribute _name = new XAttribute("name",m_sName);
            XAttribute _type = new XAttribute("type",m_sType);
            XAttribute _log = new XAttribute("log",m_nLog);
            XAttribute _slope = new XAttribute("slope",m_fSlope);
            XAttribute _intercept = new XAttribute("intercept",m_fIntercept);
            XAttribute _UnderRange = new XAttribute("underrangevoltage", m_fUnderRange);
            XAttribute _OverRange = new XAttribute("overrangevoltage", m_fOverRange);

            // Attributes appear in the element in the order they are added here.
            inputnode.Add(_enabled);
            inputnode.Add(_averageof);
            inputnode.Add(_readevery);
            inputnode.Add(_name);
            inputnode.Add(_type);
            inputnode.Add(_log);
            inputnode.Add(_slope);
            inputnode.Add(_intercept);
            inputnode.Add(_UnderRange);
            inputnode.Add(_OverRange);
            return inputnode;
        }
        //Constructors
        public AnalogInputs(int nIndex)
        {
            // Name is built from the index as given, so 3 gives AI3. The static counter is neither
            // read nor advanced.
            m_nIndex = nIndex;
            Name = "AI" + nIndex;
        }

        public AnalogInputs()
        {
            // Takes the counter's current value, then advances it, so the first three inputs built
            // this way get indices 0, 1 and 2. Name stays empty until toXMLNode fills it.
            m_nIndex = CurrentCount;

            CurrentCount++;
        }
        public AnalogInputs(AnalogInputs anIns)
        {
            // A null source leaves every field at its default, including index 0, and does not
            // touch the counter. Otherwise every setting, Index and Name included, is copied
            // through the properties.
            if (anIns != null)
            {
                AverageOf = anIns.AverageOf;
                Enabled = anIns.Enabled;
                ReadEveryms = anIns.ReadEveryms;
                Index = anIns.Index;
                Intercept = anIns.Intercept;
                Log = anIns.Log;
                Name = anIns.Name;
                Slope = anIns.Slope;
                Type = anIns.Type;
                UnderRange = anIns.UnderRange;
                OverRange = anIns.OverRange;
            }
        }
        //Properties
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        public int AverageOf
        {
            get { return m_nAverageOf; }
            set { m_nAverageOf = value; }
        }

        public int ReadEveryms
        {
            get { return m_nReadEveryms; }
            set { m_nReadEveryms = value; }
        }
        public int Index
        {
            get { return m_nIndex; }
            set { m_nIndex = value; }
        }
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }
        public string Type
        {
            get { return m_sType; }
            set { m_sType = value; }
        }
        public int Log
        {
            get { return m_nLog; }
            set { m_nLog = value; }
        }
        public float Slope
        {
            get { return m_fSlope; }
            set { m_fSlope = value; }
        }
        public float Intercept
        {
            get { return m_fIntercept; }
            set { m_fIntercept = value; }
        }
        public float UnderRange
        {
            get { return m_fUnderRange; }
            set { m_fUnderRange = value; }
        }
        public float OverRange
        {
            get { return m_fOverRange; }
            set { m_fOverRange = value; }
        }
    }
    /// <summary>
    /// An analog output entry that holds only an enabled flag, serialized as an "output" element
    /// with "enabled" set to "1" or "0".
    /// </summary>
    public class AnalogOutputs
    {
        private bool m_bEnabled = false;
        //Functions
        public XElement toXMLNode()
        {
            XElement outputnode = new XElement("output");
            XAttribute _enabled = new XAttribute("enabled", m_bEnabled ? "1" : "0");

            outputnode.Add(_enabled);
            return outputnode;
        }
        //Properties
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }
    }
}
