/*
 * Models one digital I/O bit and one digital port. DigitalBit derives a mode string (None, Input,
 * Output or a reserved variant) and an image file name from its connected, output and reserved
 * flags, and raises PropertyChanged for Mode, Output, TimedOut and ImageName. Setting Mode drives
 * the flags, and setting Connected recomputes Mode; the two setters call each other but stop once
 * the value no longer changes. ModeInfo links a bit to the matching Digitals entry from
 * DigitalIOProvider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace HardwareSetup
{
    public class DigitalBit : INotifyPropertyChanged
    {
        public DigitalBit() { }
        /// <summary>
        /// Mode text and image are recomputed from the copied flags rather than copied, so they
        /// match those flags.
        /// </summary>
        public DigitalBit(DigitalBit digBit)
        {
            m_strName = digBit.Name;
            m_bConnected = digBit.Connected;
            m_bOutput = digBit.Output;
            m_bTimedOut = digBit.TimedOut;
            m_bReserved = digBit.m_bReserved;
            m_ImageName = GetImage();
            CalculateModeString();
        }
        public DigitalBit(string strName, bool bConnected, bool bOutput, bool bTimedOut, bool bReserved)
        {
            m_strName = strName;
            m_bConnected = bConnected;
            m_bOutput = bOutput;
            m_bTimedOut = bTimedOut;
            m_bReserved = bReserved;
            m_ImageName = GetImage();
            CalculateModeString();
        }
        /// <summary>
        /// Reserved changes the text only when the bit is connected; an unconnected bit is "None"
        /// whatever its other flags. For example, connected, reserved and not output gives
        /// "Reserved Input".
        /// </summary>
        private void CalculateModeString()
        {
            if (m_bConnected)
            {
                if (m_bReserved)
                {
                    if (m_bOutput)
                        m_sMode = "Reserved Output";
                    else
                        m_sMode = "Reserved Input";
                }
                else
                {
                    if (m_bOutput)
                        m_sMode = "Output";
                    else
                        m_sMode = "Input";
                }
            }
            else
                m_sMode = "None";
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public bool Reserved
        {
            get { return m_bReserved; }
        }

        private string m_strName = "N/A"; 
        private bool m_bConnected;
        private bool m_bOutput;
        private bool m_bTimedOut;
        private string m_sMode = "None";
        private bool m_bReserved;

        private string m_ImageName = "digioNone.png";
        /// <summary>
        /// Follows the same decision tree as CalculateModeString and returns one of five relative
        /// file names.
        /// </summary>
        private string GetImage()
        {
            if (m_bConnected)
            {
                if (m_bOutput)
                {
                    if(m_bReserved)
                        return new Uri("digioROutput.png", UriKind.Relative).ToString();
                    return new Uri("digioOutput.png", UriKind.Relative).ToString();
                }
                if (m_bReserved)
                    return new Uri("digioRInput.png", UriKind.Relative).ToString();


                return new Uri("digioInput.png", UriKind.Relative).ToString();
            }
            return new Uri("digioNone.png", UriKind.Relative).ToString();
        }

        private Digitals _digs;
        public Digitals ModeInfo
        {
            get
            {
                // The match is looked up lazily from a fresh provider list and cached. Reserved
                // modes have no entry there, so the result stays null and the lookup repeats on
                // each get. The cache is not cleared when Mode changes through other setters.
                if (_digs == null)
                {
                    DigitalIOProvider dioP = new DigitalIOProvider();
                    List<Digitals> _dioList = dioP.GetListDigitalIO;
                    for (int i = 0; i < _dioList.Count; i++)
                    {
                        if (_dioList[i].Mode.CompareTo(m_sMode) == 0)
                            _digs = _dioList[i];
                    }
                }
                return _digs;
            }
            set
            {
                // value must not be null, because its Mode is read next and runs the full Mode
                // setter cascade.
                _digs = value;
                this.Mode = _digs.Mode;

            }
        }

        public string Mode
        {
            get { return m_sMode; }
            set
            {
                // Skipping equal values is what ends the mutual calls with the Connected setter.
                if (value.CompareTo(m_sMode) != 0)
                {
                    m_sMode = value;
                    if (m_sMode.CompareTo("None") == 0)
                    {
                        Output = false;
                        Connected = false;
                        TimedOut = false;
                    }
                    else if (m_sMode.CompareTo("Input") == 0)
                    {
                        // Output is cleared before Connected is set, so the Connected setter
                        // rebuilds the mode from the output flag as "Input" again and leaves Mode
                        // unchanged.
                        Output = false;
                        Connected = true;
                        TimedOut = false;
                    }
                    else if (m_sMode.CompareTo("Output") == 0)
                    {
                        // Output is set first for the same reason, and TimedOut is left as it was.
                        // Any other string, including the reserved modes, updates only the text
                        // and image.
                        Output = true;
                        Connected = true;
                    }

                    // GetImage reads the flags, so the image follows the flags that were just set.
                    ImageName = GetImage();
                    NotifyPropertyChanged("Mode");
                }
            }
        }

        public string Name
        {
            set { m_strName = value; }
            get { return m_strName; }
        }
        public bool Connected
        {
            set
            {
                if (m_bConnected != value)
                {
                    m_bConnected = value;
                    // Picks Input or Output from the current output flag, dropping any reserved
                    // wording. The reserved flag itself stays and still affects the image. Only
                    // "Mode" is notified, not "Connected".
                    Mode = m_bConnected == true ? (m_bOutput == true ? "Output" : "Input") : "None";
                }
            }
            get { return m_bConnected; }
        }
        public bool Output
        {
            set
            {
                if (m_bOutput != value)
                {
                    m_bOutput = value;
                    NotifyPropertyChanged("Output");
                }
            }
            get { return m_bOutput; }
        }
        public bool TimedOut
        {
            set
            {
                if (m_bTimedOut != value)
                {
                    m_bTimedOut = value;
                    NotifyPropertyChanged("TimedOut");
                }
            }
            get { return m_bTimedOut; }
        }
        public string ImageName
        {
            set
            {
                if (m_ImageName.CompareTo(value) != 0)
                {
                    m_ImageName = value;
                    NotifyPropertyChanged("ImageName");
                }
            }
            get { return m_ImageName; }
        }
    }

    public class DigitalPort
    {
        public DigitalPort() { }

        /// <summary>
        /// For example, 'B' becomes the ID "B"; without this constructor the ID is "A".
        /// </summary>
        public DigitalPort(char portName)
        {
            ID = Convert.ToString(portName);
        }

        public string ID
        {
            set 
            { 
                m_sId = value;
            }
            get
            {
                return m_sId;
            }
        }

        private string m_sId = "A";

        public string Connected
        {
            set { m_sConnected = value; }
            get { return m_sConnected; }
        }
        /// <summary>
        /// Connected, Outputs and TimeoutBits default to eight-character strings, and their setters
        /// do not check length or content.
        /// </summary>
        private string m_sConnected = "00000000";

        public string Outputs
        {
            set { m_sOutputs = value; }
            get { return m_sOutputs; }
        }
        private string m_sOutputs = "00000000";
        public string TimeoutBits
        {
            set
            {
                m_sTimeoutBits = value;
            }
            get
            {
                return m_sTimeoutBits ;
            }
        }
        private string m_sTimeoutBits = "00000000";
        public int Timeout
        {
            set 
            { 
                m_nTimeout = value;
            }
            get
            {
                return m_nTimeout;
            }
        }
        private int m_nTimeout = 0;
    }
}
