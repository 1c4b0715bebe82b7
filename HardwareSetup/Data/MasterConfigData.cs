/*
 * Holds the control unit's master configuration (product, control unit use, sensor, inlet system,
 * detector, auxiliary IO, maximum mass and configuration template) and serializes it to a
 * "controlunit" XML element. Most setters compare the new value with the stored one and raise the
 * shared m_bChanged flag only when it differs. A caller can therefore assign a whole form's values
 * and then read Changed to learn whether anything moved. The flag is never cleared here and has to
 * be reset through Changed. The numeric product ID also picks the cuOptions product.
 */
using System;
using System.Xml.Linq;
using CYMENEX.cuOptions;


namespace HardwareSetup
{
    public class MasterConfigData
    {
        private int m_nProductID = 0;

        /// <summary>
        /// Assigning the same ID again does nothing, so a product chosen afterwards through
        /// cuOptionsProduct survives; assigning a different ID overwrites that choice.
        /// </summary>
        public int ProductID
        {
            get { return m_nProductID; }
            set
            {
                if (m_nProductID != value)
                {
                    m_nProductID = value;

                    // Known IDs map 104 to MICROVISION, 113 to EVISION, 114 to HPQ and 121 to
                    // HIGH_FREQ; any other ID, for example 200, falls back to MICROVISION.
                    switch (m_nProductID)
                    {
                        case 104:
                            m_gProduct = cuOptions.Product.MICROVISION;
                            break;
                        case 113:
                            m_gProduct = cuOptions.Product.EVISION;
                            break;
                        case 114:
                            m_gProduct = cuOptions.Product.HPQ;
                            break;
                        case 121:
                            m_gProduct = cuOptions.Product.HIGH_FREQ;
                            break;
                        default:
                            m_gProduct = cuOptions.Product.MICROVISION;
                            break;
                    }
                    
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Starts as MICROVISION, matching what the switch gives the starting ProductID of 0; since
        /// 0 equals the stored ID, assigning 0 first never runs the switch.
        /// </summary>
        private cuOptions.Product m_gProduct = cuOptions.Product.MICROVISION;
        public cuOptions.Product cuOptionsProduct
        {
            get { return m_gProduct; }
            set 
            {
                if (m_gProduct != value)
                {
                    m_bChanged = true;
                    m_gProduct = value;
                }
            }
        }

        private int m_nCUU = 0;
        public int CUU
        {
            get { return m_nCUU; }
            // CUU and SensorID store the value every time and let only the flag depend on the
            // comparison, which ends in the same state as the guarded setters.
            set 
            {
                if (m_nCUU != value)
                    m_bChanged = true;
                m_nCUU = value; 
            }
        }
        private int m_nSensorID = 0;
        public int SensorID
        {
            get { return m_nSensorID; }
            set 
            {
                if (m_nSensorID != value)
                    m_bChanged = true;
                m_nSensorID = value;
            }
        }
        private string m_sStrProductID = "";
        private string m_sStrCUU = "";
        private string m_sStrSensorType = "";
        private string m_sStrInletSystemID = "";
        private string m_sDetectorType = "";
        private string m_sStrDetectorType = "";
        private string m_sAuxIOUse = "";
        private string m_sAuxIOUseVar = "";
        private string m_sStrExtHardware = "";
        private string m_sStrExtHardwareEx = "";
        private string m_sMaxMass = "";
        /// <summary>
        /// Template name written to usercfg when nothing else is assigned.
        /// </summary>
        private string m_sConfigTemplate = "Config_MV2_OIS.xml";


        public string AuxIOUse
        {
            get{ return m_sAuxIOUse;}
            set 
            {
                // The string setters use CompareTo, so only a value that compares unequal to the
                // stored one is stored and raises the flag; assigning the same text leaves Changed
                // untouched.
                if (m_sAuxIOUse.CompareTo(value) != 0)
                {
                    m_bChanged = true;
                    m_sAuxIOUse = value;
                }
            }
        }

        public string AuxIOUseVar
        {
            get { return m_sAuxIOUseVar; }
            set
            {
                if (m_sAuxIOUseVar.CompareTo(value) != 0)
                {
                    m_bChanged = true;
                    m_sAuxIOUseVar = value;
                }
            }
        }

        public string MaxMass
        {
            get { return m_sMaxMass; }
            set
            {
                if (m_sMaxMass.CompareTo(value) != 0)
                {
                    m_bChanged = true;
                    m_sMaxMass = value;
                }
            }
        }


        public string DetectorType
        {
            get { return m_sDetectorType; }
            set 
            {
                if (m_sDetectorType.CompareTo(value) != 0)
                {
                    m_bChanged = true;
                    m_sDetectorType = value;
                }
             } 
        }

        public string ProductIDStr
        {
            get { return m_sStrProductID; }
            set
            {
                if (m_sStrProductID.CompareTo(value) != 0)
                {
                    m_bChanged = true;
                    m_sStrProductID = value;
                }
            }
        }
        public string CUUStr
        {
            get { return m_sStrCUU; }
            set 
            {
                if (m_sStrCUU.CompareTo(value) != 0)
                {
                    m_sStrCUU = value;
                    m_bChanged = true;
                }
            }
        }
        public string SensorType
        {
            get { return m_sStrSensorType; }
            set 
            {
                if (m_sStrSensorType.CompareTo(value) != 0)
                {
                    m_sStrSensorType = value;
                    m_bChanged = true;
                }
            }
        }

        public string ExtHardwareStr
        {
            get { return m_sStrExtHardware; }
            set
            {
                if (m_sStrExtHardware.CompareTo(value) != 0)
                {
                    m_sStrExtHardware = value;
                    m_bChanged = true;
                }
            }
        }

        public string ExtHardwareExStr
        {
            get { return m_sStrExtHardwareEx; }
            set
            {
                if (m_sStrExtHardwareEx.CompareTo(value) != 0)
                {
                    m_sStrExtHardwareEx = value;
                    m_bChanged = true;
                }
            }
        }


        public string DetectorTypeStr
        {
            get { return m_sStrDetectorType; }
            set
            {
                if (m_sStrDetectorType.CompareTo(value) != 0)
                {
                    m_sStrDetectorType = value;
                    m_bChanged = true;
                }
            }
        }

        private int m_nInletSystemID = 0;
        /// <summary>
        /// Numeric inlet ID paired with InletStr; the two are set independently and both written to
        /// the inletsystemid node.
        /// </summary>
        public int InletID
        {
            get { return m_nInletSystemID; }
            set 
            {
                if (m_nInletSystemID != value)
                {
                    m_nInletSystemID = value;
                    m_bChanged = true;
                }
            }
        }
        public string InletStr
        {
            get { return m_sStrInletSystemID; }
            set 
            {
                if (m_sStrInletSystemID.CompareTo(value) != 0)
                {
                    m_sStrInletSystemID = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Shared flag for every tracked setter; only the Changed setter can put it back to false.
        /// </summary>
        private bool m_bChanged = false;
        public bool Changed
        {
            get { return m_bChanged; }
            set 
            {
                m_bChanged = value;
            }
        }

        /// <summary>
        /// Plain property: a different template name is stored without touching m_bChanged, so it
        /// alone never makes Changed true.
        /// </summary>
        public string ConfigTemplate
        {
            get { return m_sConfigTemplate; }
            set { m_sConfigTemplate = value; }
        }

        /// <summary>
        /// Builds one child per setting in a fixed order; the number-and-text pairs use "value" and
        /// "text" attributes, with the numeric IDs written in decimal.
        /// </summary>
        public XElement toXMLNode()
        {

            XElement ndMasterConfig = new XElement("controlunit");


            XElement ndProductID = new XElement("productid");
            // The numeric ID is written, not the cuOptions product, so a product set only through
            // cuOptionsProduct does not appear in the XML.
            XAttribute attrValue = new XAttribute("value", m_nProductID);
            ndProductID.Add(attrValue);
            XAttribute attrText = new XAttribute("text", m_sStrProductID);
            ndProductID.Add(attrText);
            ndMasterConfig.Add(ndProductID);

            XElement ndCUU = new XElement("controlunituse");
            attrValue = new XAttribute("value", m_nCUU);
            ndCUU.Add(attrValue);
            attrText = new XAttribute("text", m_sStrCUU);
            ndCUU.Add(attrText);
            ndMasterConfig.Add(ndCUU);


            XElement ndSensorType = new XElement("sensorid");
            attrValue = new XAttribute("value", m_nSensorID);
            ndSensorType.Add(attrValue);
            attrText = new XAttribute("text", m_sStrSensorType);
            ndSensorType.Add(attrText);
            ndMasterConfig.Add(ndSensorType);

            XElement ndInletID = new XElement("inletsystemid");
            attrValue = new XAttribute("value", m_nInletSystemID);
            ndInletID.Add(attrValue);
            attrText = new XAttribute("text", m_sStrInletSystemID);
            ndInletID.Add(attrText);
            ndMasterConfig.Add(ndInletID);

            XElement nddetectortype = new XElement("detectortype");
            // Here the value attribute is itself a string, DetectorType, with DetectorTypeStr as
            // its text.
            attrValue = new XAttribute("value", m_sDetectorType);
            nddetectortype.Add(attrValue);
            attrText = new XAttribute("text", m_sStrDetectorType);
            nddetectortype.Add(attrText);
            ndMasterConfig.Add(nddetectortype);

            XElement ndauxiouse = new XElement("auxiouse");
            attrValue = new XAttribute("value", m_sAuxIOUse);
            ndauxiouse.Add(attrValue);
            // The auxiouse node takes its text from ExtHardwareStr, and auxiousevariant below
            // takes its text from ExtHardwareExStr.
            attrText = new XAttribute("text", m_sStrExtHardware);
            ndauxiouse.Add(attrText);
            ndMasterConfig.Add(ndauxiouse);

            XElement ndauxiousevariant = new XElement("auxiousevariant");
            attrValue = new XAttribute("value", m_sAuxIOUseVar);
            ndauxiousevariant.Add(attrValue);
            attrText = new XAttribute("text", m_sStrExtHardwareEx);
            ndauxiousevariant.Add(attrText);
            ndMasterConfig.Add(ndauxiousevariant);

            // Maximum mass and the template carry only a value attribute, with no text.
            XElement ndmaxmass = new XElement("maxmass");
            attrValue = new XAttribute("value", m_sMaxMass);
            ndmaxmass.Add(attrValue);
            ndMasterConfig.Add(ndmaxmass);

            XElement nduserconfig = new XElement("usercfg");
            attrValue = new XAttribute("value", m_sConfigTemplate);
            nduserconfig.Add(attrValue);
            ndMasterConfig.Add(nduserconfig);

            return ndMasterConfig;
        }

    }
}
