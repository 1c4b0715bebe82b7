/*
 * Holds one inlet's setup and reports changes through INotifyPropertyChanged so bound views can
 * refresh. Setting Description looks up the inlet in the options library and resets both Factor
 * and DefaultFactor to that inlet's factor. The events are raised for Factor, DefaultFactor and
 * then Description, in that order. toXMLNode writes the description, the fixed and cancalibrate
 * flags and the two factors as attributes of an "inlet" element. The list of available inlet types
 * is not written.
 */
using System;
using System.Xml.Linq;
using System.ComponentModel;
namespace HardwareSetup
{
    public class Inlets : INotifyPropertyChanged
    {
        private string m_sDescription = "No Orifice";
        private bool m_bFixed = true;
        private bool m_bCanCalibrate = false;
        private float m_fDefaultFactor = 1;
        private float m_fFactor = 1;
        /// <summary>
        /// Starts as a one-element array whose entry is null. The setter replaces it without
        /// raising an event.
        /// </summary>
        private string[] m_AvailableInletTypes = new string[1];
        public event PropertyChangedEventHandler PropertyChanged;
        //Functions
        public XElement toXMLNode()
        {
            XElement inletnode = new XElement("inlet");
            XAttribute _description = new XAttribute("description", m_sDescription);
            XAttribute _fixed = new XAttribute("fixed", m_bFixed ? "1" : "0");
            XAttribute _cancalibrate = new XAttribute("cancalibrate", m_bCanCalibrate ? "1" : "0"); 
            XAttribute _defaultfactor = new XAttribute("defaultfactor", m_fDefaultFactor);
            XAttribute _factor = new XAttribute("factor", m_fFactor);
            inletnode.Add(_description);
            inletnode.Add(_fixed);
            inletnode.Add(_cancalibrate);
            inletnode.Add(_defaultfactor);
            inletnode.Add(_factor);
            return inletnode;
        }
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        //Properties
        public string Description
        {
            get { return m_sDescription; }
            set 
            {
                // A null value is ignored: no field changes and no event is raised.
                if (value == null)
                {
                    return;
                }
                m_sDescription = value;
                // Any earlier or calibrated Factor is overwritten by the library's factor for the
                // new inlet.
                CYMENEX.cuOptions.cuOptions.Inlet newInlet = CYMENEX.cuOptions.cuOptions.getInletIDFromString(value);
                float factor = CYMENEX.cuOptions.cuOptions.GetInletFactor((int)newInlet);
                Factor = factor;
                DefaultFactor = factor;
                NotifyPropertyChanged("Description");

            }
        }
        /// <summary>
        /// Fixed is serialized but raises no change event, unlike the other settings.
        /// </summary>
        public bool Fixed
        {
            get { return m_bFixed; }
            set { m_bFixed = value; }
        }
        public bool CanCalibrate
        {
            get { return m_bCanCalibrate; }
            set 
            { 
                m_bCanCalibrate = value;
                NotifyPropertyChanged("CanCalibrate");
            }
        }
        public float DefaultFactor
        {
            get { return m_fDefaultFactor; }
            set 
            { 
                m_fDefaultFactor = value;
                NotifyPropertyChanged("DefaultFactor");
            }
        }
        /// <summary>
        /// Can be set directly after Description to hold a value other than the default factor.
        /// Each set raises an event, even when the value is unchanged.
        /// </summary>
        public float Factor
        {
            get { return m_fFactor; }
            set 
            { 
                m_fFactor = value;
                NotifyPropertyChanged("Factor");
            }
        }
        public string[] AvailableInlets
        {
            get { return m_AvailableInletTypes; }
            set { m_AvailableInletTypes = value; }
        }
    }
}
