/*
 * Describes one ion source's settings and serializes them to XML. TuningPts pairs a mass with one
 * DAC value, and CombinedTuningPts holds a mass with both an alignment and a resolution value.
 * IonSourceData keeps the scalar settings, two lists of TuningPts for mass alignment and
 * resolution, and a list of DetectorData. toXMLNode writes the scalars as attributes of a
 * "settings" element and the tuning points under "tuningpts", and asks each detector to build its
 * own node. All three lists must be assigned before toXMLNode runs, since none has a default and
 * each is walked through Count.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace HardwareSetup
{
    public class TuningPts
    {
        public float Mass	
        {
            get{ return m_fMass;}
            set{m_fMass = value;}
        }	
        private float m_fMass = 0;
        public int Value	
        {
            get{ return m_nValue;}
            set{m_nValue = value;}
        }	
        private int m_nValue =0;

    }
    public class CombinedTuningPts
	{
		
        public float Mass	
        {
            get{ return m_fMass;}
            set{m_fMass = value;}
        }	
        private float m_fMass = 0;
        public int Alignment	
        {
            get{ return m_nAlign;}
            set{m_nAlign = value;}
        }	
        private int m_nAlign =0;
        public int Resolution	
        {
            get{ return m_nRes;}
            set{m_nRes = value;}
        }	
        private int m_nRes =0;
    };

    public class IonSourceData
    {
        private string m_strName = "";
        public string Name 
        {
            get{ return m_strName;}
            set{m_strName = value;}
        }

        private float m_fEmission = 0;
        public float Emission 
        {
            get{ return m_fEmission;}
            set{m_fEmission = value;}
        }

        /// <summary>
        /// Shared by every instance, it lists the electron energies 40 and 70; the per-instance
        /// default of 40 is its first entry.
        /// </summary>
        public static List<float> ElectronEnergyList = new List<float>{40,70};
        private float m_fElectronEnergy = 40;
        public float ElectronEnergy 
        {
            get{ return m_fElectronEnergy;}
            set{m_fElectronEnergy = value;}
        }
        private float m_fIonEnergy = 0;
        public float IonEnergy
        {
            get{ return m_fIonEnergy;}
            set{m_fIonEnergy = value;}
        }
        private float m_fExtractVolts = 0;
        public float ExtractVolts 
        {
            get{ return m_fExtractVolts;}
            set{m_fExtractVolts = value;}
        }
        /// <summary>
        /// Held and written as text rather than a number, so any string assigned goes into the mrp
        /// attribute unchanged.
        /// </summary>
        private string strMaxRecommendedPressure = "";
        public string MRP 
        {
            get{ return strMaxRecommendedPressure;}
            set{strMaxRecommendedPressure = value;}
        }
        private float m_fPoleBias = 0;
        public float PoleBias 
        {
            get{ return m_fPoleBias;}
            set{m_fPoleBias = value;}
        }
        private List<TuningPts> m_gAlignment;
        public List<TuningPts> Alignment 
        {
            get{ return m_gAlignment;}
            set{m_gAlignment = value;}
        }
        private List<TuningPts> m_gResolution;
        public List<TuningPts> Resolution 
        {
            get{ return m_gResolution;}
            set{m_gResolution = value;}
        }
        private List<DetectorData> m_gDetectors;
        public List<DetectorData> Detectors 
        {
            get{ return m_gDetectors;}
            set{m_gDetectors = value;}
        }
        public XElement toXMLNode()
        {
	        // Attributes are added in the order id, emission, ee, exv, ie, polebias, mrp, and the
	        // float values are formatted culture-independently by XmlConvert.
	        XElement theSource = new XElement( "settings" );

	        XAttribute attSrcName = new XAttribute("id", m_strName);
	        XAttribute attEmission = new XAttribute("emission", m_fEmission);
	        XAttribute attElectrEnergy = new XAttribute("ee", m_fElectronEnergy);
	        XAttribute attExtractVolts = new XAttribute("exv", m_fExtractVolts);
	        XAttribute attIonEnergy = new XAttribute("ie", m_fIonEnergy);
	        XAttribute attPoleBias = new XAttribute("polebias", m_fPoleBias);
	        XAttribute attMRP = new XAttribute("mrp", strMaxRecommendedPressure);

	        theSource.Add(attSrcName);
	        theSource.Add(attEmission);
	        theSource.Add(attElectrEnergy);
	        theSource.Add(attExtractVolts);
	        theSource.Add(attIonEnergy);
	        theSource.Add(attPoleBias);
	        theSource.Add(attMRP);

	        XElement TunePoints = new XElement("tuningpts");
	        XElement nodeMassDAC = new XElement("massdac");
	        XElement nodeResDAC = new XElement("resdac");
	        // Each alignment point becomes a mass element whose DAC value is written in lowercase
	        // hexadecimal with no prefix, so 4095 becomes "fff", while the mass stays decimal.
	        for(int ic=0; ic < m_gAlignment.Count;ic++)
	        {
		        XElement nodeMass = new XElement("mass");
		        nodeMass.SetAttributeValue("mass", m_gAlignment[ic].Mass);
		        nodeMass.SetAttributeValue("dac", Convert.ToString(m_gAlignment[ic].Value, 16));
		        nodeMassDAC.Add(nodeMass);
            }
	        // Resolution points follow the same pattern under resdac; both DAC groups are filled
	        // first and then added to tuningpts, massdac before resdac.
	        for (int ic = 0; ic < m_gResolution.Count; ic++)
	        {
		        XElement nodeRes = new XElement("res");
		        nodeRes.SetAttributeValue("mass",m_gResolution[ic].Mass);
		        nodeRes.SetAttributeValue("dac",Convert.ToString(m_gResolution[ic].Value,16));
		        nodeResDAC.Add(nodeRes);
	        }
	        TunePoints.Add(nodeMassDAC);
	        TunePoints.Add(nodeResDAC);
	        theSource.Add(TunePoints);

	        XElement nodeDetectors = new XElement("detectors");
	        // Each DetectorData builds its own element, which is added under detectors in list
	        // order; an empty list still writes an empty detectors node.
	        for (int ic = 0; ic < m_gDetectors.Count; ic++)
	        {
                XElement nodeDet = m_gDetectors[ic].toXMLNode();
			    nodeDetectors.Add(nodeDet);
	        }
	        theSource.Add(nodeDetectors);

	        return theSource;
        }
    }

}
