/*
 * Downloads two XML configuration documents from the server hosting the page, parses them into
 * typed settings objects, binds those objects to the page's controls, and writes edited values
 * back into the documents when saving. LoadXML starts the master document download;
 * MasterConfig_Completed parses it into m_MasterConfig and then chains the download of the main
 * document, whose handler runs the Request* parsers and then the Bind* methods, because most
 * parsers and binders read m_MasterConfig[0]. On the production tab, selection handlers cascade:
 * choosing a CUU fills the sensor list, choosing a sensor fills the inlet list, and each step can
 * reset dependent master values. SaveXML runs every Update* method to rebuild the XML nodes from
 * the in-memory objects, then passes both documents to the page script's onsave. Product ID checks
 * for 113 and 114 turn features on or off throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Net;
using System.Windows.Browser;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using cuOptions = CYMENEX.cuOptions;
using System.Resources;

namespace HardwareSetup
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// Instance used for lookups such as accuracy tables, inlet text and per-source defaults;
        /// other lookups go through static members of cuOptions.cuOptions instead. The constructor
        /// calls InitialiseData after LoadXML has only started the asynchronous download.
        /// </summary>
        private CYMENEX.cuOptions.cuOptions m_cuOpts = new CYMENEX.cuOptions.cuOptions();
        /// <summary>
        /// One entry per "controlunit" element of the master document, but only index 0 is ever
        /// read or written, so the page needs that element to exist. It stays null until
        /// MasterConfig_Completed has parsed the master document, which is why the RVC checkbox and
        /// hardware handlers test it for null.
        /// </summary>
        private MasterConfigData[] m_MasterConfig = null;

        /// <summary>
        /// Built from every "trips" element; only index 0 is bound, saved or reset.
        /// </summary>
        private Trips[] m_Trips = null;

        /// <summary>
        /// Holds one entry after RequestTotalPressure unless the product ID is 113 and the document
        /// has no totalpressure element, in which case it can be empty; several methods check
        /// Length for that reason.
        /// </summary>
        private TotalPressure[] m_TotalPressure = null;

        /// <summary>
        /// Resized by RequestInlets and rebuilt by UpdateInletsAvailable so its length always
        /// equals GetNumInlets for the current inlet system and aux IO variant.
        /// </summary>
        private Inlets[] m_Inlets = null;

        /// <summary>
        /// Returned by the AvailableInletTypes property as the same list instance, so callers that
        /// modify the returned list modify this field.
        /// </summary>
        private List<int> m_AvailableInletTypes = new List<int>();

        /// <summary>
        /// Shown in lbl_serialnumber by BindGeneral, so a value set through SerialNumber only
        /// appears if it is assigned before the main config has loaded.
        /// </summary>
        private string m_SerialNumber = "CYMENEX104-00000000";
        /// <summary>
        /// Copied into txtFriendlyName by BindGeneral; SaveXML reads the text box, not this field,
        /// so later edits never flow back here.
        /// </summary>
        private string m_FriendlyName = "Friendly Name";

        /// <summary>
        /// One IonSourceData per "settings" element; cut down to the first entry for product ID
        /// 113. The source combo, filter combo and calibration display all index into it with their
        /// SelectedIndex.
        /// </summary>
        private IonSourceData[] m_Sources = null;
        /// <summary>
        /// Mirrors both the checkZeroBeamOff box and the "zerobeamoff" attribute of the ionsource
        /// element, which UpdateSource writes back as "1" or "0".
        /// </summary>
        private bool m_ZeroBeamOff = false;

        /// <summary>
        /// A List rather than an array because the input at CUUAI_ACTUAL_TOTAL_PRESSURE is removed
        /// from it while a pressure gauge is selected (it then lives in
        /// m_TotalPressure[0].AnalogSettings) and reinserted when the gauge is deselected.
        /// </summary>
        List<AnalogInputs> m_AnalogIns = null;
        private AnalogOutputs[] m_AnalogOuts = null;
        private Diagnostics[] m_Diagnostics = null;

        /// <summary>
        /// Only index 0 is used; it is null or empty when the document has no digitalio element and
        /// the product has no digital IO.
        /// </summary>
        private DigitalIO[] m_Digitals = null;
        private List<DigitalBit> m_LstDigBits = new List<DigitalBit>();

        /// <summary>
        /// Loaded only when the product ID is 114, so it stays null for other products and
        /// UpdateRollover then leaves the document's rollover element untouched.
        /// </summary>
        private RollOver[] m_Rollover = null;
        private Delays[] m_Delays = null;
        private General[] m_General = null;

        /// <summary>
        /// Both URIs are built once in LoadXML; m_ConfigURI is only requested after the master
        /// document download has completed.
        /// </summary>
        private Uri m_ConfigURI = null;
        private Uri m_MasterConfigURI = null;

        /// <summary>
        /// The parsed main configuration; the Update* methods edit this document in place, so it
        /// also holds the state that SaveXML sends.
        /// </summary>
        private XDocument m_ConfigXMLDoc = null;

        /// <summary>
        /// The parsed master configuration; UpdateMasterConfig replaces its whole content with the
        /// element produced from m_MasterConfig[0].
        /// </summary>
        private XDocument m_MasterConfigXMLDoc = null;

        /// <summary>
        /// Scheme, host and port of the hosting server, set alongside the config URIs in LoadXML.
        /// </summary>
        private string m_sHost = "";

        /// <summary>
        /// False while Config_Completed restores the loaded production selections, so the cascading
        /// list handlers do not reset inlet and aux IO values while only replaying what was loaded.
        /// Set to true once the production lists are populated; from then on user changes do reset
        /// the dependent values.
        /// </summary>
        private bool m_bProductionInit = false;

        /// <summary>
        /// Nothing is bound here: the controls are filled only after both asynchronous downloads
        /// have completed.
        /// </summary>
        public Page()
        {
            // An empty culture name gives the invariant culture, so every Convert.ToSingle and
            // String.Format in this class reads and writes numbers with a '.' decimal separator
            // whatever the browser's locale.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("");
            InitializeComponent();
            // Only starts the first download; every data field is still null when the constructor
            // returns.
            LoadXML();

            m_cuOpts.InitialiseData();
        }

        /// <summary>
        /// Shows the text in tbError and then throws, so a caller that reaches this from a catch
        /// block does not carry on with its remaining steps; in a handler the exception leaves the
        /// handler.
        /// </summary>
        private void HandleException(String exception)
        {
            tbError.Text = exception;

            throw new Exception(exception);
        }

        /// <summary>
        /// Builds both configuration URIs from the host and port of the page's own document URI and
        /// starts the master download; the main config is requested later by
        /// MasterConfig_Completed.
        /// </summary>
        public void LoadXML()
        {
            try
            {

                WebClient client = new WebClient();
                client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(MasterConfig_Completed);

                // HtmlPage.Document.DocumentUri is the address of the hosting HTML page, so the
                // XML files are always read from the same server under its /Config folder.
                UriBuilder ubuilder = new UriBuilder(HtmlPage.Document.DocumentUri);

                // Appended as a "version" query value so every load produces a distinct request
                // URL and an earlier cached copy of either XML file is not reused.
                long ticks = DateTime.Now.Ticks;

                // The port is included only when UriBuilder reports a positive one; the scheme is
                // always http whatever scheme the page itself uses.
                if (ubuilder.Port > 0)
                {
                    m_sHost="http://" + ubuilder.Host + ":" + ubuilder.Port;
                    m_MasterConfigURI = new Uri("http://" + ubuilder.Host + ":" + ubuilder.Port + "/Config/masterConfig.xml?version=" + ticks);
                    m_ConfigURI = new Uri("http://" + ubuilder.Host + ":" + ubuilder.Port + "/Config/Config.xml?version=" + ticks);
                }
                else
                {
                    m_sHost="http://" + ubuilder.Host;
                    m_MasterConfigURI = new Uri("http://" + ubuilder.Host + "/Config/masterConfig.xml?version=" + ticks);
                    m_ConfigURI = new Uri("http://" + ubuilder.Host + "/Config/Config.xml?version=" + ticks);
                }

                // Only the master document is fetched here because parsing the main document
                // depends on values in m_MasterConfig.
                client.DownloadStringAsync(m_MasterConfigURI);
            }
            catch (Exception ex)
            {
                HandleException(ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds every section of both XML documents from the in-memory objects, trims and
        /// checks the friendly name, then hands the documents to the page script. The Update* calls
        /// modify the documents even when the name check fails and nothing is sent.
        /// </summary>
        public void SaveXML()
        {
            // Runs first so the master document has its ConfigTemplate recomputed from the current
            // product and sensor before anything is sent.
            UpdateMasterConfig();
            UpdateGeneral();
            UpdateInlets();
            UpdateTrips();
            UpdateTotalPressure();
            UpdateRollover();
            UpdateSource();
            UpdateAnalogIO();
            UpdateDigitalIO();
            UpdateDelays();

            string sFriendlyName = "";
            // Names longer than 31 characters are cut to their first 31 and written back into the
            // text box, so a 40-character name keeps characters 0 to 30.
            if (txtFriendlyName.Text.Length > 31)
            {
                sFriendlyName = txtFriendlyName.Text.Substring(0, 31);
                txtFriendlyName.Text = sFriendlyName;
            }

            // The same character check as the live text-change validation; it runs after
            // truncation so the stored text is what gets validated.
            if (CheckFriendlyName())
            {
                sFriendlyName = txtFriendlyName.Text;

                String mConfig = "";
                // The master document is sent only when its Changed flag is set; otherwise an
                // empty string goes in its place.
                if (m_MasterConfig[0].Changed)
                    mConfig = m_MasterConfigXMLDoc.ToString();

                // Invokes the page script's onsave as a constructor with three string arguments:
                // the friendly name, the master document text (possibly empty) and the main
                // document text.
                HtmlPage.Window.CreateInstance("onsave", sFriendlyName, mConfig, m_ConfigXMLDoc.ToString());
            }
            else
            {
                MessageBox.Show("The friendly name contains invalid characters.\r\nPlease correct this before trying to save", "Error", MessageBoxButton.OK);
            }
        }

        public string SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; }
        }

        public string FriendlyName
        {
            get { return m_FriendlyName; }
            set { m_FriendlyName = value; }
        }

        /// <summary>
        /// Writes the chosen template file name into the master data, then replaces the entire
        /// content of the master document with the single element built from m_MasterConfig[0].
        /// </summary>
        public void UpdateMasterConfig()
        {
            // CheckUserCfg picks the template from the current product and sensor, so a sensor
            // change made on the production tab changes the template saved here.
            string cfgTemplate = CheckUserCfg();
            m_MasterConfig[0].ConfigTemplate = cfgTemplate;

            XElement masterConfig = m_MasterConfig[0].toXMLNode();
            // ReplaceNodes on an XDocument replaces all its child nodes, so any comments or other
            // top-level nodes of the loaded master document are dropped and only the new root
            // remains.
            m_MasterConfigXMLDoc.ReplaceNodes(masterConfig);
        }

        /// <summary>
        /// Swaps the first "general" element for a fresh one from m_General[0]; First throws if the
        /// document has none.
        /// </summary>
        public void UpdateGeneral()
        {
            XElement general = m_General[0].toXMLNode();
            // Get Existing Node
            XElement myNode = m_ConfigXMLDoc.Descendants("general").First();
            myNode.ReplaceWith(general);
        }

        /// <summary>
        /// Writes only inlets whose description is not "Not fitted", counting them in a first pass
        /// to size the array and filling it in a second. Example: three inlets with the second "Not
        /// fitted" give two nodes, for inlets 0 and 2.
        /// </summary>
        public void UpdateInlets()
        {
            // fill array of old nodes
            int nValid = 0;
            // The comparison is exact and case-sensitive through CompareTo, so a description such
            // as "not fitted" still counts as a fitted inlet.
            for (int i = 0; i < m_Inlets.Count(); i++)
            {
                if (m_Inlets[i].Description.CompareTo("Not fitted") != 0)
                    nValid++;
            }
            XElement[] xNodes = new XElement[nValid];
            int nIndex = 0;
            for (int i = 0; i < m_Inlets.Count(); i++)
            {
                if (m_Inlets[i].Description.CompareTo("Not fitted") != 0)
                {
                    XElement node = m_Inlets[i].toXMLNode();
                    xNodes[nIndex] = node;
                    nIndex++;
                }
            }
            // Get Existing Node
            if (m_ConfigXMLDoc.Descendants("inlets").Count() == 0)
            {
                // With no existing "inlets" element, a new one is added under "controlunit" only
                // when at least one fitted inlet exists; otherwise the document is left without
                // one.
                if (xNodes.Length > 0)
                {
                    XElement nodes = new XElement("inlets");
                    for (int i = 0; i < xNodes.Length; i++)
                    {
                        nodes.Add(xNodes[i]);
                    }
                    m_ConfigXMLDoc.Element("controlunit").Add(nodes);
                }
            }
            else
            {
                // An existing element has its children replaced, so with zero fitted inlets it is
                // emptied rather than removed.
                XElement myNode = m_ConfigXMLDoc.Descendants("inlets").First();
                myNode.ReplaceNodes(xNodes);
            }
        }

        /// <summary>
        /// Swaps the first "trips" element for the one built from m_Trips[0]; First throws if the
        /// document has none.
        /// </summary>
        public void UpdateTrips()
        {
            XElement trips = m_Trips[0].toXMLNode();
            // Get Existing Node
            XElement myNode = m_ConfigXMLDoc.Descendants("trips").First();
            myNode.ReplaceWith(trips);
        }

        /// <summary>
        /// Does nothing when there is no total pressure entry; otherwise replaces the first
        /// "totalpressure" element or, if there is none, appends a new one under "controlunit".
        /// </summary>
        public void UpdateTotalPressure()
        {
            if (m_TotalPressure != null && m_TotalPressure.Length > 0)
            {
                XElement total = m_TotalPressure[0].toXMLNode();
                // Get Existing Node
                if (m_ConfigXMLDoc.Descendants("totalpressure").Count() > 0)
                {
                    XElement myNode = m_ConfigXMLDoc.Descendants("totalpressure").First();
                    myNode.ReplaceWith(total);
                }
                else
                    m_ConfigXMLDoc.Element("controlunit").Add(total);
            }
        }

        /// <summary>
        /// Only active when rollover data was loaded, which Config_Completed does for product ID
        /// 114; replaces the first "rollover" element or appends one under "controlunit".
        /// </summary>
        public void UpdateRollover()
        {
            if (m_Rollover != null && m_Rollover.Length > 0)
            {
                XElement roll = m_Rollover[0].toXMLNode();
                // Get Existing Node
                if (m_ConfigXMLDoc.Descendants("rollover").Count() > 0)
                {
                    XElement myNode = m_ConfigXMLDoc.Descendants("rollover").First();
                    myNode.ReplaceWith(roll);
                }
                else
                    m_ConfigXMLDoc.Element("controlunit").Add(roll);
            }
        }

        /// <summary>
        /// Rebuilds the children of the first "ionsource" element from m_Sources, one node per
        /// source, and records the zero-beam-off flag as an attribute on that element.
        /// </summary>
        public void UpdateSource()
        {
            // For product ID 113 m_Sources was trimmed to one entry, so only one settings node is
            // written back even if the loaded document had more.
            XElement[] xNodes = new XElement[m_Sources.Length];

            for (int i = 0; i < xNodes.Length; i++)
            {
                XElement node = m_Sources[i].toXMLNode();
                xNodes[i] = node;
            }

            // Get Existing Node
            XElement myNode = m_ConfigXMLDoc.Descendants("ionsource").First();
            myNode.SetAttributeValue("zerobeamoff", m_ZeroBeamOff ? "1" : "0");
            // ReplaceNodes removes every existing child, so anything else under ionsource is
            // replaced by the settings nodes alone.
            myNode.ReplaceNodes(xNodes);
        }

        /// <summary>
        /// Rebuilds the whole "analogio" element from scratch (inputs, outputs and diagnostics) and
        /// swaps it for the existing one or appends it under "controlunit" if none exists.
        /// </summary>
        public void UpdateAnalogIO()
        {
            XElement analogio = new XElement("analogio");

            XElement inputs = new XElement("inputs");
            // These are the inputs still in m_AnalogIns; the one moved into the total pressure
            // object is not among them and is written separately below.
            if (m_AnalogIns.Count > 0)
            {
                for (int i = 0; i < m_AnalogIns.Count; i++)
                {
                    XElement node = m_AnalogIns[i].toXMLNode();
                    inputs.Add(node);
                }
            }
            if (m_TotalPressure != null && m_TotalPressure.Length > 0)
            {
                // A gauge type above 0 means a gauge is selected; its analog input is forced
                // enabled and appended after the other inputs.
                if (m_TotalPressure[0] != null && m_TotalPressure[0].Type > 0)
                {
                    m_TotalPressure[0].AnalogSettings.Enabled = true;
                    XElement total = m_TotalPressure[0].AnalogSettings.toXMLNode();
                    inputs.Add(total);
                }
                analogio.Add(inputs);
            }

            XElement outputs = new XElement("outputs");
            // The outputs element is only attached when there is at least one output;
            // RequestAnalogOutputs pads to two for products other than 113.
            if (m_AnalogOuts.Length > 0)
            {
                for (int i = 0; i < m_AnalogOuts.Length; i++)
                {
                    XElement node = m_AnalogOuts[i].toXMLNode();
                    outputs.Add(node);
                }
                analogio.Add(outputs);
            }

            XElement diagnostics = new XElement("diagnostics");
            // Diagnostics are always attached, even as an empty element.
            for (int i = 0; i < m_Diagnostics.Length; i++)
            {
                XElement node = m_Diagnostics[i].toXMLNode();
                diagnostics.Add(node);
            }
            analogio.Add(diagnostics);
            // Get Existing Node
            XElement myNode = null;
            // Checks whether an analogio element exists before replacing it, so a document without
            // one gets a new one appended under "controlunit".
            if (m_ConfigXMLDoc.Descendants("analogio").Count() > 0)
            {
                myNode = m_ConfigXMLDoc.Descendants("analogio").First();
                myNode.ReplaceWith(analogio);
            }
            else
                m_ConfigXMLDoc.Element("controlunit").Add(analogio);
        }

        /// <summary>
        /// Writes digital IO unless the aux IO use is RVC, in which case any "digitalio" element
        /// directly under "controlunit" is removed instead. AuxIOUse holds the enum's integer as a
        /// string, so it is compared with the converted enum value as text.
        /// </summary>
        public void UpdateDigitalIO()
        {
            if (m_Digitals != null && m_Digitals.Length > 0)
            {
                XElement digitals = m_Digitals[0].toXMLNode();
                // Get Existing Node
                XElement myNode = null;

                if (m_MasterConfig[0].AuxIOUse.CompareTo(Convert.ToString((int)CYMENEX.cuOptions.cuOptions.AuxIOUse.AUX_IO_USE_RVC)) != 0)
                {
                    if (m_ConfigXMLDoc.Descendants("digitalio").Count() > 0)
                    {
                        myNode = m_ConfigXMLDoc.Descendants("digitalio").First();
                        myNode.ReplaceWith(digitals);
                    }
                    else
                        m_ConfigXMLDoc.Element("controlunit").Add(digitals);
                }
                else if(m_ConfigXMLDoc.Element("controlunit") != null)
                {
                    // Only a direct child of controlunit is removed; the check avoids calling
                    // Remove on a missing element.
                    if(m_ConfigXMLDoc.Element("controlunit").Element("digitalio") != null)
                        m_ConfigXMLDoc.Element("controlunit").Element("digitalio").Remove();
                }
            }
        }

        /// <summary>
        /// Swaps the first "delays" element for the one built from m_Delays[0]; First throws if the
        /// document has none.
        /// </summary>
        public void UpdateDelays()
        {
            XElement delays = m_Delays[0].toXMLNode();
            // Get Existing Node
            XElement myNode = m_ConfigXMLDoc.Descendants("delays").First();
            myNode.ReplaceWith(delays);
        }

        /// <summary>
        /// Returns the field's list instance itself, not a copy.
        /// </summary>
        public List<int> AvailableInletTypes
        {
            get { return m_AvailableInletTypes; }
        }


        /// <summary>
        /// Parses the master document into m_MasterConfig and, whether parsing succeeded or not,
        /// starts the main config download. A download error instead reports the error and the main
        /// config is never requested.
        /// </summary>
        private void MasterConfig_Completed(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                try
                {
                    // e.Result may only be read when e.Error is null, which the enclosing check
                    // guarantees.
                    m_MasterConfigXMLDoc = XDocument.Parse(e.Result);
                    // Each controlunit element becomes one MasterConfigData. productid,
                    // controlunituse and inletsystemid are optional and default to 0 and an empty
                    // string; sensorid, detectortype, auxiouse, auxiousevariant, maxmass and
                    // usercfg must be present, or a NullReferenceException is thrown and then
                    // reported by the catch.
                    m_MasterConfig = (from general in m_MasterConfigXMLDoc.Descendants("controlunit")
                                select new MasterConfigData
                                {
                                    ProductID = general.Element("productid") != null ? Convert.ToInt32(general.Element("productid").Attribute("value").Value) : 0,
                                    ProductIDStr = general.Element("productid") != null ? general.Element("productid").Attribute("text").Value : "",
                                    CUU = general.Element("controlunituse") != null ? Convert.ToInt32(general.Element("controlunituse").Attribute("value").Value) : 0,
                                    CUUStr = general.Element("controlunituse") != null ? general.Element("controlunituse").Attribute("text").Value : "",
                                    SensorID = Convert.ToInt32(general.Element("sensorid").Attribute("value").Value),
                                    SensorType = general.Element("sensorid").Attribute("text").Value,
                                    InletID = general.Element("inletsystemid") != null ? Convert.ToInt32(general.Element("inletsystemid").Attribute("value").Value) : 0,
                                    InletStr = general.Element("inletsystemid") != null ? general.Element("inletsystemid").Attribute("text").Value : "",
                                    DetectorType = general.Element("detectortype").Attribute("value").Value,
                                    DetectorTypeStr = general.Element("detectortype").Attribute("text").Value,
                                    AuxIOUse = general.Element("auxiouse").Attribute("value").Value,
                                    ExtHardwareStr = general.Element("auxiouse").Attribute("text").Value,
                                    AuxIOUseVar = general.Element("auxiousevariant").Attribute("value").Value,
                                    ExtHardwareExStr = general.Element("auxiousevariant").Attribute("text").Value,
                                    MaxMass = general.Element("maxmass").Attribute("value").Value,
                                    ConfigTemplate = general.Element("usercfg").Attribute("value").Value
                                }).ToArray();

                    // The GeneralStack controls bind to the first control unit's properties.
                    GeneralStack.DataContext = m_MasterConfig[0];

                    // Product ID 113 disables the Reset All button and product ID 114 enables the
                    // algorithm button; other IDs leave both as set in the markup.
                    if (m_MasterConfig[0].ProductID == 113)
                        but_ResetAll.IsEnabled = false;
                    else if (m_MasterConfig[0].ProductID == 114)
                        buttAlgorithm.IsEnabled = true;

                    // Cleared after loading so SaveXML sends the master document only if something
                    // sets Changed after this point.
                    m_MasterConfig[0].Changed = false;
                }
                catch (Exception exception)
                {
                    // HandleException throws again, but the finally block still runs, so the main
                    // config download starts even after a parse failure here.
                    HandleException(exception.ToString());
                }
                finally
                {
                    // Chained here rather than started in LoadXML so that Config_Completed can
                    // rely on m_MasterConfig having been parsed (or having failed) first.
                    WebClient clientDoc = new WebClient();
                    clientDoc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(Config_Completed);
                    clientDoc.DownloadStringAsync(m_ConfigURI);
                }
            }
            else
            {
                // Reached when the master download failed; the main config is then not requested
                // at all.
                HandleException(e.Error.ToString());
            }
        }

        /// <summary>
        /// Parses the main document, runs every Request* parser, binds the results, and then
        /// restores the production-tab selections. Because HandleException throws, the first
        /// failing step stops everything after it and the outer catch reports the error again.
        /// </summary>
        private void Config_Completed(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                try
                {
                    // Kept as a field because the Update* methods later edit this same document in
                    // place.
                    m_ConfigXMLDoc = XDocument.Parse(e.Result);

                    // The order matters: RequestGeneral must precede RequestDelays, which reads
                    // m_General[0].MainsFreq, and RequestTotalPressure must precede
                    // RequestDigitalIO, whose call to UpdateDigitalsWithIO reads m_TotalPressure.
                    RequestGeneral(m_ConfigXMLDoc);
                    RequestTrips(m_ConfigXMLDoc);
                    // RequestTotalPressure also runs before RequestInlets and the analog parsers
                    // so that BindAnalogIO later finds both the gauge entry and the analog input
                    // list.
                    RequestTotalPressure(m_ConfigXMLDoc);
                    RequestInlets(m_ConfigXMLDoc);
                    RequestIonSource(m_ConfigXMLDoc);
                    RequestAnalogInputs(m_ConfigXMLDoc);
                    RequestAnalogOutputs(m_ConfigXMLDoc);
                    RequestDiagnostics(m_ConfigXMLDoc);
                    // At this point m_AnalogIns is already filled, but the move of the total
                    // pressure input out of it only happens later in BindAnalogIO.
                    RequestDigitalIO(m_ConfigXMLDoc);
                    // RequestDelays needs m_General from the first step to choose default accuracy
                    // settings.
                    RequestDelays(m_ConfigXMLDoc);
                    // Fixed choices for the X-trip combo, added here and not in the markup.
                    cmbXtrip.Items.Add("X-Trip");
                    cmbXtrip.Items.Add("Control");
                    // Rollover data is parsed only for product ID 114; for every other product
                    // m_Rollover stays null.
                    if (m_MasterConfig[0].ProductID == 114)
                        RequestRollover(m_ConfigXMLDoc);

                    // Single selection keeps the inlet grid bound to one inlet at a time.
                    dgInlets.SelectionMode = DataGridSelectionMode.Single; 
                    // Binding happens only after every parser has run, because the Bind* methods
                    // read several of the parsed arrays together.
                    BindGeneral();
                    BindTrips();
                    BindFilter();
                    BindInlets();
                    BindAnalogIO();
                    BindDigitalIO();
                    BindDelays();
                    BindDiagnostics();
                    // Setting IsChecked can raise the checkbox's Checked or Unchecked handler,
                    // which writes the same value back into m_ZeroBeamOff.
                    checkZeroBeamOff.IsChecked = m_ZeroBeamOff;
                    cmbSourceConfig.ItemsSource = m_Sources;
                    cmbSourceConfig.SelectedIndex = 0;
                    // The source settings panel starts on the first source, matching SelectedIndex
                    // 0 set just above.
                    stackSourceSettings.DataContext = m_Sources[0];
                    // For product ID 113 the electron energy is chosen from ElectronEnergyList
                    // instead of typed, and the other source voltage boxes are made read-only.
                    if (m_MasterConfig[0].ProductID == 113)
                    {
                        cmboEE.Visibility = Visibility.Visible;
                        txtEE.Visibility = Visibility.Collapsed;
                        cmboEE.ItemsSource = IonSourceData.ElectronEnergyList;
                        // An electron energy of exactly 40 selects the first list entry; any other
                        // value selects the second.
                        cmboEE.SelectedIndex = m_Sources[0].ElectronEnergy == 40 ? 0 : 1;
                        this.txtEE.IsEnabled = false;
                        this.txtEm.IsEnabled = false;
                        this.txtEx.IsEnabled = false;
                        this.txtIE.IsEnabled = false;
                        this.txtPB.IsEnabled = false;
                    }
                    // One detector adds only the Faraday entry; more than one adds three
                    // multiplier entries as well, so the combo has one or four items.
                    int nDetNum = m_Sources[0].Detectors.Count;
                    if (nDetNum > 0)
                        cmbDetectors.Items.Add("Faraday");
                    if (nDetNum > 1)
                    {
                        cmbDetectors.Items.Add("Multiplier1");
                        cmbDetectors.Items.Add("Multiplier2");
                        cmbDetectors.Items.Add("Multiplier3");
                    }
                    // Must be set before setCalFactors, which indexes Detectors with this
                    // SelectedIndex.
                    cmbDetectors.SelectedIndex = 0;

                    // These handlers are attached only after the initial SelectedIndex values were
                    // set, so the initial selections did not call them.
                    this.cmbSourceConfig.SelectionChanged += new SelectionChangedEventHandler(cmbSourceConfig_SelectionChanged);
                    this.cmbDetectors.SelectionChanged += new SelectionChangedEventHandler(cmbDetectors_SelectionChanged);
                    this.buttSourceFilament.Click += new RoutedEventHandler(buttSourceFilament_Click);
                    // Fills the sensitivity and gain boxes for the first source, first detector
                    // and the filament shown on buttSourceFilament.
                    setCalFactors();

                    // The filament types depend on the sensor; the loaded FilamentType text is
                    // matched exactly against them to restore the selection.
                    string[] filTypes = cuOptions.cuOptions.GetFilamentTypes((cuOptions.cuOptions.Sensor)m_MasterConfig[0].SensorID);
                    this.cmboFilType.ItemsSource = filTypes;
                    for (int nIndex = 0; nIndex < filTypes.Length; nIndex++)
                    {
                        if (filTypes[nIndex].CompareTo(m_General[0].FilamentType) == 0)
                        {
                            cmboFilType.SelectedIndex = nIndex;
                            break;
                        }
                    }
                    // When the loaded text matches none of the types, the first type is selected.
                    if (cmboFilType.SelectedIndex == -1)
                        cmboFilType.SelectedIndex = 0;

                    // The production lists are populated only when ProdTab is visible; otherwise
                    // none of the cascading production handlers are attached.
                    if (ProdTab.Visibility == Visibility.Visible)
                    {
                        this.lstCUU.DisplayMemberPath = "Description";
                        this.lstSensorType.DisplayMemberPath = "Description";
                        this.lstInletSys.DisplayMemberPath = "Description";

                        // Collected into a list first so the CUU entries can be sorted by
                        // description before they are shown.
                        List<ProdComboItem> enumedColl = new List<ProdComboItem>();

                        int index = 0;
                        int intVal;
                        // EnumCUUses returns a non-negative value for each valid index and a
                        // negative one when the enumeration ends, so index counts upwards until
                        // the first negative result.
                        while ((intVal = cuOptions.cuOptions.EnumCUUses(index, m_MasterConfig[0].cuOptionsProduct)) >= 0)
                        {
                            enumedColl.Add(new ProdComboItem(intVal, cuOptions.cuOptions.CUUseText[intVal]));
                            index++;
                        }

                        // Sorting is alphabetical by description, so list positions do not match
                        // CUU values; the selection below searches by Index for that reason.
                        IEnumerable<ProdComboItem> orderedColl = enumedColl.OrderBy(prod => prod.Description);

                        foreach (ProdComboItem item in orderedColl)
                            this.lstCUU.Items.Add(item);

                        // Attached before the loaded CUU is selected on purpose: selecting it runs
                        // lstCUU_SelectionChanged, which fills lstSensorType. m_bProductionInit is
                        // still false, so that handler does not reset the inlet, sensor or aux IO
                        // values.
                        this.lstCUU.SelectionChanged += new SelectionChangedEventHandler(lstCUU_SelectionChanged);
                        for (int nIndex = 0; nIndex < lstCUU.Items.Count; nIndex++)
                        {
                            ProdComboItem pItem = (ProdComboItem)lstCUU.Items[nIndex];
                            if (pItem.Index == m_MasterConfig[0].CUU)
                            {
                                this.lstCUU.SelectedIndex = nIndex;
                                break;
                            }
                        }

                        // Attached before the loaded sensor is selected, so selecting it fills
                        // lstInletSys, the mass range and the detector list through
                        // lstSensorType_SelectionChanged.
                        this.lstSensorType.SelectionChanged += new SelectionChangedEventHandler(lstSensorType_SelectionChanged);
                        for (int nIndex = 0; nIndex < lstSensorType.Items.Count; nIndex++)
                        {
                            ProdComboItem pItem = (ProdComboItem)lstSensorType.Items[nIndex];
                            if (pItem.Index == m_MasterConfig[0].SensorID)
                            {
                                this.lstSensorType.SelectedIndex = nIndex;
                                break;
                            }
                        }

                        // Attached before the loaded inlet system is selected; the handler sees an
                        // unchanged InletID and only enables buttOK.
                        this.lstInletSys.SelectionChanged += new SelectionChangedEventHandler(lstInletSys_SelectionChanged);
                        for (int nIndex = 0; nIndex < lstInletSys.Items.Count; nIndex++)
                        {
                            ProdComboItem pItem = (ProdComboItem)lstInletSys.Items[nIndex];
                            if (pItem.Index == m_MasterConfig[0].InletID)
                            {
                                this.lstInletSys.SelectedIndex = nIndex;
                                break;
                            }
                        }

                        // PopulateProdMaxMass has already run from the sensor handler; running it
                        // again refills the list for the current CUU and sensor before the stored
                        // value is matched.
                        this.PopulateProdMaxMass();
                        // There is no break, so if the same text appears twice the last match is
                        // selected.
                        for (int nIndex = 0; nIndex < this.cmboMassRange.Items.Count; nIndex++)
                        {
                            if (this.cmboMassRange.Items[nIndex].ToString().CompareTo(m_MasterConfig[0].MaxMass) == 0)
                                this.cmboMassRange.SelectedIndex = nIndex;
                        }
                        // Attached only after the stored mass range is selected, so restoring it
                        // does not overwrite MaxMass.
                        this.cmboMassRange.SelectionChanged += new SelectionChangedEventHandler(cmboMassRange_SelectionChanged);
                        // Refills the detectors for the current product and sensor; the stored
                        // detector is then matched by its description text, not by its numeric
                        // value.
                        this.PopulateProdDetectors();
                        this.cmboDetector.DisplayMemberPath = "Description";
                        for (int nIndex = 0; nIndex < this.cmboDetector.Items.Count; nIndex++)
                        {
                            if (((ProdComboItem)this.cmboDetector.Items[nIndex]).Description.CompareTo(m_MasterConfig[0].DetectorTypeStr) == 0)
                            {
                                this.cmboDetector.SelectedIndex = nIndex;
                                break;
                            }
                        }
                        // Attached after the restore for the same reason as the mass range
                        // handler.
                        this.cmboDetector.SelectionChanged += new SelectionChangedEventHandler(cmboDetector_SelectionChanged);

                        // From here on, CUU, sensor and inlet changes made by the user reset
                        // dependent master values.
                        m_bProductionInit = true;

                        // Run before cmboHardware's handler is attached, so the SelectedIndex set
                        // inside InitialiseAuxHardware does not rewrite AuxIOUse.
                        this.InitialiseAuxHardware();
                        this.cmboHardware.SelectionChanged += new SelectionChangedEventHandler(cmboHardware_SelectionChanged);

                        // The ADC ratio box binds directly to the general settings object.
                        txtADCRatio.DataContext = m_General[0];
                    }

                    // The mains frequency choice is shown only for the RF_200_MASSHIGH and
                    // RF_400_RGA configurations.
                    if ((m_General[0].RFConfig == (int)cuOptions.cuOptions.RF.RF_200_MASSHIGH) || (m_General[0].RFConfig == (int)cuOptions.cuOptions.RF.RF_400_RGA))
                    {
                        cmboFrequency.Visibility = Visibility.Visible;
                        lblFrequency.Visibility = Visibility.Visible;
                        // Only 50 and 60 map to a selection; any other stored frequency leaves the
                        // combo as it was.
                        if (m_General[0].MainsFreq == 50)
                            cmboFrequency.SelectedIndex = (int)cuOptions.cuOptions.MainsFrequency.HZ50;
                        else if(m_General[0].MainsFreq == 60)
                            cmboFrequency.SelectedIndex = (int)cuOptions.cuOptions.MainsFrequency.HZ60;
                        // Attached after the initial selection so restoring the frequency does not
                        // replace the accuracy table.
                        cmboFrequency.SelectionChanged += new SelectionChangedEventHandler(cmboFrequency_SelectionChanged);
                    }

                    // The cascade above writes CUU, sensor and other master fields while restoring
                    // the loaded selections, so Changed is cleared again to count only later user
                    // edits.
                    m_MasterConfig[0].Changed = false;
                }
                catch (Exception exception)
                {
                    HandleException(exception.ToString());
                }
            }
            else
            {
                HandleException(e.Error.ToString());
            }
        }

        /// <summary>
        /// Replaces the accuracy table with the defaults for the chosen frequency, discarding any
        /// edited accuracy values, and sets MainsFreq to 60 for the HZ60 entry or to 50 for
        /// anything else.
        /// </summary>
        private void cmboFrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = this.cmboFrequency.SelectedIndex;
            // The combo's SelectedIndex is cast straight to MainsFrequency, so the combo items
            // must be in the enum's order.
            m_Delays[0].Accuracys = m_cuOpts.GetAccuracySettings((cuOptions.cuOptions.MainsFrequency)index);
            // Example: selecting the HZ60 entry stores 60; the HZ50 entry, or any other index,
            // stores 50.
            m_General[0].MainsFreq = index == (int)cuOptions.cuOptions.MainsFrequency.HZ60 ? 60 : 50;
            this.BindDelays();
        }

        /// <summary>
        /// Stores the chosen detector's numeric value as a string and its description, matching how
        /// the master document holds them.
        /// </summary>
        private void cmboDetector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmboDetector.SelectedItem != null)
            {
                ProdComboItem item = (ProdComboItem)this.cmboDetector.SelectedItem;
                // DetectorType is kept as text, so the integer Index is converted to a string
                // here.
                m_MasterConfig[0].DetectorType = Convert.ToString(item.Index);
                m_MasterConfig[0].DetectorTypeStr = item.Description;
            }
        }

        /// <summary>
        /// Stores the displayed text of the chosen mass range as MaxMass, the same text that
        /// Config_Completed matches when restoring.
        /// </summary>
        private void cmboMassRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmboMassRange.SelectedItem != null)
            {
                m_MasterConfig[0].MaxMass = this.cmboMassRange.SelectedItem.ToString();
             }
        }

        /// <summary>
        /// Keeps buttOK enabled only while an inlet system is selected; on a real change of inlet
        /// system it records the new one, rebuilds the inlet list and the aux hardware display, and
        /// after start-up also resets the aux IO usage.
        /// </summary>
        private void lstInletSys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lstInletSys.SelectedItem != null)
            {
                // A null selection happens when lstSensorType_SelectionChanged clears this list,
                // which disables saving until an inlet system is chosen again.
                this.buttOK.IsEnabled = true;
                // Re-selecting the current inlet system, as happens during start-up, changes
                // nothing else.
                if (m_MasterConfig[0].InletID != ((ProdComboItem)this.lstInletSys.SelectedItem).Index)
                {
                    m_MasterConfig[0].InletID = ((ProdComboItem)this.lstInletSys.SelectedItem).Index;
                    m_MasterConfig[0].InletStr = ((ProdComboItem)this.lstInletSys.SelectedItem).Description;

                    // UpdateInletsAvailable replaces every inlet with a new default one, so
                    // calibration factors entered for the old inlet system are discarded.
                    this.UpdateInletsAvailable();
                    this.InitialiseAuxHardware();
                    // Before start-up completes, the loaded aux IO usage must be kept, so it is
                    // only reset afterwards.
                    if (m_bProductionInit)
                    {
                        UpdateAuxIOUsage();
                    }
                }
            }
            else
            {
                this.buttOK.IsEnabled = false;
            }
        }

        /// <summary>
        /// Refills the detector combo for the current product and sensor and selects its first
        /// entry.
        /// </summary>
        private void PopulateProdDetectors()
        {
            // Clear also clears the selection, so the SelectedIndex check below always finds -1
            // and selects the first entry.
            this.cmboDetector.Items.Clear();
            int index = 0;
            int nDetVal;
            // EnumDetectors returns a non-negative detector value for each valid index and a
            // negative value to end the list.
            while ((nDetVal = cuOptions.cuOptions.EnumDetectors(index, m_MasterConfig[0].cuOptionsProduct, (cuOptions.cuOptions.Sensor)m_MasterConfig[0].SensorID)) >= 0)
            {
                this.cmboDetector.Items.Add(new ProdComboItem(nDetVal, cuOptions.cuOptions.DetectorText[nDetVal]));
                index++;
            }

            // Once cmboDetector_SelectionChanged is attached, this selection writes the first
            // detector into DetectorType and DetectorTypeStr.
            if (this.cmboDetector.SelectedIndex == -1)
                this.cmboDetector.SelectedIndex = 0;
        }

        /// <summary>
        /// Refills the mass range combo for the current product, CUU and sensor and selects its
        /// first entry.
        /// </summary>
        private void PopulateProdMaxMass()
        {
            this.cmboMassRange.Items.Clear();
            int index = 0;
            int valid;
            // EnumMaxMasses returns an index into MaxMassText for each valid position and a
            // negative value when the list ends.
            while ((valid = cuOptions.cuOptions.EnumMaxMasses(index, m_MasterConfig[0].cuOptionsProduct, (cuOptions.cuOptions.CUUse)m_MasterConfig[0].CUU, (cuOptions.cuOptions.Sensor)m_MasterConfig[0].SensorID)) >= 0)
            {
                this.cmboMassRange.Items.Add(cuOptions.cuOptions.MaxMassText[valid]);
                index++;
            }

            // After start-up this selection reaches cmboMassRange_SelectionChanged, so MaxMass is
            // reset to the first available range whenever the list is rebuilt.
            if (this.cmboMassRange.SelectedIndex == -1)
                this.cmboMassRange.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs when the sensor selection changes, including when lstCUU_SelectionChanged clears
        /// the list. With both a CUU and a sensor selected, it records a new sensor, resets the
        /// sources, refills inlet systems, mass ranges and detectors, and refreshes the aux
        /// hardware display.
        /// </summary>
        private void lstSensorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProdComboItem pCUU = (ProdComboItem)this.lstCUU.SelectedItem;
            ProdComboItem pSensorType = (ProdComboItem)this.lstSensorType.SelectedItem;

            // The inlet list is cleared while its handler is still attached, so losing the old
            // selection runs lstInletSys_SelectionChanged with a null selection and disables
            // buttOK.
            this.lstInletSys.Items.Clear();
            // Detached while the list is refilled so adding items does not trigger inlet changes;
            // when either selection is null the method ends here and the handler stays detached
            // until a sensor is chosen again.
            this.lstInletSys.SelectionChanged -= lstInletSys_SelectionChanged;

            if (pCUU != null && pSensorType != null)
            {
                int nCUU = pCUU.Index;
                int nSensor = pSensorType.Index;

                // SensorID must be updated before ResetAllSources, which reads it to look up the
                // per-source defaults.
                if (m_MasterConfig[0].SensorID != nSensor)
                {
                    m_MasterConfig[0].SensorID = nSensor;
                    m_MasterConfig[0].SensorType = cuOptions.cuOptions.SensorText[nSensor];
                    // Sources are reset only when the sensor really changes; re-selecting the
                    // current sensor during start-up keeps the loaded source settings.
                    ResetAllSources();
                }

                List<ProdComboItem> enumedColl = new List<ProdComboItem>();
                
                int index = 0;
                int nInletVal;
                // EnumInletSystems depends on the product, CUU and sensor together and returns a
                // negative value when there are no more inlet systems.
                while ((nInletVal = cuOptions.cuOptions.EnumInletSystems(index, (int)m_MasterConfig[0].cuOptionsProduct, nCUU, nSensor)) >= 0)
                {
                    enumedColl.Add(new ProdComboItem(nInletVal, cuOptions.cuOptions.InletSystemText[nInletVal]));
                    index++;
                }

                // Sorted alphabetically by description, as with the CUU and sensor lists.
                IEnumerable<ProdComboItem> orderedColl = enumedColl.OrderBy(prod => prod.Description);

                foreach (ProdComboItem item in orderedColl)
                    this.lstInletSys.Items.Add(item);

                // Mass ranges and detectors also depend on the sensor, so both lists are rebuilt
                // here.
                this.PopulateProdMaxMass();

                this.PopulateProdDetectors();

                // Reattached before the single-entry auto-selection below, so that selection goes
                // through lstInletSys_SelectionChanged.
                this.lstInletSys.SelectionChanged += new SelectionChangedEventHandler(lstInletSys_SelectionChanged);

                // After start-up a sensor change invalidates the inlet system, so it is set to
                // INLET_NOT_FITTED and the aux IO usage is reset.
                if (m_bProductionInit)
                {
                    m_MasterConfig[0].InletID = (int)cuOptions.cuOptions.Inlet.INLET_NOT_FITTED;
                    m_MasterConfig[0].InletStr = m_cuOpts.getInletText((int)cuOptions.cuOptions.Inlet.INLET_NOT_FITTED);
                    this.UpdateAuxIOUsage();
                }

                // With exactly one inlet system available it is selected automatically; because
                // InletID was just set to not fitted, the handler sees a change and rebuilds the
                // inlets.
                if (this.lstInletSys.Items.Count == 1)
                {
                    this.lstInletSys.SelectedIndex = 0;
                }

                // Refreshed last so the aux hardware display reflects the final inlet system and
                // aux IO values.
                this.InitialiseAuxHardware();
            }
        }

        /// <summary>
        /// Records the chosen CUU, resets dependent master values after start-up, applies no-gauge
        /// defaults for the atmospheric mini-lab use, and refills the sensor list for this CUU.
        /// </summary>
        private void lstCUU_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProdComboItem pCUU = (ProdComboItem)this.lstCUU.SelectedItem;

            // Assumes a selected item; the list is only cleared or refilled in Config_Completed,
            // so a selection is expected whenever this runs.
            int nCUU = pCUU.Index;

            // Clearing the sensor list runs lstSensorType_SelectionChanged with no sensor
            // selected, which empties the inlet list too.
            this.lstSensorType.Items.Clear();

            m_MasterConfig[0].CUU = nCUU;
            m_MasterConfig[0].CUUStr = cuOptions.cuOptions.CUUseText[nCUU];

            // After start-up a new CUU invalidates the inlet system, sensor and aux IO settings,
            // so all are reset here; during start-up the loaded values are kept.
            if (m_bProductionInit)
            {
                m_MasterConfig[0].InletID = (int)cuOptions.cuOptions.Inlet.INLET_NOT_FITTED;
                m_MasterConfig[0].InletStr = m_cuOpts.getInletText((int)cuOptions.cuOptions.Inlet.INLET_NOT_FITTED);
                // The sensor ID is set to 0 together with the text for SENSOR_EXPERIMENTAL.
                m_MasterConfig[0].SensorID = 0;
                m_MasterConfig[0].SensorType = cuOptions.cuOptions.GetSensorText(cuOptions.cuOptions.Sensor.SENSOR_EXPERIMENTAL);

                UpdateAuxIOUsage();
                // For CUUSE_ATMOSMINILAB, the gauge entry of type TPGAUGE_NONE is selected and its
                // default analog settings are applied to the total pressure object.
                if (nCUU == (int)cuOptions.cuOptions.CUUse.CUUSE_ATMOSMINILAB)
                {
                    // Searches by gauge Type rather than position because the list order comes
                    // from EnumTPGauges.
                    for (int nIndex = 0; nIndex < this.lstTotalPressure.Items.Count; nIndex++)
                    {
                        TotalPressure ctrl = (TotalPressure)this.lstTotalPressure.Items[nIndex];
                        // Each entry is cast to TotalPressure, which holds whenever BindAnalogIO
                        // filled the list with gauges.
                        if (ctrl.Type == (int)cuOptions.cuOptions.TPGauges.TPGAUGE_NONE)
                        {
                            // Changing SelectedIndex here also raises
                            // lstTotalPressure_SelectionChanged when that handler is attached.
                            this.lstTotalPressure.SelectedIndex = nIndex;
                            TotalPressure tpSelected = (TotalPressure)this.lstTotalPressure.SelectedItem;
                            cuOptions.cuOptions.GaugeDefaults defaults = cuOptions.cuOptions.GaugeSettings[tpSelected.Type];
                            // Takes over the analog input reserved for total pressure only if the
                            // gauge does not already hold one and the list is long enough to
                            // contain that index.
                            if (m_TotalPressure[0].AnalogSettings == null && m_AnalogIns.Count > (int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE)
                            {
                                m_AnalogIns[(int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE].Type = "pressure";
                                m_TotalPressure[0].AnalogSettings = m_AnalogIns[(int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE];
                                m_AnalogIns.RemoveAt((int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE);
                            }
                            // Copies the gauge defaults for this type into the shared analog
                            // settings; the gauge's control method is stored on the total pressure
                            // object itself.
                            m_TotalPressure[0].AnalogSettings.Intercept = defaults.Intercept;
                            m_TotalPressure[0].AnalogSettings.Log = defaults.Log ? 1 : 0;
                            m_TotalPressure[0].AnalogSettings.Slope = defaults.Slope;
                            m_TotalPressure[0].ControlMethod = defaults.ControlMethod;
                            m_TotalPressure[0].AnalogSettings.UnderRange = defaults.UnderRange;
                            m_TotalPressure[0].AnalogSettings.OverRange = defaults.OverRange;
                        }
                    }
                }
            }

            // Sensors are enumerated for this product and CUU and sorted by description like the
            // other production lists.
            List<ProdComboItem> enumedColl = new List<ProdComboItem>();

            int index = 0;
            int nSensorVal;
            // EnumSensorTypes returns a negative value to end the list; the values index
            // SensorText.
            while ((nSensorVal = cuOptions.cuOptions.EnumSensorTypes(index, m_MasterConfig[0].cuOptionsProduct, (cuOptions.cuOptions.CUUse)nCUU)) >= 0)
            {
                enumedColl.Add(new ProdComboItem(nSensorVal, cuOptions.cuOptions.SensorText[nSensorVal]));
                index++;
            }

            IEnumerable<ProdComboItem> orderedColl = enumedColl.OrderBy(prod => prod.Description);

            foreach (ProdComboItem item in orderedColl)
                this.lstSensorType.Items.Add(item);

            // The aux hardware display depends on the CUU, so it is refreshed after every CUU
            // change.
            this.InitialiseAuxHardware();
        }

        /// <summary>
        /// Copies the friendly name and serial number fields into the page; later edits of the text
        /// box are read directly by SaveXML.
        /// </summary>
        private void BindGeneral()
        {
            txtFriendlyName.Text = m_FriendlyName;
            lbl_serialnumber.Text = m_SerialNumber;
        }

        /// <summary>
        /// The trips panel binds to the single trips object; btnResetTrips_Click clears DataContext
        /// before calling this so the panel refreshes.
        /// </summary>
        private void BindTrips()
        {
            this.stkTrips.DataContext = m_Trips[0];
        }

        /// <summary>
        /// Binds the filter source combo to the sources and shows the alignment and resolution
        /// points of the selected source.
        /// </summary>
        private void BindFilter()
        {
            this.cmbFilterSource.ItemsSource = m_Sources;
            // Attached before SelectedIndex is set, so the selection below already fills both
            // grids through the handler; the two assignments after it repeat that.
            this.cmbFilterSource.SelectionChanged += new SelectionChangedEventHandler(cmbFilterSource_SelectionChanged);
            this.cmbFilterSource.SelectedIndex = 0;
            // Both grids index m_Sources with the combo's SelectedIndex, which is 0 at this point.
            this.dgFilterAlignmentGrid.ItemsSource = m_Sources[this.cmbFilterSource.SelectedIndex].Alignment;
            this.dgFilterResolutionGrid.ItemsSource = m_Sources[this.cmbFilterSource.SelectedIndex].Resolution;
        }

        /// <summary>
        /// Gives each inlet its list of selectable inlet names: the first inlet gets the base
        /// inlets for the inlet system, every other inlet gets the additional inlets. The grid is
        /// then rebound to the current m_Inlets array.
        /// </summary>
        private void BindInlets()
        {
            List<String> inletNames = new List<String>();
 
            int index = 0;
            int nBaseInlet;
            // EnumBaseInlet ends with exactly -1, and each returned value is turned into display
            // text through m_cuOpts.
            while ((nBaseInlet = cuOptions.cuOptions.EnumBaseInlet(index, m_MasterConfig[0].InletID)) != -1)
            {
                inletNames.Add(m_cuOpts.getInletText(nBaseInlet));
                index++;
            }
            m_Inlets[0].AvailableInlets = new String[inletNames.Count];
            inletNames.CopyTo(m_Inlets[0].AvailableInlets);
            // The additional-inlet list is the same for every inlet after the first, but it is
            // enumerated again for each one so every inlet gets its own array.
            for (int i = 1; i < m_Inlets.Length; i++)
            {
                inletNames.Clear();
                int index2 = 0;
                int nAdditionalInlet;
                while ((nAdditionalInlet = cuOptions.cuOptions.EnumAdditionalInlets(index2, m_MasterConfig[0].InletID)) != -1)
                {
                    inletNames.Add(m_cuOpts.getInletText(nAdditionalInlet));
                    index2++;
                }
                m_Inlets[i].AvailableInlets = new String[inletNames.Count];
                inletNames.CopyTo(m_Inlets[i].AvailableInlets);
            }
            // Setting ItemsSource to null first makes the grid rebuild its rows even when m_Inlets
            // is the same array instance.
            dgInlets.ItemsSource = null;
            dgInlets.ItemsSource = m_Inlets;
        }

        /// <summary>
        /// Fills the total pressure gauge list for the current CUU and sensor, restores the loaded
        /// gauge, and for a selected gauge moves the reserved analog input out of the analog input
        /// list before binding the input grid.
        /// </summary>
        private void BindAnalogIO()
        {
            int cuUse = m_MasterConfig[0].CUU;
            int sensorID = m_MasterConfig[0].SensorID;
            // A CUU with no total pressure gauges shows a single "Not applicable" entry and the
            // list is disabled.
            int numGauges = cuOptions.cuOptions.GetNumTPGauges(cuUse);
            this.lstTotalPressure.Items.Clear();
            // Gauges are added in the order EnumTPGauges returns them, which ends at the first
            // negative value.
            if (numGauges > 0)
            {
                int index = 0;
                int valid;
                while ((valid = cuOptions.cuOptions.EnumTPGauges(index, cuUse, sensorID)) >= 0)
                {
                    this.lstTotalPressure.Items.Add(new TotalPressure(valid, cuOptions.cuOptions.TextTPGauge(valid)));
                    index++;
                }
            }
            else
            {
                // This entry is a plain string, not a TotalPressure.
                this.lstTotalPressure.Items.Add("Not applicable");
                this.lstTotalPressure.IsEnabled = false;
            }

            // Skipped for product ID 113 and whenever no total pressure entry exists, in which
            // case the analog input grid is not bound here.
            if (m_TotalPressure.Length > 0 && m_MasterConfig[0].ProductID != 113)
            {
                // Maps the stored gauge Type to a list position: types above 0 use Type-1 and type
                // 0 uses 0. Example: Type 3 selects position 2, and Type 0 or 1 both select
                // position 0.
                this.lstTotalPressure.SelectedIndex = m_TotalPressure[0].Type > 0 ? m_TotalPressure[0].Type-1 : m_TotalPressure[0].Type;
                // The properties button is only usable when a gauge other than the first entry is
                // selected.
                this.buttProperties.IsEnabled = this.lstTotalPressure.SelectedIndex > 0;

                // Attached after the initial selection so restoring the loaded gauge does not
                // overwrite its settings with defaults.
                this.lstTotalPressure.SelectionChanged += new SelectionChangedEventHandler(lstTotalPressure_SelectionChanged);

                // When a gauge is configured, the input at CUUAI_ACTUAL_TOTAL_PRESSURE becomes the
                // gauge's analog settings and is removed from the list, so the input grid no
                // longer shows it and UpdateAnalogIO writes it separately.
                if (m_AnalogIns.Count > (int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE && m_TotalPressure[0].Type != 0)
                {
                    m_AnalogIns[(int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE].Type = "pressure";
                    m_TotalPressure[0].AnalogSettings = m_AnalogIns[(int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE];
                    m_AnalogIns.RemoveAt((int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE);
                }

                // Bound after the removal so the grid shows only the remaining inputs.
                dgAnalogIn.ItemsSource = m_AnalogIns;
            }
        }

        /// <summary>
        /// Rebinds the digital summary, settings and timing grid to the first digital IO object;
        /// clearing each binding first forces a refresh when the same object is bound again.
        /// </summary>
        private void BindDigitalIO()
        {
            if (m_Digitals != null && m_Digitals.Length > 0)
            {
                // UpdateDigitalsWithIO and dig_Closed call this path after changing data inside
                // the same object, which is why DataContext goes through null.
                this.cnvDigSummary.DataContext = null;
                this.cnvDigSummary.DataContext = m_Digitals[0];
                this.cnvDigitalSettings.DataContext = null;
                this.cnvDigitalSettings.DataContext = m_Digitals[0];
                dgDigitalTimings.ItemsSource = null;
                dgDigitalTimings.ItemsSource = m_Digitals[0].Ports;
            }
        }

        /// <summary>
        /// Binds the delay panel and the accuracy grid to the first delays object;
        /// cmboFrequency_SelectionChanged calls this after replacing the accuracy table.
        /// </summary>
        private void BindDelays()
        {
            this.cnvDelays.DataContext = m_Delays[0];
            dgAccuracys.ItemsSource = m_Delays[0].Accuracys;
        }

        /// <summary>
        /// The diagnostics grid binds directly to the array, which RequestDiagnostics fills with
        /// defaults when the document has none.
        /// </summary>
        private void BindDiagnostics()
        {
            dgDiagnostics.ItemsSource = m_Diagnostics;
        }

        /// <summary>
        /// Builds one General object per "general" element, falling back to a default for each
        /// child element that is missing.
        /// </summary>
        private void RequestGeneral(XDocument xmlDoc)
        {
            try
            {
                // General
                m_General = (from general in xmlDoc.Descendants("general")
                    select new General
                    {
                        // Missing elements use these defaults: filament number 0, filament type ""
                        // with index 0, RF configuration 0 with empty text, Modbus mode 0, ADC
                        // ratio 425.53, threshold 78643 and mains frequency 50. The threshold is
                        // read as hexadecimal, so a value of "1333" becomes 4915.
                        ActiveFilament = general.Element("activefilnumber") == null ? 0 : Convert.ToInt16(general.Element("activefilnumber").Attribute("value").Value),
                        FilamentType = general.Element("filamenttype") != null ? general.Element("filamenttype").Attribute("text").Value : "",
                        FilamentTypeIndex = general.Element("filamenttype") == null ? 0 : Convert.ToInt16(general.Element("filamenttype").Attribute("value").Value),
                        RFConfig = general.Element("rfconfiguration") == null ? 0 : Convert.ToInt16(general.Element("rfconfiguration").Attribute("value").Value),
                        StrRFConfig = general.Element("rfconfiguration") != null ? general.Element("rfconfiguration").Attribute("text").Value : "",
                        ModbusMode = general.Element("modbusmode") == null ? 0 : Convert.ToInt16(general.Element("modbusmode").Attribute("value").Value),
                        ADC_RATIO = general.Element("adc_ratio") != null ? Convert.ToSingle(general.Element("adc_ratio").Attribute("value").Value) : 425.53f,
                        Exclude50MThreshold = general.Element("exclude50mthreshold") != null ? Convert.ToInt32(general.Element("exclude50mthreshold").Attribute("value").Value, 16) : 78643,
                        MainsFreq = general.Element("mainsfreq") == null ? 50 : Convert.ToInt16(general.Element("mainsfreq").Attribute("value").Value)
                    }).ToArray();
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Builds one Trips object per "trips" element from its attributes; a flag is true only
        /// when its attribute is exactly "1".
        /// </summary>
        private void RequestTrips(XDocument xmlDoc)
        {
            try
            {
                // Any value other than "1", such as "true", reads as false.
                m_Trips = (from trips in xmlDoc.Descendants("trips")
                   select new Trips
                   {
                       // Missing flags default to true, except tpgaugetrip and xtrip, which
                       // default to false; maxfilon and xtripmode default to 0.
                       EmTrip = trips.Attribute("emtrip") == null ? true : (trips.Attribute("emtrip").Value.CompareTo("1") == 0),
                       FilOffOnDisconnect = trips.Attribute("filoffondisconnect") == null ? true : (trips.Attribute("filoffondisconnect").Value.CompareTo("1") == 0),
                       LinkMultToFilament = trips.Attribute("linkmulttofilament") == null ? true : (trips.Attribute("linkmulttofilament").Value.CompareTo("1") == 0),
                       LinkMultToRVCHeater = trips.Attribute("linkmulttorvcheater") == null ? true : (trips.Attribute("linkmulttorvcheater").Value.CompareTo("1") == 0),
                       MaxFilOn = trips.Attribute("maxfilon") == null ? 0 : Convert.ToInt32(trips.Attribute("maxfilon").Value),
                       TPGaugeTrip = trips.Attribute("tpgaugetrip") == null ? false : (trips.Attribute("tpgaugetrip").Value.CompareTo("1") == 0),
                       XTrip = trips.Attribute("xtrip") == null ? false : (trips.Attribute("xtrip").Value.CompareTo("1") == 0),
                       XTripMode = trips.Attribute("xtripmode") == null ? 0 : Convert.ToInt16(trips.Attribute("xtripmode").Value),
                       LinkRFToFilament = trips.Attribute("linkrftofil") == null ? true : (trips.Attribute("linkrftofil").Value.CompareTo("1") == 0),
                   }).ToArray();
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Builds the total pressure entries from "totalpressure" elements and ensures exactly one
        /// default entry exists when none was found, except for product ID 113.
        /// </summary>
        private void RequestTotalPressure(XDocument xmlDoc)
        {
            try
            {
                // Total Pressure
                m_TotalPressure = (from total in xmlDoc.Descendants("totalpressure")
                       select new TotalPressure
                       {
                           // Missing attributes default to a calibration factor of 1.5e-6,
                           // description "NONE FOUND", type 0, a zero date string and control
                           // method 0.
                           CalFactor = total.Attribute("calfactor") != null ? Convert.ToSingle(total.Attribute("calfactor").Value) : 1.5e-6F,
                           Description = total.Attribute("description") != null ? total.Attribute("description").Value : "NONE FOUND",
                           Type = total.Attribute("type") != null ? Convert.ToInt32(total.Attribute("type").Value) : 0,
                           CalDate = total.Attribute("caldate") != null ? total.Attribute("caldate").Value : "0000-00-00_00:00:00",
                           ControlMethod = total.Attribute("controlmethod") != null ? Convert.ToInt32(total.Attribute("controlmethod").Value) : 0
                       }).ToArray();

                // Reads m_MasterConfig, so the master document must have been parsed first; for
                // product ID 113 the array can stay empty.
                if (m_TotalPressure.Length == 0 && m_MasterConfig[0].ProductID != 113)
                {
                    m_TotalPressure = new TotalPressure[1];
                    m_TotalPressure[0] = new TotalPressure();
                    m_TotalPressure[0].CalFactor = 1.5e-6F;
                    m_TotalPressure[0].Description = "NONE FOUND";
                    m_TotalPressure[0].Type = 0;
                }
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Reads every "inlet" element, then resizes the array to the number of inlets usable with
        /// the current inlet system and aux IO variant, truncating extra entries or padding with
        /// new default inlets.
        /// </summary>
        private void RequestInlets(XDocument xmlDoc)
        {
            try
            {
                // Missing attributes default to description "N/A", not calibratable, default
                // factor 1, factor 1 and not fixed.
                m_Inlets = (from inlets in xmlDoc.Descendants("inlet")
                    select new Inlets
                    {
                        Description = inlets.Attribute("description") != null ? inlets.Attribute("description").Value : "N/A",
                        CanCalibrate = inlets.Attribute("cancalibrate") == null ? false : (inlets.Attribute("cancalibrate").Value.CompareTo("1") == 0),
                        DefaultFactor = inlets.Attribute("defaultfactor") == null ? 1 : Convert.ToSingle(inlets.Attribute("defaultfactor").Value),
                        Factor = inlets.Attribute("factor") == null ? 1 : Convert.ToSingle(inlets.Attribute("factor").Value),
                        Fixed = inlets.Attribute("fixed") == null ? false : (inlets.Attribute("fixed").Value.CompareTo("1") == 0)
                    }).ToArray();

                // The usable count depends on both the inlet system and the aux IO variant, which
                // is stored as text and parsed here.
                int nInletSys = m_MasterConfig[0].InletID;
                int nAuxIOUse = Convert.ToInt16(m_MasterConfig[0].AuxIOUseVar);
                int nUseableInlets = cuOptions.cuOptions.GetNumInlets(nInletSys, nAuxIOUse);

                // nUsed is loaded minus usable. Example: 5 loaded and 3 usable gives 2, so the
                // array is cut to its first 3 entries; 2 loaded and 4 usable gives -2, so it grows
                // to 4.
                int nInv = m_Inlets.Length;
                int nUsed = nInv - nUseableInlets;

                // Array.Resize keeps the existing entries up to the new length and leaves new
                // slots null.
                if (nUsed != 0)
                {
                    Array.Resize(ref m_Inlets, nUseableInlets);
                }

                // When the array grew, the new null slots from index nInv up to the new length are
                // filled with default inlets.
                if (nUsed < 0)
                {
                    for (int i = nInv; i < nUseableInlets; i++)
                    {
                        m_Inlets[i] = new Inlets();
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Reads the zero-beam-off flag and every source's settings, tuning points and detector
        /// calibrations from the main document, keeping only the first source for product ID 113.
        /// </summary>
        private void RequestIonSource(XDocument xmlDoc)
        {
            XElement ionSource;
            XAttribute zeroBeamOffAttrib;
            try
            {
                // First throws when there is no ionsource element; the catch then reports it and
                // stops loading.
                ionSource = xmlDoc.Root.Descendants("ionsource").First();
                zeroBeamOffAttrib = ionSource.Attribute("zerobeamoff");
                // Any non-zero integer sets the flag; a missing attribute leaves the field false.
                if (zeroBeamOffAttrib != null)
                    m_ZeroBeamOff = Convert.ToInt32(zeroBeamOffAttrib.Value) == 0 ? false : true;
                // "settings" elements are collected from the whole document, not only from inside
                // the ionsource element found above.
                m_Sources = (from ionsource in xmlDoc.Root.Descendants("settings")
                            select new IonSourceData
                            {
                                // id, ee, ie, exv and emission are required, and a missing one
                                // throws; polebias defaults to 0. mrp is stored as scientific
                                // text, read from the attribute or otherwise from
                                // GetMaxRecommendedPa for the sensor with index 0.
                                Name = ionsource.Attribute("id").Value,
                                ElectronEnergy = Convert.ToSingle(ionsource.Attribute("ee").Value),
                                IonEnergy = Convert.ToSingle(ionsource.Attribute("ie").Value),
                                ExtractVolts = Convert.ToSingle(ionsource.Attribute("exv").Value),
                                Emission = Convert.ToSingle(ionsource.Attribute("emission").Value),
                                PoleBias = ionsource.Attribute("polebias") != null ? Convert.ToSingle(ionsource.Attribute("polebias").Value) : 0,
                                MRP = ionsource.Attribute("mrp") != null ? FormatSingle(Convert.ToSingle(ionsource.Attribute("mrp").Value)) : FormatSingle(m_cuOpts.GetMaxRecommendedPa(m_MasterConfig[0].SensorID, 0)),

                                Alignment = (from Tuning in ionsource.Descendants("tuningpts")
                                            from masspts in Tuning.Descendants("massdac")
                                            from mass in masspts.Descendants("mass")
                                            select new TuningPts()
                                            {
                                                // Alignment points come from tuningpts/massdac/mass
                                                // and resolution points from tuningpts/resdac/res.
                                                // The dac value is hexadecimal, so "1A0" reads as
                                                // 416; a missing mass or dac becomes -1.
                                                Mass = mass.Attribute("mass") != null ? Convert.ToSingle(mass.Attribute("mass").Value) : -1,
                                                Value = mass.Attribute("dac") != null ? Convert.ToInt32(mass.Attribute("dac").Value, 16) : -1
                                            }).ToList(),
                                Resolution = (from Tuning in ionsource.Descendants("tuningpts")
                                              from masspts in Tuning.Descendants("resdac")
                                              from mass in masspts.Descendants("res")
                                              select new TuningPts()
                                              {
                                                  Mass = mass.Attribute("mass") != null ? Convert.ToSingle(mass.Attribute("mass").Value) : -1,
                                                  Value = mass.Attribute("dac") != null ? Convert.ToInt32(mass.Attribute("dac").Value, 16) : -1
                                              }).ToList(),
                                Detectors = (from detectors in ionsource.Descendants("detector")
                                        select new DetectorData
                                        {
                                            // Missing detector values default to 1.5e-6 for both
                                            // filament factors and the default sensitivity, 0 for
                                            // the voltages and a zero date string for both
                                            // calibration dates.
                                            factorfil1 = detectors.Attribute("factorfil1") != null ? Convert.ToSingle(detectors.Attribute("factorfil1").Value) : 1.5e-6F,
                                            factorfil2 = detectors.Attribute("factorfil2") != null ? Convert.ToSingle(detectors.Attribute("factorfil2").Value) : 1.5e-6F,
                                            voltagefil1 = detectors.Attribute("voltsfil1") != null ? Convert.ToSingle(detectors.Attribute("voltsfil1").Value) : 0,
                                            voltagefil2 = detectors.Attribute("voltsfil2") != null ? Convert.ToSingle(detectors.Attribute("voltsfil2").Value) : 0,
                                            defaultsensitivity = detectors.Attribute("defaultsensitivity") != null ? Convert.ToSingle(detectors.Attribute("defaultsensitivity").Value) : 1.5e-6F,
                                            defaultvolts = detectors.Attribute("defaultvolts") != null ? Convert.ToSingle(detectors.Attribute("defaultvolts").Value) : 0,
                                            caldatefil1 = detectors.Attribute("caldatefil1") != null ? detectors.Attribute("caldatefil1").Value : "0000-00-00_00:00:00",
                                            caldatefil2 = detectors.Attribute("caldatefil2") != null ? detectors.Attribute("caldatefil2").Value : "0000-00-00_00:00:00"
                                        }).ToList()
                            }).ToArray();
                // For product ID 113 only the first source is kept, so every later use of
                // m_Sources sees a single entry.
                if (m_MasterConfig[0].ProductID == 113)
                {
                    if (m_Sources.Length > 1)
                    {
                        IonSourceData[] sources = new IonSourceData[1];
                        sources[0] = m_Sources[0];
                        m_Sources = sources;
                    }
                }


            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Reads the regular analog inputs, then pads the list with default inputs up to the count
        /// the product supports; a product with no analog inputs gets its tab disabled.
        /// </summary>
        private void RequestAnalogInputs(XDocument xmlDoc)
        {
            int nLog = 0;
            try
            {
                // Defaults: average of 10, disabled, read every 100 ms, name "AI", type "None",
                // log 0, slope 1, intercept 0 and a -11 to 11 volt range. The log attribute
                // accepts an integer or text: "1" gives 1, "true" gives 1, and "false" or any
                // other non-number gives 0.
                m_AnalogIns = (from inputs in xmlDoc.Descendants("analogio").Descendants("inputs").Descendants("input")
                    select new AnalogInputs
                    {
                        AverageOf = inputs.Attribute("averageof") != null ? Convert.ToInt32(inputs.Attribute("averageof").Value) : 10,
                        Enabled = inputs.Attribute("enabled") != null ? (inputs.Attribute("enabled").Value.CompareTo("1") == 0) : false,
                        ReadEveryms = inputs.Attribute("readeveryms") != null ? Convert.ToInt32(inputs.Attribute("readeveryms").Value) : 100,
                        Name = inputs.Attribute("name") != null ? inputs.Attribute("name").Value : "AI",
                        Type = inputs.Attribute("type") != null ? inputs.Attribute("type").Value : "None",
                        Log = inputs.Attribute("log") == null ? 0 : 
                            (int.TryParse(inputs.Attribute("log").Value, out nLog) == false) ? (inputs.Attribute("log").Value.CompareTo("true") == 0) ? 1 : 0 : Convert.ToInt16(inputs.Attribute("log").Value),
                        Slope = inputs.Attribute("slope") != null ? Convert.ToSingle(inputs.Attribute("slope").Value) : 1.0F,
                        Intercept = inputs.Attribute("intercept") != null ? Convert.ToSingle(inputs.Attribute("intercept").Value) : 0.0F,
                        UnderRange = inputs.Attribute("underrangevoltage") != null ? Convert.ToSingle(inputs.Attribute("underrangevoltage").Value) : -11.0F,
                        OverRange = inputs.Attribute("overrangevoltage") != null ? Convert.ToSingle(inputs.Attribute("overrangevoltage").Value) : 11.0F,
                    }).ToList();

                // The expected input count depends only on the product ID.
                int numAIVals = m_cuOpts.GetNumberAnalogInputs(m_MasterConfig[0].ProductID);
                if (numAIVals > 0)
                {
                    if (m_AnalogIns != null)
                    {
                        // Only pads; a document with more inputs than the product supports keeps
                        // them all.
                        while (m_AnalogIns.Count < numAIVals)
                        m_AnalogIns.Add(new AnalogInputs());
                    }
                }
                else
                    AnalogIOTab.IsEnabled = false;
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Reads the analog outputs and, for products other than 113, makes sure there are at least
        /// two.
        /// </summary>
        private void RequestAnalogOutputs(XDocument xmlDoc)
        {
            try
            {
                // Only the enabled flag is read, and it is true only for exactly "1".
                m_AnalogOuts = (from outputs in xmlDoc.Descendants("output")
                    select new AnalogOutputs
                    {
                        Enabled = outputs.Attribute("enabled") != null ? (outputs.Attribute("enabled").Value.CompareTo("1") == 0) : false,
                    }).ToArray();
                // Example: one loaded output is kept as the first of two and a default output is
                // added; none loaded gives two defaults; two or more are left unchanged.
                if (m_MasterConfig[0].ProductID != 113)
                {
                    if (m_AnalogOuts.Length < 2)
                    {
                        // Computed only when fewer than two exist, so nOutputs is 1 or 2 here.
                        int nOutputs = 2 - m_AnalogOuts.Length;
                        AnalogOutputs[] outs = new AnalogOutputs[2];
                        if (nOutputs == 2)
                        {
                            outs[0] = new AnalogOutputs();
                            outs[1] = new AnalogOutputs();
                        }
                        else if (nOutputs == 1)
                        {
                            outs[0] = m_AnalogOuts[0];
                            outs[1] = new AnalogOutputs();
                        }
                        m_AnalogOuts = outs;
                    }
                }
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Reads the diagnostic inputs and supplies a fixed default set when the document has none.
        /// </summary>
        private void RequestDiagnostics(XDocument xmlDoc)
        {
            try
            {
                // Missing attributes default to id 0, average of 10, disabled and read every 100
                // ms.
                m_Diagnostics = (from inputs in xmlDoc.Descendants("analogio").Descendants("diagnostics").Descendants("input")
                    select new Diagnostics
                    {
                        Index = inputs.Attribute("id") != null ? Convert.ToInt32(inputs.Attribute("id").Value) : 0,
                        AverageOf = inputs.Attribute("averageof") != null ? Convert.ToInt32(inputs.Attribute("averageof").Value) : 10,
                        Enabled = inputs.Attribute("enabled") != null ? (inputs.Attribute("enabled").Value.CompareTo("1") == 0) : false,
                        ReadEveryms = inputs.Attribute("readeveryms") != null ? Convert.ToInt32(inputs.Attribute("readeveryms").Value) : 100
                    }).ToArray();
                // The default set has 19 entries with ids 0 to 18; ids 0, 3 to 7 and 15 to 18
                // start enabled, and every entry gets the same two remaining constructor
                // arguments.
                if (m_Diagnostics != null && m_Diagnostics.Length < 1)
                {
                    m_Diagnostics = new Diagnostics[]{
                    new Diagnostics(0, true, 15000, 1),
                    new Diagnostics(1, false, 15000, 1),
                    new Diagnostics(2, false, 15000, 1),
                    new Diagnostics(3, true, 15000, 1),
                    new Diagnostics(4, true, 15000, 1),
                    new Diagnostics(5, true, 15000, 1),
                    new Diagnostics(6, true, 15000, 1),
                    new Diagnostics(7, true, 15000, 1),
                    new Diagnostics(8, false, 15000, 1),
                    new Diagnostics(9, false, 15000, 1),
                    new Diagnostics(10, false, 15000, 1),
                    new Diagnostics(11, false, 15000, 1),
                    new Diagnostics(12, false, 15000, 1),
                    new Diagnostics(13, false, 15000, 1),
                    new Diagnostics(14, false, 15000, 1),
                    new Diagnostics(15, true, 15000, 1),
                    new Diagnostics(16, true, 15000, 1),
                    new Diagnostics(17, true, 15000, 1),
                    new Diagnostics(18, true, 15000, 1)
                    };
                }
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Refreshes the reserved digital IO parameters, then reads the digitalio element and
        /// ensures there are as many ports as the product supports, naming added ports with
        /// consecutive letters; a product with no digital IO gets its tab disabled.
        /// </summary>
        private void RequestDigitalIO(XDocument xmlDoc)
        {
            try
            {
                // Runs before m_Digitals is assigned, so it only updates the reserved IO
                // parameters from the gauge type and aux IO values; its refresh and rebind steps
                // have nothing to act on yet.
                UpdateDigitalsWithIO();

                // Missing attributes default to a 100 ms deglitch time with deglitch disabled and
                // TTL high off.
                m_Digitals = (from digitals in xmlDoc.Descendants("digitalio")
                    select new DigitalIO
                    {
                        Deglitchms = digitals.Attribute("deglitchms") != null ? Convert.ToInt32(digitals.Attribute("deglitchms").Value) : 100,
                        EnableDeglitch = digitals.Attribute("enabledeglitch") != null ? (digitals.Attribute("enabledeglitch").Value.CompareTo("1") == 0) : false,
                        TTLHigh = digitals.Attribute("ttlhigh") != null ? (digitals.Attribute("ttlhigh").Value.CompareTo("1") == 0) : false,
                        Ports = (from port in digitals.Descendants("port")
                                 select new DigitalPort
                                 {
                                     // Missing port attributes default to "00000000" for the
                                     // connected, output and timeout-bit masks, id "Unknown" and a
                                     // timeout of 10.
                                     Connected = port.Attribute("connected") != null ? port.Attribute("connected").Value : "00000000",
                                     ID = port.Attribute("id") != null ? port.Attribute("id").Value : "Unknown",
                                     Outputs = port.Attribute("outputs") != null ? port.Attribute("outputs").Value : "00000000",
                                     Timeout = port.Attribute("timeout") != null ? Convert.ToInt32(port.Attribute("timeout").Value) : 10,
                                     TimeoutBits = port.Attribute("timeoutbits") != null ? port.Attribute("timeoutbits").Value : "00000000"
                                 }).ToList()
                    }).ToArray();

                // The required port count depends only on the product ID.
                int numDigIO = m_cuOpts.GetNumberDigitalIO(m_MasterConfig[0].ProductID);
                if (numDigIO > 0)
                {
                    // Without a loaded digitalio element, one default object is created with ports
                    // lettered from 'A'. Example: a count of 3 gives ports A, B and C.
                    if (m_Digitals == null || m_Digitals.Length == 0)
                    {
                        m_Digitals = new DigitalIO[1];
                        m_Digitals[0] = new DigitalIO();
                        List<DigitalPort> ports = new List<DigitalPort>();
                        for(int i = 0; i < numDigIO; i++)
                        {
                            // Adding i to 'A' gives consecutive capital letters, so this relies on
                            // the count staying within the alphabet.
                            char c = (char)('A' + i);
                            ports.Add(new DigitalPort(c));
                        }
                        m_Digitals[0].Ports = ports;
                    }
                    else if (m_Digitals[0].Ports != null && m_Digitals[0].Ports.Count < numDigIO)
                    {
                        List<DigitalPort> ports = m_Digitals[0].Ports;
                        // Existing ports are kept and the missing ones are appended, continuing
                        // the letters from the current count. Example: 2 loaded and 4 required
                        // adds C and D.
                        while (m_Digitals[0].Ports.Count < numDigIO)
                        {
                            // ports and m_Digitals[0].Ports are the same list, so the count in the
                            // loop condition grows with each Add.
                            char c = (char)('A' + m_Digitals[0].Ports.Count);
                            ports.Add(new DigitalPort(c));
                        }
                        m_Digitals[0].Ports = ports;
                    }
                }
                else
                    DigitalIOTab.IsEnabled = false;
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Reads the delay values and accuracy table from the "delays" element, using defaults for
        /// missing entries and frequency-based accuracy settings when the table is empty.
        /// </summary>
        private void RequestDelays(XDocument xmlDoc)
        {
            try
            {
                // Missing elements default to 3000000 for the Faraday switch, 1000000 for the
                // multiplier switch, 600 for the mass move constant, 10 per AMU and 30000 for
                // zero.
                m_Delays = (from delays in xmlDoc.Descendants("delays")
                    select new Delays
                    {
                        DetectorSwitchToFaraday = delays.Element("detectorswitchtofaraday") != null ? Convert.ToInt32(delays.Element("detectorswitchtofaraday").Attribute("value").Value) : 3000000,
                        DetectorSwitchToMult = delays.Element("detectorswitchtomult") != null ? Convert.ToInt32(delays.Element("detectorswitchtomult").Attribute("value").Value) : 1000000,
                        MassMoveConstant = delays.Element("massmoveconstant") != null ? Convert.ToInt32(delays.Element("massmoveconstant").Attribute("value").Value) : 600,
                        MassMovePerAMU = delays.Element("massmoveperamu") != null ? Convert.ToInt32(delays.Element("massmoveperamu").Attribute("value").Value) : 10,
                        Zero = delays.Element("zero") != null ? Convert.ToInt32(delays.Element("zero").Attribute("value").Value) : 30000,

                        Accuracys = (from accuracy in delays.Descendants("accuracy")
                        select new cuOptions.cuOptions.AccuracyDelays
                        {
                           // A missing accuracy id defaults to 0, count to 75 and value to 20000.
                           ID = accuracy.Attribute("id") != null ? Convert.ToInt32(accuracy.Attribute("id").Value) : 0,
                           Count = accuracy.Attribute("count") != null ? Convert.ToInt32(accuracy.Attribute("count").Value) : 75,
                           Value = accuracy.Attribute("value") != null ? Convert.ToInt32(accuracy.Attribute("value").Value) : 20000
                        }).ToArray()

                    }).ToArray();

                // Needs at least one delays element and the general settings already loaded; a
                // mains frequency of exactly 50 picks the HZ50 table and any other value picks
                // HZ60.
                if (m_Delays[0].Accuracys.Length == 0)
                {
                    m_Delays[0].Accuracys = m_cuOpts.GetAccuracySettings(m_General[0].MainsFreq == 50 ? cuOptions.cuOptions.MainsFrequency.HZ50 : cuOptions.cuOptions.MainsFrequency.HZ60);
                }
            }
            catch (Exception exception)
            {
                HandleException(exception.ToString());
            }
        }

        /// <summary>
        /// Reads the rollover coefficients and mass factors, or builds a default set when the
        /// document has no rollover element. It has no catch of its own, so a parse error surfaces
        /// in Config_Completed's catch.
        /// </summary>
        private void RequestRollover(XDocument xmlDoc)
        {
                // Missing attributes default to b1 0.15, b2 -0.91, m1 -470, m2 -250 and bp1
                // 0.0012; a mass factor defaults to mass 1 and factor 1.
                m_Rollover = (from rollovers in xmlDoc.Descendants("rollover")
                   select new RollOver
                       {
                           B1 = rollovers.Attribute("b1") != null ? Convert.ToSingle(rollovers.Attribute("b1").Value) : 0.15F,
                           B2 = rollovers.Attribute("b2") != null ? Convert.ToSingle(rollovers.Attribute("b2").Value) : -0.91F,
                           M1 = rollovers.Attribute("m1") != null ? Convert.ToSingle(rollovers.Attribute("m1").Value) : -470,
                           M2 = rollovers.Attribute("m2") != null ? Convert.ToSingle(rollovers.Attribute("m2").Value) : -250,
                           BP1 = rollovers.Attribute("bp1") != null ? Convert.ToSingle(rollovers.Attribute("bp1").Value) : 0.0012F,

                           MassFactors = (from facts in rollovers.Descendants("masspt")
                                       select new MassFactor
                                       {
                                           Mass = facts.Attribute("number") != null ? Convert.ToSingle(facts.Attribute("number").Value) : 1.0F,
                                           Factor = facts.Attribute("value") != null ? Convert.ToSingle(facts.Attribute("value").Value) : 1.0F
                                       }).ToList()
                   }).ToArray();

                // The default set has twelve mass factors, from mass 2 up to mass 40.
                if(m_Rollover == null || m_Rollover.Length < 1)
                {
                    m_Rollover = new RollOver[1];
                    m_Rollover[0] = new RollOver();
                    m_Rollover[0].MassFactors.Add(new MassFactor(2.0F, 0.43F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(4.0F, 0.34F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(14.0F, 0.58F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(15.0F, 0.33F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(17.0F, 0.41F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(18.0F, 0.41F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(28.0F, 0.58F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(29.0F, 0.58F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(32.0F, 0.55F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(36.0F, 1.0F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(38.0F, 1.0F));
                    m_Rollover[0].MassFactors.Add(new MassFactor(40.0F, 1.0F));
                }
        }

        /// <summary>
        /// Switches the displayed filament between "1" and "2" and refreshes the calibration
        /// display for it; any content other than "1" becomes "1".
        /// </summary>
        private void buttSourceFilament_Click(object sender, RoutedEventArgs e)
        {
            if (((string)this.buttSourceFilament.Content).CompareTo("1") == 0)
            {
                this.buttSourceFilament.Content = "2";
            }
            else
            {
                this.buttSourceFilament.Content = "1";
            }
            // setCalFactors reads the button's content, so the text must be changed first.
            setCalFactors();
        }

        /// <summary>
        /// Refreshes the calibration display for the newly selected detector.
        /// </summary>
        private void cmbDetectors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setCalFactors();
        }

        /// <summary>
        /// Switches the source settings panel to the selected source, resets the detector choice to
        /// the first entry and refreshes the calibration display.
        /// </summary>
        private void cmbSourceConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ResetSource sets ItemsSource to null to rebind the combo, which raises this handler;
            // the guard skips that intermediate change.
            if (this.cmbSourceConfig.ItemsSource == null)
                return;

            this.stackSourceSettings.DataContext = m_Sources[this.cmbSourceConfig.SelectedIndex];

            // Changing the detector index can raise cmbDetectors_SelectionChanged, which also
            // calls setCalFactors; the explicit call below covers the case where the index was
            // already 0.
            cmbDetectors.SelectedIndex = 0;

            setCalFactors();
            // For product ID 113 the electron energy combo is reset from the newly selected
            // source, with the same 40-or-other rule as in Config_Completed.
            if (m_MasterConfig[0].ProductID == 113)
            {
                cmboEE.ItemsSource = IonSourceData.ElectronEnergyList;
                cmboEE.SelectedIndex = m_Sources[this.cmbSourceConfig.SelectedIndex].ElectronEnergy == 40 ? 0 : 1;
            }
        }

        /// <summary>
        /// Shows the default and current sensitivities of the selected detector for the displayed
        /// filament, and the gain of that detector relative to the first detector at its
        /// calibration voltage.
        /// </summary>
        private void setCalFactors()
        {
            float factor1 = 0;
            float factor2 = 0;
            float calVolt = 0;
            float defSens = 0;

            // Filament "1" reads the fil1 factors and voltage; any other content reads the fil2
            // values.
            if (((string)this.buttSourceFilament.Content).CompareTo("1") == 0)
            {
                // factor1 always comes from detector 0, the Faraday entry of cmbDetectors, and
                // factor2 from the selected detector, so with the Faraday selected the gain is 1.
                factor1 = m_Sources[this.cmbSourceConfig.SelectedIndex].Detectors[0].factorfil1;
                factor2 = m_Sources[this.cmbSourceConfig.SelectedIndex].Detectors[this.cmbDetectors.SelectedIndex].factorfil1;
                calVolt = m_Sources[this.cmbSourceConfig.SelectedIndex].Detectors[this.cmbDetectors.SelectedIndex].voltagefil1;
            }
            else
            {
                factor1 = m_Sources[this.cmbSourceConfig.SelectedIndex].Detectors[0].factorfil2;
                factor2 = m_Sources[this.cmbSourceConfig.SelectedIndex].Detectors[this.cmbDetectors.SelectedIndex].factorfil2;
                calVolt = m_Sources[this.cmbSourceConfig.SelectedIndex].Detectors[this.cmbDetectors.SelectedIndex].voltagefil2;
            }

            // The default sensitivity does not depend on the filament.
            defSens = m_Sources[this.cmbSourceConfig.SelectedIndex].Detectors[this.cmbDetectors.SelectedIndex].defaultsensitivity;

            this.txtDefSens.Text = FormatSingle(defSens);
            this.txtCurrSens.Text = FormatSingle(factor2);
            // The gain text is updated only when both factors are positive; otherwise it keeps its
            // previous text.
            if (factor2 > 0 && factor1 > 0)
            {
                // Example: factor1 1.5e-6 and factor2 1.5e-3 give a gain of 1000, shown with the
                // calibration voltage.
                float gain = factor2 / factor1;
                this.txtDetGain.Text = System.Convert.ToString(gain) + " at " + System.Convert.ToString(calVolt) + " Volts";
            }
        }

        /// <summary>
        /// Shows the alignment and resolution points of the source chosen in the filter combo.
        /// </summary>
        private void cmbFilterSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.dgFilterAlignmentGrid.ItemsSource = m_Sources[this.cmbFilterSource.SelectedIndex].Alignment;
            this.dgFilterResolutionGrid.ItemsSource = m_Sources[this.cmbFilterSource.SelectedIndex].Resolution;
        }

        /// <summary>
        /// Formats a value in scientific notation with one digit before the point and one after.
        /// </summary>
        private string FormatSingle(float value)
        {
            // Examples: 0.0000015 gives "1.5e-6" and 1234 gives "1.2e+3".
            string Display = String.Format("{0:0.0e+0}", value);
            return Display;
        }

        /// <summary>
        /// Saving goes through SaveXML, which validates the friendly name before calling the page
        /// script.
        /// </summary>
        private void buttOK_Click(object sender, RoutedEventArgs e)
        {
            SaveXML();
        }

        /// <summary>
        /// Opens the rollover dialog on the loaded rollover values; m_Rollover is filled only when
        /// Config_Completed ran RequestRollover for product ID 114.
        /// </summary>
        private void buttRollover_Click(object sender, RoutedEventArgs e)
        {
            RolloverSettings rollover = new RolloverSettings();
            // The dialog reads these values through Bind, so they must be assigned before Bind and
            // Show.
            rollover.Values = this.m_Rollover[0];
            // Bind Values on the window
            rollover.Bind();
            rollover.Show();
        }

        /// <summary>
        /// Opens the gauge properties dialog on the current total pressure entry and its analog
        /// settings; gaugeProps_Closed stores the results when the dialog is accepted.
        /// </summary>
        private void buttProperties_Click(object sender, RoutedEventArgs e)
        {
            GaugeProperties gaugeProps = new GaugeProperties();
            gaugeProps.Closed += new EventHandler(gaugeProps_Closed);

            // The dialog is told a turbo is present when the aux IO use is RVC or CIRRUS.
            gaugeProps.HasTurbo = m_MasterConfig[0].AuxIOUse.CompareTo(Convert.ToString((int)cuOptions.cuOptions.AuxIOUse.AUX_IO_USE_RVC)) == 0
                || m_MasterConfig[0].AuxIOUse.CompareTo(Convert.ToString((int)cuOptions.cuOptions.AuxIOUse.AUX_IO_USE_CIRRUS)) == 0;
            // Both the gauge entry and its analog settings are passed, because the analog input
            // lives on the gauge while a gauge is selected.
            gaugeProps.TotalPressureValues = m_TotalPressure[0];
            gaugeProps.AnalogInputValues = m_TotalPressure[0].AnalogSettings;
            gaugeProps.Bind();
            gaugeProps.Show();
        }

        /// <summary>
        /// Copies the edited gauge values back only when the dialog closed with a true result; a
        /// false or missing result discards the edits.
        /// </summary>
        private void gaugeProps_Closed(object sender, EventArgs e)
        {
            GaugeProperties gaugeProps = (GaugeProperties)sender;
            // DialogResult is a nullable bool, so HasValue is checked before reading Value.
            if (gaugeProps.DialogResult.HasValue)
            {
                if (gaugeProps.DialogResult.Value == true)
                {

                    this.m_TotalPressure[0] = gaugeProps.TotalPressureValues;
                    this.m_TotalPressure[0].AnalogSettings = gaugeProps.AnalogInputValues;

                }

            }
        }

        /// <summary>
        /// Opens the digital bit dialog on the current digital bits; dig_Closed stores the result
        /// and refreshes the summary on OK.
        /// </summary>
        private void DigitalsButt_Click(object sender, RoutedEventArgs e)
        {
            DigIODlg digDlg = new DigIODlg();
            digDlg.Closed += new EventHandler(dig_Closed);

            // Needs the first digital IO object, which exists when the product supports digital IO
            // or the document has a digitalio element.
            digDlg.Digitals = m_Digitals[0].DigitalBits;

            digDlg.Bind();
            digDlg.Show();
        }

        /// <summary>
        /// On OK stores the edited bits and rebinds the summary panel; clearing DataContext first
        /// forces the panel to refresh.
        /// </summary>
        private void dig_Closed(object sender, EventArgs e)
        {
            DigIODlg digDlg = (DigIODlg)sender;
            if (digDlg.DialogResult.HasValue)
            {
                if (digDlg.DialogResult.Value == true)
                {

                    // The edited bits replace the digital IO object's bits before the summary is
                    // rebound.
                    this.m_Digitals[0].DigitalBits = digDlg.Digitals;
                    this.cnvDigSummary.DataContext = null;
                    this.cnvDigSummary.DataContext = m_Digitals[0];
                }

            }
        }

        /// <summary>
        /// Applies a new gauge choice: the first entry releases the reserved analog input back to
        /// the input list, while any other entry takes that input over and loads the gauge's
        /// default scaling. Reserved digital IO is then recomputed because it depends on the gauge
        /// type.
        /// </summary>
        private void lstTotalPressure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            // Position 0 is treated as no gauge, so the properties button is disabled there.
            this.buttProperties.IsEnabled = listBox.SelectedIndex != 0;
            TotalPressure tpSelected = (TotalPressure)listBox.SelectedItem;
            m_TotalPressure[0].Type = tpSelected.Type;
            m_TotalPressure[0].Description = tpSelected.Description;

            // Releases the analog input only if the gauge currently holds one, so selecting the
            // first entry twice inserts nothing extra.
            if (listBox.SelectedIndex == 0)
            {
                if (m_TotalPressure[0].AnalogSettings != null)
                {
                    m_TotalPressure[0].AnalogSettings.Type = "none";
                    // A fresh default input, constructed with CUUAI_ACTUAL_TOTAL_PRESSURE + 1, is
                    // inserted back at the reserved index so the other inputs keep their
                    // positions.
                    m_AnalogIns.Insert((int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE, new AnalogInputs((int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE + 1));
                    m_TotalPressure[0].AnalogSettings = null;
                }
            }
            else
            {
                // Takes over the reserved input only if the gauge does not already own one and the
                // list reaches that index; otherwise the gauge's current settings are reused.
                if (m_TotalPressure[0].AnalogSettings == null && m_AnalogIns.Count > (int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE)
                {
                    m_AnalogIns[(int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE].Type = "pressure";
                    m_TotalPressure[0].AnalogSettings = m_AnalogIns[(int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE];
                    m_AnalogIns.RemoveAt((int)cuOptions.cuOptions.cuAnalogIn.CUUAI_ACTUAL_TOTAL_PRESSURE);
                }
                // GaugeSettings is indexed by gauge Type, not list position, and its slope,
                // intercept, log flag and voltage range overwrite any previous values.
                cuOptions.cuOptions.GaugeDefaults defaults = cuOptions.cuOptions.GaugeSettings[tpSelected.Type];
                m_TotalPressure[0].AnalogSettings.Intercept = defaults.Intercept;
                m_TotalPressure[0].AnalogSettings.Log = defaults.Log? 1 : 0;
                m_TotalPressure[0].AnalogSettings.Slope = defaults.Slope;
                m_TotalPressure[0].ControlMethod = defaults.ControlMethod;
                m_TotalPressure[0].AnalogSettings.UnderRange = defaults.UnderRange;
                m_TotalPressure[0].AnalogSettings.OverRange = defaults.OverRange;

            }
            // Clearing ItemsSource first makes the grid show the list after the insert or removal.
            dgAnalogIn.ItemsSource = null;
            dgAnalogIn.ItemsSource = m_AnalogIns;

            // The reserved digital IO depends on the gauge type just stored, so it is refreshed
            // after every gauge change.
            UpdateDigitalsWithIO();
        }

        /// <summary>
        /// Stores the selected filament type's text and its position; the text is what
        /// Config_Completed matches when restoring the selection.
        /// </summary>
        private void cmboFilType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox filamentDisplay = (ComboBox)sender;
            this.m_General[0].FilamentType = filamentDisplay.SelectedItem.ToString();
            this.m_General[0].FilamentTypeIndex = filamentDisplay.SelectedIndex;
        }

        /// <summary>
        /// Resets only the source chosen in cmbSourceConfig to its defaults and refreshes the
        /// calibration display.
        /// </summary>
        private void but_Reset_Click(object sender, RoutedEventArgs e)
        {
            int nSource = this.cmbSourceConfig.SelectedIndex;

            ResetSource(nSource);
            setCalFactors();
        }

        /// <summary>
        /// Restores one source's voltages, emission, name and detector calibrations to the defaults
        /// for the current sensor and source index, then rebinds the source controls.
        /// </summary>
        private  void ResetSource(int srcIndex)
        {
            int sensorID = m_MasterConfig[0].SensorID;
            // Each default is looked up by sensor ID and source index, so the same index can get
            // different defaults after a sensor change.
            this.m_Sources[srcIndex].ElectronEnergy = m_cuOpts.GetElectronEnergy(sensorID, srcIndex);
            this.m_Sources[srcIndex].Emission = m_cuOpts.GetEmission(sensorID, srcIndex);
            this.m_Sources[srcIndex].ExtractVolts = m_cuOpts.GetExtractVolts(sensorID, srcIndex);
            this.m_Sources[srcIndex].IonEnergy = m_cuOpts.GetIonEnergy(sensorID, srcIndex);
            this.m_Sources[srcIndex].PoleBias = 0;
            this.m_Sources[srcIndex].Name = m_cuOpts.GetSourceName(sensorID, srcIndex);

            // All three sensitivity values of a detector are set to the same product of ApPa and
            // detector gain. Example: ApPa 2e-6 and gain 1000 give 2e-3 for both filaments and the
            // default.
            int numDetectors = this.m_Sources[srcIndex].Detectors.Count;
            for (int i = 0; i < numDetectors; i++)
            {
                // The gain and voltage depend only on the detector's position, so detector 0 and
                // detector 1 get different factors from the same ApPa.
                this.m_Sources[srcIndex].Detectors[i].factorfil1 = m_cuOpts.GetApPa(m_MasterConfig[0].SensorID, srcIndex) * m_cuOpts.GetDetectorGain(i);
                this.m_Sources[srcIndex].Detectors[i].factorfil2 = m_cuOpts.GetApPa(m_MasterConfig[0].SensorID, srcIndex) * m_cuOpts.GetDetectorGain(i);
                this.m_Sources[srcIndex].Detectors[i].defaultsensitivity = m_cuOpts.GetApPa(m_MasterConfig[0].SensorID, srcIndex) * m_cuOpts.GetDetectorGain(i);
                this.m_Sources[srcIndex].Detectors[i].voltagefil1 = m_cuOpts.GetDetectorVoltage(i);
                this.m_Sources[srcIndex].Detectors[i].voltagefil2 = m_cuOpts.GetDetectorVoltage(i);
            }

            // Clearing ItemsSource raises cmbSourceConfig_SelectionChanged while it is null, which
            // that handler skips; restoring the source and index then shows the refreshed values.
            this.cmbSourceConfig.ItemsSource = null;
            this.cmbSourceConfig.ItemsSource = m_Sources;
            this.cmbSourceConfig.SelectedIndex = srcIndex;
            this.stackSourceSettings.DataContext = null;
            this.stackSourceSettings.DataContext = m_Sources[srcIndex];
            // For product ID 113 the electron energy combo is set to its second entry.
            if (m_MasterConfig[0].ProductID == 113)
            {
                cmboEE.ItemsSource = IonSourceData.ElectronEnergyList;
                cmboEE.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Resets every source configuration the product has.
        /// </summary>
        private void but_ResetAll_Click(object sender, RoutedEventArgs e)
        {
            ResetAllSources();
        }

        /// <summary>
        /// Resets each source index up to the product's source-configuration count, then refreshes
        /// the calibration display; m_Sources needs at least that many entries.
        /// </summary>
        private void ResetAllSources()
        {
            // The count comes from the product ID, not from m_Sources.Length.
            int numSrcs = m_cuOpts.GetNumSourceConfigs(m_MasterConfig[0].ProductID);
            for (int index = 0; index < numSrcs; index++)
            {
                ResetSource(index);
            }
            setCalFactors();
        }

        /// <summary>
        /// Restores the trip defaults shown here and rebinds the trips panel; the RVC heater link,
        /// gauge trip and RF link flags keep their current values.
        /// </summary>
        private void btnResetTrips_Click(object sender, RoutedEventArgs e)
        {
            // Emission trip, disconnect shut-off and multiplier link are turned on, the filament
            // limit set to 15, the timed filament and X-trip turned off and the X-trip mode set to
            // 0.
            m_Trips[0].EmTrip = true;
            m_Trips[0].FilOffOnDisconnect = true;
            m_Trips[0].LinkMultToFilament = true;
            m_Trips[0].MaxFilOn = 15;
            m_Trips[0].FilamentTimed = false;
            m_Trips[0].XTrip = false;
            m_Trips[0].XTripMode = 0;
            // DataContext is cleared before BindTrips reassigns the same object, which makes the
            // panel read the new values.
            this.stkTrips.DataContext = null;
            this.BindTrips();
        }

        /// <summary>
        /// Shows the error text while the friendly name contains a disallowed character and hides
        /// it otherwise; nothing is removed from the text.
        /// </summary>
        private void txtFriendlyName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CheckFriendlyName())
            {
                lblFriendlyNameErr.Text = "Characters [ ] \" ' or @ are not allowed."; 
                lblFriendlyNameErr.Visibility = Visibility.Visible;
            }
            else
            {
                lblFriendlyNameErr.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns true when the text box contains none of the characters @, ', ", [ or ]; an empty
        /// name passes.
        /// </summary>
        private bool CheckFriendlyName()
        {
            // A single character class, so one disallowed character anywhere fails the check.
            Regex rx = new Regex("[@'\"\\[\\]]");

            return !rx.IsMatch(txtFriendlyName.Text);
        }

        /// <summary>
        /// Picks the template file name stored in the master config: the EVISION product always
        /// gets its own template, and other products are chosen by sensor, with the OIS template
        /// for any sensor not listed.
        /// </summary>
        private string CheckUserCfg()
        {
            String configTemplate = "";

            // The EVISION product ID is held as text in ProductIDText and parsed before the
            // comparison.
            if (m_MasterConfig[0].ProductID == Convert.ToInt16(cuOptions.cuOptions.ProductIDText[(int)cuOptions.cuOptions.Product.EVISION]))
                configTemplate = "Config_e-Vision2.xml";
            else
            {
                // HPQ and AKTALD share one template, and the four CIS sensors, mini-lab or not,
                // share another.
                switch (m_MasterConfig[0].SensorID)
                {
                    case (int)cuOptions.cuOptions.Sensor.SENSOR_EXPERIMENTAL:
                        configTemplate = "Config_MV2_Experimental.xml";
                        break;
                    case (int)cuOptions.cuOptions.Sensor.SENSOR_HPQ:
                    case (int)cuOptions.cuOptions.Sensor.SENSOR_AKTALD:
                        configTemplate = "Config_HPQ3.xml";
                        break;
                    case (int)cuOptions.cuOptions.Sensor.SENSOR_STDCIS:
                    case (int)cuOptions.cuOptions.Sensor.SENSOR_MINILAB_STDCIS:
                    case (int)cuOptions.cuOptions.Sensor.SENSOR_MINILAB_HRCIS:
                    case (int)cuOptions.cuOptions.Sensor.SENSOR_HRCIS:
                        configTemplate = "Config_MV2_CIS.xml";
                        break;
                    default:
                        configTemplate = "Config_MV2_OIS.xml";
                        break;
                }
            }
            return configTemplate;
        }

        /// <summary>
        /// Gives every combo that uses this handler a selection when it loads, choosing its first
        /// item if none is set.
        /// </summary>
        private void cmboCol_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            if (combo.SelectedIndex < 0)
                combo.SelectedIndex = 0;
        }

        /// <summary>
        /// When the aux IO use is RVC, the digital settings and summary are hidden and a reserved
        /// message is shown instead; otherwise the normal groups are shown.
        /// </summary>
        private void DigitalIOTab_GotFocus(object sender, RoutedEventArgs e)
        {
            // The check runs on each focus, so a change made on the production tab takes effect
            // the next time this tab gets focus.
            if (m_MasterConfig[0].AuxIOUse.CompareTo(Convert.ToString((int)cuOptions.cuOptions.AuxIOUse.AUX_IO_USE_RVC)) == 0)
            {
                this.grpDigSettings.Visibility = Visibility.Collapsed;
                this.grpDigSummary.Visibility = Visibility.Collapsed;
                this.tbDigReserved.Text = "RVC fitted no digital IO available";
                this.grpDigSettingsReserved.Visibility = Visibility.Visible;
            }
            else
            {
                this.grpDigSettings.Visibility = Visibility.Visible;
                this.grpDigSummary.Visibility = Visibility.Visible;
                this.grpDigSettingsReserved.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Chooses which aux hardware control to show: an RVC checkbox when the inlet system has an
        /// RVC, the hardware combo for the atmospheric mini-lab use, or a "no hardware" text
        /// otherwise.
        /// </summary>
        private void InitialiseAuxHardware()
        {
            // The RVC case is checked first, so an inlet system with an RVC shows the checkbox
            // even for the mini-lab use.
            if (cuOptions.cuOptions.GetInletHasRVC((cuOptions.cuOptions.InletSystem)m_MasterConfig[0].InletID))
            {
                this.tbNoHW.Visibility = Visibility.Collapsed;
                this.cmboHardware.Visibility = Visibility.Collapsed;
                this.tbRVCAttached.Visibility = Visibility.Visible;
                this.chkRVCAttached.Visibility = Visibility.Visible;

                // Setting IsChecked can raise chkRVCAttached_Checked or _Unchecked, which rewrite
                // the aux IO fields with the same meaning.
                int usage = Convert.ToInt16(m_MasterConfig[0].AuxIOUse);
                this.chkRVCAttached.IsChecked = (usage == (int)cuOptions.cuOptions.AuxIOUse.AUX_IO_USE_RVC);
            }
            else if (m_MasterConfig[0].CUU == (int)cuOptions.cuOptions.CUUse.CUUSE_ATMOSMINILAB)
            {
                // The combo position follows the stored variant: not fitted 0, one turbo 1,
                // control heater 2, heater not fitted 3 and dual turbo 4.
                this.cmboHardware.Visibility = Visibility.Visible;
                this.tbRVCAttached.Visibility = Visibility.Collapsed;
                this.chkRVCAttached.Visibility = Visibility.Collapsed;
                this.tbNoHW.Visibility = Visibility.Collapsed;
                // AuxIOUseVar is stored as text and cast to the enum after parsing.
                cuOptions.cuOptions.AuxIOConfig auxIOConfig = (cuOptions.cuOptions.AuxIOConfig)Convert.ToInt32(m_MasterConfig[0].AuxIOUseVar);
                switch (auxIOConfig)
                {
                    // RVC not fitted
                    case cuOptions.cuOptions.AuxIOConfig.CTR_RVC_NOT_FITTED:
                        this.cmboHardware.SelectedIndex = 0;
                        break;
                    // One Turbopump is fitted
                    case cuOptions.cuOptions.AuxIOConfig.CTR_RVC_AND_TURBO:
                        this.cmboHardware.SelectedIndex = 1;
                        break;
                    // Control Heater is fitted and enabled
                    case cuOptions.cuOptions.AuxIOConfig.CTR_CONTROL_HEATER:
                        this.cmboHardware.SelectedIndex = 2;
                        break;
                        // Control Heater is not fitted
                    case cuOptions.cuOptions.AuxIOConfig.CTR_CH_NOT_FITTED:
                        this.cmboHardware.SelectedIndex = 3;
                        break;
                        // 2 Turbopumps are fitted 
                    case cuOptions.cuOptions.AuxIOConfig.CTR_RVC_AND_DUAL_TURBO:
                        this.cmboHardware.SelectedIndex = 4;
                        break;
                    // Both triple-turbo variants and any other value leave the combo's selection
                    // unchanged.
                    case cuOptions.cuOptions.AuxIOConfig.CTR_RVC_AND_TRIPLE_TURBO:
                        break;
                    case cuOptions.cuOptions.AuxIOConfig.CTR_TRIPLE_TURBO:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // No aux hardware can be chosen for this inlet system and CUU.
                this.tbNoHW.Visibility = Visibility.Visible;
                this.cmboHardware.Visibility = Visibility.Collapsed;
                this.tbRVCAttached.Visibility = Visibility.Collapsed;
                this.chkRVCAttached.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Records that no RVC is attached: aux IO use none, variant CTR_RVC_NOT_FITTED and the
        /// matching display texts, then refreshes the reserved digital IO.
        /// </summary>
        private void chkRVCAttached_Unchecked(object sender, RoutedEventArgs e)
        {
            // m_MasterConfig is null until the master document has been parsed, so check events
            // raised before then are ignored.
            if (m_MasterConfig == null)
                return;
            // The display texts are taken by position: entry 0 of AuxIOUseText and of
            // AuxIOConfigText.
            m_MasterConfig[0].AuxIOUse = Convert.ToString((int)cuOptions.cuOptions.AuxIOUse.AUXIO_NONE);
            m_MasterConfig[0].ExtHardwareStr = cuOptions.cuOptions.AuxIOUseText[0];
            m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_RVC_NOT_FITTED);
            m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[0];
            UpdateDigitalsWithIO();
        }

        /// <summary>
        /// Records an attached RVC: aux IO use RVC with variant CTR_RVC_NOT_FITTED, then refreshes
        /// the reserved digital IO.
        /// </summary>
        private void chkRVCAttached_Checked(object sender, RoutedEventArgs e)
        {
            if (m_MasterConfig == null)
                return;
            // Entry 1 of AuxIOUseText is used for the RVC use.
            m_MasterConfig[0].AuxIOUse = Convert.ToString((int)cuOptions.cuOptions.AuxIOUse.AUX_IO_USE_RVC);
            m_MasterConfig[0].ExtHardwareStr = cuOptions.cuOptions.AuxIOUseText[1];
            m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_RVC_NOT_FITTED);
            m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[0];
            UpdateDigitalsWithIO();
        }

        /// <summary>
        /// Any hardware choice sets the aux IO use to CIRRUS and maps the combo position to a
        /// variant, then refreshes reserved digital IO and rebuilds the inlet list, since the
        /// usable inlet count depends on the variant.
        /// </summary>
        private void cmboHardware_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selections made before the master document is available.
            if (m_MasterConfig == null)
                return;

            // Entry 2 of AuxIOUseText is used for CIRRUS.
            m_MasterConfig[0].AuxIOUse = Convert.ToString((int)cuOptions.cuOptions.AuxIOUse.AUX_IO_USE_CIRRUS);
            m_MasterConfig[0].ExtHardwareStr = cuOptions.cuOptions.AuxIOUseText[2];
            // Positions 0 to 4 map to not fitted, one turbo, control heater, heater not fitted and
            // dual turbo; any other position falls back to not fitted.
            switch (this.cmboHardware.SelectedIndex)
            {
                case 0:
                    m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_RVC_NOT_FITTED);
                    m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[0];
                    break;
                case 1:
                    m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_RVC_AND_TURBO);
                    // Text entries are picked by explicit index for each variant; AuxIOConfigText
                    // entry 1 is not used by this combo.
                    m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[2];
                    break;
                case 2:
                    m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_CONTROL_HEATER);
                    m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[3];
                    break;
                case 3:
                    m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_CH_NOT_FITTED);
                    m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[4];
                    break;
                case 4:
                    m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_RVC_AND_DUAL_TURBO);
                    m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[5];
                    break;
                default:
                    m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_RVC_NOT_FITTED);
                    m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[0];
                    break;
            }
            // UpdateInletsAvailable replaces every inlet with a default one, so inlet settings are
            // lost on each hardware change.
            UpdateDigitalsWithIO();
            UpdateInletsAvailable();
        }

        /// <summary>
        /// Recomputes the reserved digital IO from the gauge type and aux IO settings, refreshes
        /// the bits of the digital IO object if there is one, and rebinds the digital panels.
        /// </summary>
        private void UpdateDigitalsWithIO()
        {
            // With no total pressure entry the gauge type is taken as 0.
            int gaugeType = this.m_TotalPressure.Length > 0 ? this.m_TotalPressure[0].Type : 0;
            int nIOUse = Convert.ToInt32(m_MasterConfig[0].AuxIOUse);
            int nIOVariant = Convert.ToInt32(m_MasterConfig[0].AuxIOUseVar);
            // ReservedIOParams is static on DigitalIO, so it is called even when no digital IO
            // object exists yet, as in RequestDigitalIO.
            DigitalIO.ReservedIOParams(gaugeType, nIOUse, nIOVariant);
            if (m_Digitals != null && m_Digitals.Length > 0)
            {
                m_Digitals[0].RefreshBits();
            }
            // BindDigitalIO does nothing when there is no digital IO object.
            this.BindDigitalIO();
        }

        /// <summary>
        /// Scrolls each production list to its selected item when the tab gets focus.
        /// </summary>
        private void ProdTab_GotFocus(object sender, RoutedEventArgs e)
        {
            // UpdateLayout runs before ScrollIntoView so the list has laid out its items and the
            // scroll position can be computed.
            this.lstCUU.UpdateLayout();
            this.lstCUU.ScrollIntoView(this.lstCUU.SelectedItem);
            this.lstSensorType.UpdateLayout();
            this.lstSensorType.ScrollIntoView(this.lstSensorType.SelectedItem);
            this.lstInletSys.UpdateLayout();
            this.lstInletSys.ScrollIntoView(this.lstInletSys.SelectedItem);
        }

        /// <summary>
        /// Replaces the inlet array with new default inlets, as many as GetNumInlets allows for the
        /// current inlet system and aux IO variant, then rebinds the grid; all previous inlet
        /// settings are discarded.
        /// </summary>
        private void UpdateInletsAvailable()
        {

            // The variant is stored as text and parsed here, the same way RequestInlets reads it.
            int nAuxIOUse = Convert.ToInt16(m_MasterConfig[0].AuxIOUseVar);
            int nUseableInlets = cuOptions.cuOptions.GetNumInlets(m_MasterConfig[0].InletID, nAuxIOUse);
            // A count of 0 gives an empty array, which BindInlets, writing to m_Inlets[0], needs
            // to contain at least one entry.
            this.m_Inlets = new Inlets[nUseableInlets];
            for (int i = 0; i < nUseableInlets; ++i)
            {
                this.m_Inlets[i] = new Inlets();
            }
            // Rebinding gives the new inlets their name lists and refreshes the grid.
            BindInlets();
        }

        /// <summary>
        /// Resets the aux IO usage to the default for the current CUU: CIRRUS for the atmospheric
        /// mini-lab use and none otherwise, with the variant always set to CTR_RVC_NOT_FITTED.
        /// </summary>
        private void UpdateAuxIOUsage()
        {
            // Only the use differs between CUUs; the variant and its text are reset the same way
            // in both cases.
            if (m_MasterConfig[0].CUU == (int)cuOptions.cuOptions.CUUse.CUUSE_ATMOSMINILAB)
            {
                m_MasterConfig[0].AuxIOUse = Convert.ToString((int)cuOptions.cuOptions.AuxIOUse.AUX_IO_USE_CIRRUS);
                m_MasterConfig[0].ExtHardwareStr = cuOptions.cuOptions.AuxIOUseText[2];

            }
            else
            {
                m_MasterConfig[0].AuxIOUse = Convert.ToString((int)cuOptions.cuOptions.AuxIOUse.AUXIO_NONE);
                m_MasterConfig[0].ExtHardwareStr = cuOptions.cuOptions.AuxIOUseText[0];
            }
            // Entry 0 of AuxIOConfigText matches the not-fitted variant, as in the RVC checkbox
            // handlers.
            m_MasterConfig[0].AuxIOUseVar = Convert.ToString((int)cuOptions.cuOptions.AuxIOConfig.CTR_RVC_NOT_FITTED);
            m_MasterConfig[0].ExtHardwareExStr = cuOptions.cuOptions.AuxIOConfigText[0];

        }

        /// <summary>
        /// Keeps the field in step with the checkbox so UpdateSource writes "1" for zerobeamoff.
        /// </summary>
        private void checkZeroBeamOff_Checked(object sender, RoutedEventArgs e)
        {
            m_ZeroBeamOff = true;
        }

        /// <summary>
        /// Keeps the field in step with the checkbox so UpdateSource writes "0" for zerobeamoff.
        /// </summary>
        private void checkZeroBeamOff_Unchecked(object sender, RoutedEventArgs e)
        {
            m_ZeroBeamOff = false;
        }
    }
}
