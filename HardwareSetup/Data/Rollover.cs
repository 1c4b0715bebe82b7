/*
 * Holds the roll-over coefficients M1, M2, B1, B2 and BP1, each with a default, plus a list of
 * per-mass factors, and writes them all as one rollover element.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace HardwareSetup
{
    public class RollOver
    {
        public RollOver()
        {
        }

        public float M1
        {
            set { m_fM1 = value; }
            get { return m_fM1; }
        }
        private float m_fM1 = -470.0f;

        public float M2
        {
            set { m_fM2 = value; }
            get { return m_fM2; }
        }
        private float m_fM2 = -250.0f;

        public float B1
        {
            set { m_fB1 = value; }
            get { return m_fB1; }
        }
        private float m_fB1 = 0.15f;

        public float B2
        {
            set { m_fB2 = value; }
            get { return m_fB2; }
        }
        private float m_fB2 = -0.91f;

        public float BP1
        {
            set { m_fBP1 = value; }
            get { return m_fBP1; }
        }
        private float m_fBP1 = 0.0012f;

        public List<MassFactor> MassFactors
        {
            set { m_gMassFactors = value; }
            get { return m_gMassFactors; }
        }
        /// <summary>
        /// Starts empty. If it is set to null, toXMLNode throws when it reads Count.
        /// </summary>
        private List<MassFactor> m_gMassFactors = new List<MassFactor>();

        public XElement toXMLNode()
        {
            // The five coefficients become attributes, added before any child elements.
            XElement rollover = new XElement("rollover");
            XAttribute m1v = new XAttribute("m1", this.m_fM1);
            XAttribute m2v = new XAttribute("m2", this.m_fM2);
            XAttribute b1v = new XAttribute("b1", this.m_fB1);
            XAttribute b2v = new XAttribute("b2", this.m_fB2);
            XAttribute bp1v = new XAttribute("bp1", this.m_fBP1);
            rollover.Add(m1v);
            rollover.Add(m2v);
            rollover.Add(b1v);
            rollover.Add(b2v);
            rollover.Add(bp1v);
            // Each MassFactor becomes a masspt child in list order. The list is not sorted here,
            // so it must be sorted beforehand, using MassFactor's CompareTo, if ascending masses
            // are wanted.
            for (int i = 0; i < this.MassFactors.Count; i++)
            {
                rollover.Add(MassFactors[i].toXMLNode());
            }
            return rollover;
        }
    }
}
