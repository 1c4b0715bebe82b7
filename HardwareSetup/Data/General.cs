/*
 * Holds general instrument settings as plain get/set properties with starting values (mains
 * frequency 50, ADC ratio 425.53, the rest zero or empty) and turns them into XML. toXMLNode
 * builds a single "general" element with one child per setting in a fixed order. Each child
 * carries its number in a "value" attribute, and filament type and RF configuration also carry
 * their text in a "text" attribute. No property checks its input, so whatever was assigned is
 * written out as is.
 */
using System;
using System.Xml.Linq;


namespace HardwareSetup
{
    public class General
    {
        private int m_nFilamentTypeIndex = 0;
        private int m_nActiveFil = 0;
        private int m_nRFConfig = 0;
        private int m_nModbusMode = 0;
        /// <summary>
        /// Kept as a long and written in hexadecimal with a 0x prefix, unlike the decimal values
        /// beside it.
        /// </summary>
        private long m_nExclude50MThreshold = 0;

        public int MainsFreq
        {
            get { return m_nMainsFreq; }
            set { m_nMainsFreq = value; }
        }

        public long Exclude50MThreshold
        {
            get { return m_nExclude50MThreshold; }
            set { m_nExclude50MThreshold = value; }
        }

        public int ModbusMode
        {
            get { return m_nModbusMode; }
            set { m_nModbusMode = value; }
        }

        private string m_sFilamentType = "";
        /// <summary>
        /// Backed by m_sRFConfig declared below, and written as the text of the rfconfiguration
        /// node next to the RFConfig number.
        /// </summary>
        public string StrRFConfig
        {
            get { return m_sRFConfig; }
            set { m_sRFConfig = value; }
        }

        public int RFConfig
        {
            get { return m_nRFConfig; }
            set { m_nRFConfig = value; }
        }
        public int ActiveFilament
        {
            get { return m_nActiveFil; }
            set { m_nActiveFil = value; }
        }
        private float m_fADC_RATIO = 425.53f;
        public float ADC_RATIO
        {
            get { return m_fADC_RATIO; }
            set { m_fADC_RATIO = value; }
        }
        private string m_sRFConfig = "";
        /// <summary>
        /// Backed by m_sFilamentType declared above, and written as the text of the filamenttype
        /// node beside FilamentTypeIndex.
        /// </summary>
        public string FilamentType
        {
            get { return m_sFilamentType; }
            set { m_sFilamentType = value; }
        }
        public int FilamentTypeIndex
        {
            get { return m_nFilamentTypeIndex; }
            set { m_nFilamentTypeIndex = value; }
        }
        private int m_nMainsFreq = 50;

        public XElement toXMLNode()
        {
            XElement ndGeneral = new XElement("general");
            XElement ndActiveFil = new XElement("activefilnumber");
            XAttribute attrValue = new XAttribute("value", m_nActiveFil);
            ndActiveFil.Add(attrValue);
            ndGeneral.Add(ndActiveFil);


            XElement ndFilType = new XElement("filamenttype");
            attrValue = new XAttribute("value", m_nFilamentTypeIndex);
            XAttribute attrText = new XAttribute("text", m_sFilamentType);
            ndFilType.Add(attrValue);
            ndFilType.Add(attrText);
            ndGeneral.Add(ndFilType);

            XElement ndRFConfiguration = new XElement("rfconfiguration");
            attrValue = new XAttribute("value", m_nRFConfig);
            attrText = new XAttribute("text", m_sRFConfig);
            ndRFConfiguration.Add(attrValue);
            ndRFConfiguration.Add(attrText);
            ndGeneral.Add(ndRFConfiguration);

            XElement ndModbusMode = new XElement("modbusmode");
            attrValue = new XAttribute("value", m_nModbusMode);
            ndModbusMode.Add(attrValue);
            ndGeneral.Add(ndModbusMode);

            XElement ndADCRatio = new XElement("adc_ratio");
            // A float attribute is formatted by XmlConvert, so the default ratio is written as
            // 425.53 whatever the current culture.
            attrValue = new XAttribute("value", m_fADC_RATIO);
            ndADCRatio.Add(attrValue);
            ndGeneral.Add(ndADCRatio);

            XElement ndExclude50mThreshold = new XElement("exclude50mthreshold");
            // Convert.ToString with base 16 gives lowercase digits with no prefix, so 255 becomes
            // "0xff"; a negative value comes out as its 16-digit two's-complement form.
            attrValue = new XAttribute("value", "0x" + Convert.ToString(m_nExclude50MThreshold, 16));
            ndExclude50mThreshold.Add(attrValue);
            ndGeneral.Add(ndExclude50mThreshold);

            XElement ndMainsFreq = new XElement("mainsfreq");
            attrValue = new XAttribute("value", m_nMainsFreq);
            ndMainsFreq.Add(attrValue);
            ndGeneral.Add(ndMainsFreq);
            return ndGeneral;
        }


    }

}
