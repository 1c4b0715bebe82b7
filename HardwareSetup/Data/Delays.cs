/*
 * Holds instrument delay settings and total-pressure settings, and turns each into an XML element.
 * Delays keeps five integer delays with defaults and an array of AccuracyDelays entries; toXMLNode
 * writes each delay as a child element with a value attribute under a delays element.
 * TotalPressure keeps a type, calibration factor, description, calibration date text and control
 * method, and writes them as attributes of a totalpressure element. Its AnalogSettings are kept on
 * the object but are not written to that element.
 */
using System.Linq;
using System.Xml.Linq;
using static CYMENEX.cuOptions.cuOptions;

namespace HardwareSetup
{
    public class Delays
    {
        /// <summary>
        /// The five single-attribute children are added in a fixed order, followed by an
        /// accuracydelays child with one accuracy element per entry, each holding id, value and
        /// count.
        /// </summary>
        public XElement toXMLNode()
        {
            XElement delay = new XElement("delays");
            XElement det = new XElement("detectorswitchtofaraday");
            XAttribute detval = new XAttribute("value", this.m_nDetectorSwitchToFaraday);
            det.Add(detval);

            XElement detTomult = new XElement("detectorswitchtomult");
            XAttribute detTomultval = new XAttribute("value", this.m_nDetectorSwitchToMult);
            detTomult.Add(detTomultval);

            XElement massper = new XElement("massmoveperamu");
            XAttribute maperval = new XAttribute("value", this.m_nMassMovePerAMU);
            massper.Add(maperval);

            XElement mass = new XElement("massmoveconstant");
            XAttribute massval = new XAttribute("value", this.m_nMassMoveConstant);
            mass.Add(massval);

            XElement zero = new XElement("zero");
            XAttribute zeroval = new XAttribute("value", this.m_nZero);
            zero.Add(zeroval);

            XElement accs = new XElement("accuracydelays");
            // Exactly nine entries are written. Accuracys has no default, so it must first be set
            // to an array of at least nine elements, or indexing throws. Entries past the ninth
            // are left out.
            for (int i = 0; i < 9; i++)
            {
                XElement acc = new XElement("accuracy");

                XAttribute accid = new XAttribute("id", m_nAccuracys[i].ID);

                XAttribute accval = new XAttribute("value", m_nAccuracys[i].Value);

                XAttribute acccount = new XAttribute("count", m_nAccuracys[i].Count);
                acc.Add(accid);
                acc.Add(accval);
                acc.Add(acccount);
                accs.Add(acc);

            }
            delay.Add(det);
            delay.Add(detTomult);
            delay.Add(massper);
            delay.Add(mass);
            delay.Add(zero);
            delay.Add(accs);

            return delay;
        }
        public int DetectorSwitchToFaraday
        {
            get { return m_nDetectorSwitchToFaraday; }
            set { m_nDetectorSwitchToFaraday = value; }
        }
        private int m_nDetectorSwitchToFaraday = 3000000;

        public int DetectorSwitchToMult
        {
            get { return m_nDetectorSwitchToMult; }
            set { m_nDetectorSwitchToMult = value; }
        }
        private int m_nDetectorSwitchToMult = 1000000;

        public int MassMovePerAMU
        {
            get { return m_nMassMovePerAMU; }
            set { m_nMassMovePerAMU = value; }
        }
        private int m_nMassMovePerAMU = 10;

        public int MassMoveConstant
        {
            get { return m_nMassMoveConstant; }
            set { m_nMassMoveConstant = value; }
        }
        private int m_nMassMoveConstant = 600;

        public int Zero
        {
            get { return m_nZero; }
            set { m_nZero = value; }
        }
        private int m_nZero = 30000;

        public AccuracyDelays[] Accuracys
        {
            get { return m_nAccuracys; }
            set { m_nAccuracys = value; }
        }
        /// <summary>
        /// Starts null, and nothing in this class fills it.
        /// </summary>
        private AccuracyDelays[] m_nAccuracys;
    }

    public class TotalPressure
    {
        /// <summary>
        /// Only the five scalar fields become attributes, so a round trip through this element
        /// alone loses AnalogSettings.
        /// </summary>
        public XElement toXMLNode()
        {
            XElement tp = new XElement("totalpressure");
            XAttribute type = new XAttribute("type", this.m_nType);
            XAttribute cal = new XAttribute("calfactor", this.m_nCalFactor);
            XAttribute desc = new XAttribute("description", this.m_sDescription);
            XAttribute date = new XAttribute("caldate", this.m_sCalDate);
            XAttribute controlMethod = new XAttribute("controlmethod", this.m_nControlMethod);
            tp.Add(type);
            tp.Add(cal);
            tp.Add(desc);
            tp.Add(date);
            tp.Add(controlMethod);
            return tp;
        }

        public TotalPressure() { }
        /// <summary>
        /// Only type and description are set here. The calibration factor stays 1.0, the date keeps
        /// its default text and the control method stays 0.
        /// </summary>
        public TotalPressure(int type, string desc)
        {
            m_nType = type;
            m_sDescription = desc;
        }

        /// <summary>
        /// Copying goes through the property setters, so the AnalogSettings setter gives the new
        /// object its own AnalogInputs instance instead of sharing obj's.
        /// </summary>
        public TotalPressure(TotalPressure obj)
        {
            this.CalFactor = obj.CalFactor;
            this.Description = obj.Description;
            this.Type = obj.Type;
            this.ControlMethod = obj.ControlMethod;
            this.AnalogSettings = obj.AnalogSettings;
            this.CalDate = obj.CalDate;
        }
        #region AnalogSettings
        AnalogInputs m_AnalogSettings;
        public AnalogInputs AnalogSettings
        {
            set
            {
                // A null value stays null. Any other value is wrapped in a newly constructed
                // AnalogInputs, so this field never refers to the instance the caller passed.
                m_AnalogSettings = value != null ? new AnalogInputs(value) : null;
            }
            get { return m_AnalogSettings; }
        }
        #endregion
        int m_nType;
        public int Type
        {
            set { m_nType = value; }
            get { return m_nType; }
        }

        float m_nCalFactor = 1.0f;
        public float CalFactor
        {
            set { m_nCalFactor = value; }
            get { return m_nCalFactor; }
        }

        string m_sDescription = "NONE FITTED";
        public string Description
        {
            set { m_sDescription = value; }
            get { return m_sDescription; }
        }

        string m_sCalDate = "0000-00-00_00:00:00";
        public string CalDate
        {
            set { m_sCalDate = value; }
            get { return m_sCalDate; }
        }

        int m_nControlMethod;
        public int ControlMethod
        {
            set { m_nControlMethod = value; }
            get { return m_nControlMethod; }
        }
    }
}
