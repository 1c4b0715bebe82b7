/*
 * Provides an index-and-text item for combo lists, and the mass/factor pairs held by RollOver.
 * MassFactor flags a mass as preset when its whole-number part is in a fixed list, sorts by mass,
 * and writes itself as a masspt XML element with number and value attributes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace HardwareSetup
{
    public class ProdComboItem
    {
        public ProdComboItem(int index, string description)
        {
            m_nIndex = index;
            m_sDescription = description;
        }
        public string Description
        {
            set { m_sDescription = value; }
            get { return m_sDescription; }
        }
        private string m_sDescription = "";

        public int Index
        {
            set { m_nIndex = value; }
            get { return m_nIndex; }
        }
        private int m_nIndex;

        public override string ToString()
        {
            // ToString returns the description, so lists that show items through ToString display
            // that text.
            return m_sDescription;
        }
    }

    public class MassFactor : System.IComparable
    {
        /// <summary>
        /// The cast truncates: a mass of 28.7 counts as preset (28), while 1.9 does not (1).
        /// </summary>
        private List<int> m_gListPresets = new List<int>(){2,4,14,15,17,18,28,29,32,36,38,40};
        public MassFactor(float Mass, float Factor)
        {
            m_fMass = Mass;
            m_fFactor = Factor;
            m_bIsPreset = m_gListPresets.Contains((int)Mass);
        }
        /// <summary>
        /// Leaves mass 0 and factor 0, with IsPreset false.
        /// </summary>
        public MassFactor()
        {

        }

        /// <summary>
        /// Never returns 0, so equal masses are reported as greater. y must be a MassFactor or the
        /// cast throws.
        /// </summary>
        public int CompareTo(object y)
        {
            if (this.Mass < ((MassFactor)y).Mass)
                return -1;
            return 1;
        }

        public float Mass
        {
            get
            {
                return m_fMass;
            }
            set
            {
                m_fMass = value;
                m_bIsPreset = m_gListPresets.Contains((int)Mass);
            }
        }
        private float m_fMass;
        public float Factor
        {
            get
            {
                return m_fFactor;
            }
            set
            {
                m_fFactor = value;
            }
        }
        private float m_fFactor;

        public bool IsPreset
        {
            // A value set by hand holds only until Mass is next set, which recomputes the flag.
            set{m_bIsPreset = value;}
            get{return m_bIsPreset;}
        }
        private bool m_bIsPreset;

        public System.Xml.Linq.XElement toXMLNode()
        {
            XElement massPT = new XElement("masspt");
            XAttribute num = new XAttribute("number", this.Mass);
            XAttribute massValue = new XAttribute("value", this.Factor);
            massPT.Add(num);
            massPT.Add(massValue);
            return massPT;
        }
    }
}
