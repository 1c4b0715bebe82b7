/*
 * Keeps detector settings for two filaments and writes them as attributes of one "detector"
 * element. For each filament it holds a factor, a voltage and a calibration date string, plus a
 * default sensitivity and a default voltage. Every value is a plain field behind a get/set
 * property with no checks. toXMLNode reads the values as they stand when it is called, so the
 * settings can be changed in any order beforehand.
 */
using System.Xml.Linq;
namespace HardwareSetup
{
    public class DetectorData
    {
        /// <summary>
        /// Per-filament factors and voltages, each defaulting to 0 and written unchanged.
        /// </summary>
        private float m_fFactorFil1 = 0, m_fFactorFil2 = 0;
        private float m_fVoltageFil1 = 0, m_fVoltageFil2 = 0;
        private float m_fdefaultsensitivity = 0;
        private float m_fdefaultvolts = 0;
        /// <summary>
        /// Calibration dates are kept as text and written verbatim. Until they are set, each holds
        /// this placeholder string.
        /// </summary>
        private string m_scaldatefil1 = "0000-00-00_00:00:00";
        private string m_scaldatefil2 = "0000-00-00_00:00:00";

        //Functions
        public XElement toXMLNode()
        {
            XElement detectornode = new XElement("detector");
            XAttribute _factorfil1 = new XAttribute("factorfil1", m_fFactorFil1);
            XAttribute _factorfil2 = new XAttribute("factorfil2", m_fFactorFil2);
            XAttribute _voltsfil1 = new XAttribute("voltsfil1", m_fVoltageFil1);
            XAttribute _voltsfil2 = new XAttribute("voltsfil2", m_fVoltageFil2);
            XAttribute _defaultsensitivity = new XAttribute("defaultsensitivity", m_fdefaultsensitivity);
            XAttribute _defaultvolts = new XAttribute("defaultvolts", m_fdefaultvolts);
            XAttribute _cald1 = new XAttribute("caldatefil1", m_scaldatefil1);
            XAttribute _cald2 = new XAttribute("caldatefil2", m_scaldatefil2);

            // The attribute order in the element follows the order of these Add calls.
            detectornode.Add(_factorfil1);
            detectornode.Add(_factorfil2);
            detectornode.Add(_voltsfil1);
            detectornode.Add(_voltsfil2);
            detectornode.Add(_defaultsensitivity);
            detectornode.Add(_defaultvolts);
            detectornode.Add(_cald1);
            detectornode.Add(_cald2);
            return detectornode;
        }

        //Properties
        public float factorfil1
        {
            get { return m_fFactorFil1; }
            set { m_fFactorFil1 = value; }
        }
        public float factorfil2
        {
            get { return m_fFactorFil2; }
            set { m_fFactorFil2 = value; }
        }
        public float voltagefil1
        {
            get { return m_fVoltageFil1; }
            set { m_fVoltageFil1 = value; }
        }
        public float voltagefil2
        {
            get { return m_fVoltageFil2; }
            set { m_fVoltageFil2 = value; }
        }
        public float defaultsensitivity
        {
            get { return m_fdefaultsensitivity; }
            set { m_fdefaultsensitivity = value; }
        }
        public float defaultvolts
        {
            get { return m_fdefaultvolts; }
            set { m_fdefaultvolts = value; }
        }
        public string caldatefil1
        {
            get { return m_scaldatefil1; }
            set { m_scaldatefil1 = value; }
        }
        public string caldatefil2
        {
            get { return m_scaldatefil2; }
            set { m_scaldatefil2 = value; }
        }
    }
}
