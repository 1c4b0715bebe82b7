/*
 * Unit tests that fill each hardware-setup data object in memory, serialize it with toXMLNode, and
 * check the XML, either whole through AssertXml or attribute by attribute. Several expected
 * strings fix values the tests never set, so they also check the classes' defaults. The last tests
 * walk the option tables by calling an index-based lookup until it returns a negative number.
 * DigitalIO's reserved-IO settings are static, so the digital test puts them back to zeros before
 * it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CYMENEX.cuOptions;
using HardwareSetup;
using Xunit;

namespace MV2.Tests
{
    // The data that each tab of the hardware-setup page writes into Config.xml and masterConfig.xml
    public class HardwareSetupDataTests
    {
        /// <summary>
        /// XNode.DeepEquals compares names, attributes in order, and content, so the expected
        /// string also fixes attribute order; quote style does not matter once it is parsed. On a
        /// mismatch the actual XML becomes the failure message.
        /// </summary>
        static void AssertXml(string expected, XElement actual)
        {
            Assert.True(XNode.DeepEquals(XElement.Parse(expected), actual), actual.ToString());
        }

        [Fact]
        public void GeneralTab()
        {
            var general = new General { ActiveFilament = 2, FilamentTypeIndex = 1, FilamentType = "Thoria", RFConfig = 1, StrRFConfig = "RGA",
                ModbusMode = 1, ADC_RATIO = 400.5f, Exclude50MThreshold = 78643, MainsFreq = 60 };
            // The filament type and RF configuration are each written as an index plus its text;
            // Exclude50MThreshold 78643 is written in hex as 0x13333, and ADC_RATIO keeps its
            // fraction as 400.5.
            AssertXml("<general><activefilnumber value='2'/><filamenttype value='1' text='Thoria'/><rfconfiguration value='1' text='RGA'/>"
                + "<modbusmode value='1'/><adc_ratio value='400.5'/><exclude50mthreshold value='0x13333'/><mainsfreq value='60'/></general>", general.toXMLNode());
        }

        [Fact]
        public void TripsTabKeepsTheFilamentTimeWithinItsRange()
        {
            // The attributes this test never sets, such as linkmulttofilament or linkrftofil, come
            // out with the class defaults shown in the expected string.
            var trips = new Trips { EmTrip = false, XTrip = true, XTripMode = 1, TPGaugeTrip = true };
            Assert.Equal("0", trips.toXMLNode().Attribute("maxfilon").Value);
            trips.MaxFilOn = 721;
            // An unset filament time and one above the range both serialize as 0; 30 lies within
            // the range and is kept.
            Assert.Equal("0", trips.toXMLNode().Attribute("maxfilon").Value);
            trips.MaxFilOn = 30;
            AssertXml("<trips emtrip='0' xtrip='1' linkmulttofilament='1' linkmulttorvcheater='0' filoffondisconnect='1' xtripmode='1' maxfilon='30' tpgaugetrip='1' linkrftofil='1'/>",
                trips.toXMLNode());
        }

        [Fact]
        public void SourceTab()
        {
            var source = new IonSourceData { Name = "Source 1", Emission = 1.5f, ElectronEnergy = 70, ExtractVolts = -20, IonEnergy = 5, PoleBias = 1, MRP = "1E-4",
                Alignment = new List<TuningPts> { new TuningPts { Mass = 2, Value = 0x1A } },
                Resolution = new List<TuningPts> { new TuningPts { Mass = 40, Value = 0xFF } },
                Detectors = new List<DetectorData> { new DetectorData { factorfil1 = 2, voltagefil1 = 900 } } };
            // DAC values are written as lower-case hex without a prefix (0x1A becomes 1a, 0xFF
            // becomes ff); unset detector fields come out as 0, and calibration dates as the
            // all-zero placeholder.
            AssertXml("<settings id='Source 1' emission='1.5' ee='70' exv='-20' ie='5' polebias='1' mrp='1E-4'><tuningpts><massdac><mass mass='2' dac='1a'/></massdac>"
                + "<resdac><res mass='40' dac='ff'/></resdac></tuningpts><detectors><detector factorfil1='2' factorfil2='0' voltsfil1='900' voltsfil2='0' defaultsensitivity='0' "
                + "defaultvolts='0' caldatefil1='0000-00-00_00:00:00' caldatefil2='0000-00-00_00:00:00'/></detectors></settings>", source.toXMLNode());
        }

        [Fact]
        public void FilterTabSortsItsMassFactors()
        {
            var rollover = new RollOver { M1 = -400 };
            rollover.MassFactors.Add(new MassFactor(44, 0.5f));
            rollover.MassFactors.Add(new MassFactor(28, 0.25f));
            // Sort orders the factors by mass number, so 28 moves ahead of 44 even though it was
            // added second.
            rollover.MassFactors.Sort();
            // After sorting, only the first factor (mass 28) reports IsPreset, which ties that
            // flag to the position or mass rather than to the order of adding.
            Assert.True(rollover.MassFactors[0].IsPreset);
            Assert.False(rollover.MassFactors[1].IsPreset);
            // m2, b1, b2 and bp1 are never set here, so the string shows their defaults beside the
            // M1 that was set.
            AssertXml("<rollover m1='-400' m2='-250' b1='0.15' b2='-0.91' bp1='0.0012'><masspt number='28' value='0.25'/><masspt number='44' value='0.5'/></rollover>",
                rollover.toXMLNode());
        }

        [Fact]
        public void InletsTabTakesTheFactorOfTheInletChosen()
        {
            var inlet = new Inlets { Description = "x10 Orifice", CanCalibrate = true, Fixed = false };
            // The description alone decides the factor: "x10 Orifice" gives a default factor and a
            // factor of 10.
            AssertXml("<inlet description='x10 Orifice' fixed='0' cancalibrate='1' defaultfactor='10' factor='10'/>", inlet.toXMLNode());
            inlet.Description = "Not fitted";
            // "Not fitted" resets the factor to 1.
            Assert.Equal(1f, inlet.Factor);
        }

        [Fact]
        public void AnalogIOTabNamesAnUnnamedInput()
        {
            // Built through the copy constructor; the empty name comes out as AI5, that is Index 4
            // plus one, and the intercept 1e-8 is written as 1E-08.
            var input = new AnalogInputs(new AnalogInputs { Index = 4, Name = "", Enabled = true, Type = "pressure", Log = 1, Slope = 2, Intercept = 1e-8f });
            AssertXml("<input enabled='1' averageof='10' readeveryms='100' name='AI5' type='pressure' log='1' slope='2' intercept='1E-08' "
                + "underrangevoltage='-11' overrangevoltage='11'/>", input.toXMLNode());
            AssertXml("<output enabled='1'/>", new AnalogOutputs { Enabled = true }.toXMLNode());
        }

        [Fact]
        public void DigitalIOTabReservesPortAForAnRVC()
        {
            var ports = new List<DigitalPort> { new DigitalPort('A') { Connected = "00000011", Outputs = "00000010", Timeout = 5 },
                new DigitalPort('B') { Connected = "10000000", TimeoutBits = "10000000" } };
            // The reserved-IO parameters are static and shared by all instances, so they are set
            // before building the object whose summaries depend on them.
            DigitalIO.ReservedIOParams(0, 0, 0);
            var digitals = new DigitalIO { TTLHigh = false, Deglitchms = 50, Ports = ports };
            // The rightmost character of a bit string is bit 0: A's "00000011" connects PA0 and
            // PA1, and B's "10000000" connects PB7. Connected bits that are not outputs are
            // inputs, so the summary is PA0 and PB7, each followed by a space.
            Assert.Equal("PA0 PB7 ", digitals.InputSummary);
            Assert.Equal("PA1 ", digitals.OutputSummary);
            // Bit strings that were not set, such as B's outputs or A's timeoutbits, are written
            // as eight zeros.
            AssertXml("<digitalio ttlhigh='0' enabledeglitch='1' deglitchms='50'><port id='A' connected='00000011' outputs='00000010' timeoutbits='00000000' timeout='5'/>"
                + "<port id='B' connected='10000000' outputs='00000000' timeoutbits='10000000' timeout='0'/></digitalio>", digitals.toXMLNode());

            // Marking the aux IO as used by an RVC reserves port A; RefreshBits re-applies the
            // reservation to an existing object.
            DigitalIO.ReservedIOParams(0, (int)cuOptions.AuxIOUse.AUX_IO_USE_RVC, 0);
            digitals.RefreshBits();
            // Port A now reports all eight bits as outputs, and reserved bits are left out of the
            // output summary, which becomes empty.
            Assert.Equal("11111111", digitals.toXMLNode().Element("port").Attribute("outputs").Value);
            Assert.Equal("", digitals.OutputSummary);
            // Puts the static setting back so later tests do not see a reserved port A.
            DigitalIO.ReservedIOParams(0, 0, 0);

            var bit = new DigitalBit("PA1", true, true, false, false) { Connected = false };
            // A bit that is not connected reports mode None and the matching image, whatever its
            // other flags are.
            Assert.Equal("None", bit.Mode);
            Assert.Equal("digioNone.png", bit.ImageName);
        }

        [Fact]
        public void DelaysTabTakesTheAccuracyDelaysOfTheMainsFrequency()
        {
            // The accuracy delays come from the option table for 60 Hz mains.
            var delays = new Delays { Zero = 20000, Accuracys = new cuOptions().GetAccuracySettings(cuOptions.MainsFrequency.HZ60) };
            XElement xml = delays.toXMLNode();
            Assert.Equal("20000", xml.Element("zero").Attribute("value").Value);
            Assert.Equal(9, xml.Element("accuracydelays").Elements("accuracy").Count());
            // The fifth entry, index 4, has id 4, delay 18500 and count 62; nine entries are
            // written in all.
            AssertXml("<accuracy id='4' value='18500' count='62'/>", xml.Element("accuracydelays").Elements("accuracy").ElementAt(4));
            // Unset values take the defaults calfactor 1 and the all-zero calibration date.
            AssertXml("<totalpressure type='2' calfactor='1' description='GP' caldate='0000-00-00_00:00:00' controlmethod='3'/>",
                new TotalPressure(2, "GP") { ControlMethod = 3 }.toXMLNode());
        }

        [Fact]
        public void DiagnosticsTab()
        {
            // Input 3 is named -15V, and the constructor's 15000 and 1 are written as readeveryms
            // and averageof.
            var diagnostic = new Diagnostics(3, true, 15000, 1);
            Assert.Equal("-15V", diagnostic.Name);
            AssertXml("<input id='3' enabled='1' averageof='1' readeveryms='15000'/>", diagnostic.toXMLNode());
        }

        [Fact]
        public void ProductionTabWritesTheUserConfigTemplateThatInstallReads()
        {
            var master = new MasterConfigData { ProductID = 104, CUU = 4, SensorID = 3, InletID = 1, AuxIOUse = "0", AuxIOUseVar = "0", MaxMass = "100",
                DetectorType = "1", ConfigTemplate = "Config_MV2_CIS.xml" };
            XElement xml = master.toXMLNode();
            Assert.Equal("controlunit", xml.Name);
            Assert.Equal("104", xml.Element("productid").Attribute("value").Value);
            Assert.Equal("3", xml.Element("sensorid").Attribute("value").Value);
            // Wrapping in an XDocument lets Descendants find usercfg at any depth; Single fails
            // when there is none or more than one.
            Assert.Equal("Config_MV2_CIS.xml", new XDocument(xml).Descendants("usercfg").Single().Attribute("value").Value);
        }

        [Fact]
        public void OptionTablesOfferEachProductItsChoices()
        {
            // Enumerate stops only at the first negative result, so 0 counts as a real value, as
            // in the HPQ uses and the TP gauges.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 8 }, Enumerate(i => cuOptions.EnumSensorTypes(i, cuOptions.Product.MICROVISION, cuOptions.CUUse.CUUSE_STANDARDRGA)));
            Assert.Equal(new[] { 9 }, Enumerate(i => cuOptions.EnumSensorTypes(i, cuOptions.Product.HPQ, cuOptions.CUUse.CUUSE_AKTALD)));
            Assert.All(Enum.GetValues(typeof(cuOptions.Sensor)).Cast<cuOptions.Sensor>(), sensor => Assert.NotEmpty(cuOptions.GetSensorText(sensor)));
            // The expected arrays keep the table's order, which here is not sorted.
            Assert.Equal(new[] { 4, 13, 8, 0 }, Enumerate(i => cuOptions.EnumCUUses(i, cuOptions.Product.HPQ)));
            Assert.Equal(new[] { 0, 2, 3, 4, 5, 6, 7, 8, 9 }, Enumerate(i => cuOptions.EnumTPGauges(i, 0, 0)));
            Assert.Equal(3, cuOptions.GetNumInlets((int)cuOptions.InletSystem.INLETSYSTEM_ATMOS, (int)cuOptions.AuxIOConfig.CTR_CONTROL_HEATER));
            Assert.Equal("Cirrus Benchtop System with 2 valve inlet", cuOptions.TextAuxIOUse(2, 2, 4));
            Assert.Equal(4, new cuOptions().GetNumDetectors(104));
        }

        /// <summary>
        /// Calls the lookup with 0, 1, 2 and so on and collects the results until one is negative;
        /// a lookup that never returns a negative number keeps this loop running.
        /// </summary>
        static int[] Enumerate(Func<int, int> enumerate)
        {
            var values = new List<int>();
            for (int i = 0, value; (value = enumerate(i)) >= 0; i++) values.Add(value);
            return values.ToArray();
        }
    }
}
