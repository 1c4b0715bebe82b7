/*
 * Models digital I/O ports as groups of eight bits and expands them into a flat bit list, with bit
 * j of port i at position 8*i+j. Setting Ports triggers RefreshBits, which parses each port's
 * binary strings, names each bit, and applies reservations looked up in the options library. Those
 * lookups use gauge and auxiliary settings held in static fields by ReservedIOParams, so that call
 * must come before setting Ports for them to take effect. toXMLNode reverses the expansion and
 * packs each port's bits back into binary strings. The summary properties list bit names by role.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace HardwareSetup
{
    public class DigitalIO
    {
        /*
        0-7 Pa Bits
        8-15Pb Bits
                ID: connected:outputs:timeoutbits:timeout
         */
        private bool m_nttlhigh = true;
        private bool m_nenabledeglitch = true;
        private int m_ndeglitchms = 100;
        /// <summary>
        /// The port list and the bit list expanded from it. toXMLNode expects eight bits per port
        /// in the bit list, which is how RefreshBits builds it.
        /// </summary>
        private List<DigitalPort> m_nDigitalPorts;
        private List<DigitalBit> m_DigitalBits;
        private string m_sInputSummary = "";
        private string m_sOutputSummary = "";
        private string m_sReservedSummary = "";
        /// <summary>
        /// Static, so shared by every DigitalIO. ReservedIOParams sets these and RefreshBits reads
        /// them.
        /// </summary>
        private static int m_nGaugeType = 0;
        private static int m_nAuxIO = 0;
        private static int m_nAuxIOVar = 0;

        //Functions
        public XElement toXMLNode()
        {
            XElement digionode = new XElement("digitalio");
            XAttribute _ttlhigh = new XAttribute("ttlhigh", m_nttlhigh ? "1" : "0");
            XAttribute _enabledeglitch = new XAttribute("enabledeglitch", m_nenabledeglitch ? "1" : "0");
            XAttribute _deglitchms = new XAttribute("deglitchms", m_ndeglitchms);
            digionode.Add(_ttlhigh);
            digionode.Add(_enabledeglitch);
            digionode.Add(_deglitchms);
             
            // Requires Ports to be set. Each port produces one "port" element.
            for (int i = 0; i < m_nDigitalPorts.Count; i++)
            {
                XElement portnode = new XElement("port");
                XAttribute _ID = new XAttribute("id", m_nDigitalPorts[i].ID);
                string conn = "", outp = "",timeoutbits="";                                                                                                                
                // Walks from bit 7 down to 0 so each string starts with the most significant bit,
                // the form RefreshBits parses back in base 2. For example, with only bits 0 and 2
                // connected, conn is 00000101.
                for (int j = 7; j >= 0; j--)
                {                
                    conn += m_DigitalBits[i * 8 + j].Connected ? "1" : "0";
                    outp += m_DigitalBits[i * 8 + j].Output ? "1" : "0";
                    timeoutbits += m_DigitalBits[i * 8 + j].TimedOut ? "1" : "0";
                }                
                XAttribute _conn = new XAttribute("connected", conn);
                XAttribute _outputs = new XAttribute("outputs", outp);
                XAttribute _timeoutbits = new XAttribute("timeoutbits", timeoutbits);
                // The timeout value comes from the port object, not from the bits.
                XAttribute _timeout = new XAttribute("timeout", m_nDigitalPorts[i].Timeout);
                portnode.Add(_ID);
                portnode.Add(_conn);
                portnode.Add(_outputs);
                portnode.Add(_timeoutbits);
                portnode.Add(_timeout);
                digionode.Add(portnode);
            }
            return digionode;
        }

        //Properties
        public bool TTLHigh
        {
            get { return m_nttlhigh; }
            set { m_nttlhigh = value; }
        }
        public bool TTLLow
        {
            get { return !m_nttlhigh; }
            set { m_nttlhigh = !value; }
        }
        public bool EnableDeglitch
        {
            get { return m_nenabledeglitch; }
            set { m_nenabledeglitch = value; }
        }
        public int Deglitchms
        {
            get { return m_ndeglitchms; }
            set { m_ndeglitchms = value; }
        }
        public void AddPort()
        {
            
        }
        public List<DigitalPort> Ports
        {
            get { return m_nDigitalPorts; }
            
            // Replacing the port list rebuilds the whole bit list, so per-bit settings made
            // through DigitalBits are discarded.
            set
            {
                m_nDigitalPorts = value;
                RefreshBits();
            }
        }

        public List<DigitalBit> DigitalBits
        {
            get
            {
                return m_DigitalBits;
            }
            // Takes the list as given, with no check against Ports. The loop appends names to the
            // summary fields, but each summary getter rebuilds its field before returning.
            set
            {
                m_DigitalBits = value;
                for (int i = 0; i < m_DigitalBits.Count;i++)
                {
                    if (m_DigitalBits[i].Output)
                    {
                        m_sOutputSummary += m_DigitalBits[i].Name + " ";
                    }
                    else
                    {
                        m_sInputSummary += m_DigitalBits[i].Name + " ";
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilt on every read from the connected input bits that are not reserved. Each name is
        /// followed by a space, for example "PA0 PA3 ".
        /// </summary>
        public string InputSummary
        {
            get
            {
                m_sInputSummary = "";
                for (int i = 0; i < m_DigitalBits.Count; i++)
                {
                    if (m_DigitalBits[i].Connected && !m_DigitalBits[i].Output && !m_DigitalBits[i].Reserved)
                    {
                        m_sInputSummary += m_DigitalBits[i].Name + " ";
                    }
                }
                return m_sInputSummary;
            }
        
        }
        /// <summary>
        /// Rebuilt on every read from the connected output bits that are not reserved, in the same
        /// space-separated form.
        /// </summary>
        public string OutputSummary
        {
            get 
            {
                m_sOutputSummary = "";
                for (int i = 0; i < m_DigitalBits.Count;i++)
                {
                    if (m_DigitalBits[i].Connected && m_DigitalBits[i].Output && !m_DigitalBits[i].Reserved)
                    {
                        m_sOutputSummary += m_DigitalBits[i].Name + " ";
                    }
                }
                return m_sOutputSummary; 
            }
        }
        /// <summary>
        /// Lists the connected reserved bits in either direction, rebuilt on every read.
        /// </summary>
        public string ReservedSummary
        {
            get
            {
                m_sReservedSummary = "";
                for (int i = 0; i < m_DigitalBits.Count; i++)
                {
                    if (m_DigitalBits[i].Connected && m_DigitalBits[i].Reserved)
                    {
                        m_sReservedSummary += m_DigitalBits[i].Name + " ";
                    }
                }
                return m_sReservedSummary;
            }
        }

        /// <summary>
        /// Stores reservation settings in static fields shared by all instances. They only affect
        /// bits built by later RefreshBits calls.
        /// </summary>
        public static void ReservedIOParams(int GaugeType, int AuxIO,int AuxIOVar)
        {
            m_nGaugeType = GaugeType;
            m_nAuxIO = AuxIO;
            m_nAuxIOVar = AuxIOVar;
        }


        public void RefreshBits()
        {
            // Starts a fresh list, so the existing DigitalBit objects are dropped.
            m_DigitalBits = new List<DigitalBit>();
            for (int i = 0; i < m_nDigitalPorts.Count; i++)
            {
                // Each port string is read in base 2, so bit j of the value is character 7-j of an
                // eight-character string.
                int connected = Convert.ToInt32(m_nDigitalPorts[i].Connected, 2);
                int outputs = Convert.ToInt32(m_nDigitalPorts[i].Outputs, 2);
                int timedout = Convert.ToInt32(m_nDigitalPorts[i].TimeoutBits, 2);
                for (int j = 0; j < 8; j++)
                {
                    bool conn = (connected & (1 << j)) == (1 << j);
                    bool outp = (outputs & (1 << j)) == (1 << j);
                    bool timeout = (timedout & (1 << j)) == (1 << j);
                    // Only port 0 is named A, and every later port is named B. For example, port 1
                    // bit 5 becomes PB5.
                    string name = "P" + (i == 0 ? "A" : "B") + j;
                    int index = 8 * i + j;
                    bool reserved = false;
                    // Two lookups, one by gauge type and one by the auxiliary I/O settings. The
                    // uint casts select the overload that takes those values.
                    int gaugereserved = CYMENEX.cuOptions.cuOptions.GetDigIOBitReserved(index, m_nGaugeType);
                    int auxreserved = CYMENEX.cuOptions.cuOptions.GetDigIOBitReserved(index, (uint)m_nAuxIO, (uint)m_nAuxIOVar);
                    // A code of 2 from either lookup wins over a 1 from the other: the bit is
                    // reserved and forced to output, overriding the port's outputs string. Code 1
                    // reserves it as an input. Any other code keeps the parsed values.
                    if ((gaugereserved == 2) || (auxreserved == 2))
                    {
                        reserved = true;
                        outp = true;                        
                    }
                    else if ((gaugereserved == 1)|| (auxreserved == 1))
                    {
                        reserved = true;
                        outp = false;
                    }
                    DigitalBit newBit = new DigitalBit(name, conn, outp, timeout, reserved);
                    // Appends to the summary fields, which the summary getters clear before
                    // rebuilding.
                    if (conn && outp != false)
                    {
                        m_sOutputSummary += name + " ";
                    }
                    else if (conn && !outp)
                    {
                        m_sInputSummary += name + " ";
                    }
                    m_DigitalBits.Add(newBit);
                }
            }
        }
    }
}
