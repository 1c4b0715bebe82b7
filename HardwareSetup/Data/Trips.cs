/*
 * Holds trip and interlock settings and serializes them to a "trips" element. It raises change
 * events for XTrip, FilamentTimed and rejected MaxFilOn values so bound views stay in step. The
 * maximum filament-on time works together with the FilamentTimed flag. A valid MaxFilOn also
 * switches FilamentTimed on, and toXMLNode writes the time only while FilamentTimed is on, writing
 * 0 otherwise. The remaining settings are plain flags and a mode number, with no checks and no
 * events.
 */
using System;
using System.Xml.Linq;
using System.ComponentModel;
using CYMENEX.cuOptions;

namespace HardwareSetup
{
    public class Trips : INotifyPropertyChanged
    {
        private bool m_bEmTrip = true;
        private bool m_bXTrip = false;
        private bool m_blinkmulttofilament = true;
        private bool m_blinkmulttorvcheater = false;
        private bool m_bfiloffondisconnect = true;
        private int m_nxtripmode = 0;
        /// <summary>
        /// The limit is kept even while FilamentTimed is off and defaults to 15. The setter accepts
        /// only 1 to 720.
        /// </summary>
        private int m_nmaxfilon = 15;
        private bool m_bMaxFilOn = false;
        private bool m_bLinkRFtofilament = true;
        private bool m_btpgaugetrip = false;
        public event PropertyChangedEventHandler PropertyChanged;
        //Functions
        public XElement toXMLNode()
        {
            XElement tripsnode = new XElement("trips");
            XAttribute _emtrip = new XAttribute("emtrip", m_bEmTrip ? "1" : "0");
            XAttribute _xtrip = new XAttribute("xtrip", m_bXTrip ? "1" : "0");
            XAttribute _linkmulttofil = new XAttribute("linkmulttofilament", m_blinkmulttofilament ? "1" : "0");
            XAttribute _linkmulttorvcheater = new XAttribute("linkmulttorvcheater", m_blinkmulttorvcheater ? "1" : "0");
            XAttribute _filoffondisconnect = new XAttribute("filoffondisconnect", m_bfiloffondisconnect ? "1" : "0");
            XAttribute _xtripmode = new XAttribute("xtripmode", m_nxtripmode);
            XAttribute _linkrftofil = new XAttribute("linkrftofil", m_bLinkRFtofilament ? "1" : "0");
            int max;
            // For example, with a limit of 15 and FilamentTimed off, maxfilon is written as 0.
            // With FilamentTimed on, it is written as 15.
            if (m_bMaxFilOn)
                max = m_nmaxfilon;
            else
                max = 0;
            XAttribute _maxfilon = new XAttribute("maxfilon", max);
            XAttribute _tpgaugetrip = new XAttribute("tpgaugetrip", m_btpgaugetrip ? "1" : "0");
            // Attributes are added in this order, with linkrftofil last even though it is built
            // earlier.
            tripsnode.Add(_emtrip);
            tripsnode.Add(_xtrip);
            tripsnode.Add(_linkmulttofil);
            tripsnode.Add(_linkmulttorvcheater);
            tripsnode.Add(_filoffondisconnect);
            tripsnode.Add(_xtripmode);
            tripsnode.Add(_maxfilon);
            tripsnode.Add(_tpgaugetrip);
            tripsnode.Add(_linkrftofil);
            return tripsnode;
        }

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        //Properties
        public bool EmTrip
        {
            get { return m_bEmTrip; }
            set { m_bEmTrip = value; }
        }
        public bool XTrip
        {
            get { return m_bXTrip; }
            set 
            {
                // Raises the event only on an actual change, so setting the same value is silent.
                if (m_bXTrip != value)
                {
                    m_bXTrip = value;
                    NotifyPropertyChanged("XTrip");
                }
            }

        }
        public bool LinkRFToFilament
        {
            get { return m_bLinkRFtofilament; }
            set { m_bLinkRFtofilament = value; }
        }
        public bool LinkMultToFilament
        {
            get { return m_blinkmulttofilament; }
            set { m_blinkmulttofilament = value; }
        }
        public bool LinkMultToRVCHeater
        {
            get { return m_blinkmulttorvcheater; }
            set { m_blinkmulttorvcheater = value; }
        }
        public bool FilOffOnDisconnect
        {
            get { return m_bfiloffondisconnect; }
            set { m_bfiloffondisconnect = value; }
        }
        public int XTripMode
        {
            get { return m_nxtripmode; }
            set { m_nxtripmode = value; }
        }

        public int MaxFilOn
        {
            get
            {
                // Falls back to the library default only when timing is off and the stored limit
                // is 0. Otherwise it returns the stored limit, even while timing is off.
                if ((!m_bMaxFilOn) && (m_nmaxfilon == 0))
                {
                    return CYMENEX.cuOptions.cuOptions.GetMaxFilamentOnDefault();
                }
                return m_nmaxfilon;
            }            
            set
            {
                // A value from 1 to 720 is stored and turns timing on, which raises FilamentTimed.
                // Anything else, such as 0 or 721, keeps the old value and raises MaxFilOn so a
                // bound view reads back the unchanged value.
                if ((1 <= value) && (value<= 720))
                {
                    m_nmaxfilon = value;
                    FilamentTimed = true;
                }
                else
                {
                    NotifyPropertyChanged("MaxFilOn");
                }
            }
        }
        public bool TPGaugeTrip
        {
            get { return m_btpgaugetrip; }
            set { m_btpgaugetrip = value; }
        }
        public bool FilamentTimed
        {
            get { return m_bMaxFilOn; }
            set {
                // Clearing this flag keeps the stored limit. It only makes toXMLNode write 0 for
                // maxfilon.
                m_bMaxFilOn = value;
                NotifyPropertyChanged("FilamentTimed");
            }
        }
    }
}
