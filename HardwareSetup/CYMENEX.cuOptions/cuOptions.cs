/*
 * Catalogues the hardware options of a family of instruments and which combinations are allowed.
 * Enums name the products, control-unit uses, sensors, inlets, detectors, gauges and aux I/O, and
 * parallel text arrays indexed by the same numbers give their labels. The static Enum* methods
 * form a chain of dependent pick lists. A caller passes an EnumID counting up from 0 plus the
 * earlier choices (product, then use, then sensor, then inlet system) and gets back one allowed
 * value per call, or -1 once that list is used up. Instances hold the inlet, detector and
 * ion-source preset tables, which stay empty until InitialiseData fills them. The Get* accessors
 * then read those tables behind bounds checks that fall back to 0 or "N/A".
 */
namespace CYMENEX.cuOptions
{
    /// <summary>
    /// Everything except the inlet, detector and source tables is static and can be used without an
    /// instance.
    /// </summary>
    public class cuOptions
    {
        public const float TORR_TO_PA = 0.0075f;

        /// <summary>
        /// Two naming sets share one numeric range. NONE and CTR_RVC_NOT_FITTED are both 0, VALVE_2
        /// and CTR_RVC_AND_TURBO are both 2, and so on up to 5. A stored number therefore does not
        /// show which set it came from, and printing such a value may show either name.
        /// AuxIOConfigText covers only the values 0 to 5, in the order of the first set.
        /// </summary>
        public enum AuxIOConfig
        {
            NONE = 0,
            GP_DIGITALS = 1,
            VALVE_2 = 2,
            VALVE_4 = 3,
            VALVE_8 = 4,
            VALVE_16 = 5,
            CTR_RVC_NOT_FITTED = 0,
            CTR_RVC_AND_TURBO = 2,
            CTR_CONTROL_HEATER = 3,
            CTR_CH_NOT_FITTED = 4,
            CTR_RVC_AND_DUAL_TURBO = 5,
            CTR_RVC_AND_TRIPLE_TURBO = 6,
            CTR_TRIPLE_TURBO = 7
        }

        /// <summary>
        /// Values index AuxIOUseText directly, and both TextAuxIOUse and EnumAuxIOConfig take them
        /// as the selector for what the aux port drives.
        /// </summary>
        public enum AuxIOUse
        {
            AUXIO_NONE = 0,
            AUX_IO_USE_RVC = 1,
            AUX_IO_USE_CIRRUS = 2,
            AUX_IO_USE_VSC = 3
        }

        public enum cuAnalogIn
        {
            CUUAI_ACTUAL_TOTAL_PRESSURE = 4
        }

        /// <summary>
        /// Values 0 to 13 line up one to one with CUUseText. The same numbers arrive as plain ints
        /// in EnumInletSystems, whose switch cases refer to them by number rather than by name.
        /// </summary>
        public enum CUUse
        {
            CUUSE_CUSTOM = 0,
            CUUSE_1000P = 1,
            CUUSE_1000B = 2,
            CUUSE_1000I = 3,
            CUUSE_STANDARDRGA = 4,
            CUUSE_ATMOSMINILAB = 5,
            CUUSE_CONFIGURABLEMINILAB = 6,
            CUUSE_CONFIGCART = 7,
            CUUSE_HPQ3S = 8,
            CUUSE_IBMOIS = 9,
            CUUSE_IBMCIS = 10,
            CUUSE_1000C = 11,
            CUUSE_1000E = 12,
            CUUSE_AKTALD = 13
        }

        /// <summary>
        /// The order matches DetectorText and the slots of AllDetectors filled by InitialiseData,
        /// so a Detector value can index either.
        /// </summary>
        public enum Detector
        {
            DETECTOR_FARADAY = 0,
            DETECTOR_DUAL_CP = 1,
            DETECTOR_CHANNELTRON = 2,
            DETECTOR_ADV_CHANNELTRON = 3
        }

        /// <summary>
        /// IDs are sparse (0, 1, 50, 100, 151 to 164, 201 to 203, 998, 999) and serve as keys for
        /// getInletText, GetInletFactor and the Enum*Inlet methods. NUM_INLET_TYPES is not an ID
        /// but the count of those 23 IDs. It sizes AllInlets, which is indexed by slot, not by ID.
        /// </summary>
        public enum Inlet
        {
            NUM_INLET_TYPES = 23,
            INLET_DIRECT = 0,
            INLET_RGACHAMBER = 1,
            INLET_VARIABLE = 50,
            INLET_FIXED = 100,
            INLET_NO_ORIFICE = 151,
            INLET_X2 = 152,
            INLET_X3 = 153,
            INLET_X5 = 154,
            INLET_X10 = 155,
            INLET_X20 = 156,
            INLET_X50 = 157,
            INLET_X100 = 158,
            INLET_X200 = 159,
            INLET_X500 = 160,
            INLET_X1000 = 161,
            INLET_X2000 = 162,
            INLET_X5000 = 163,
            INLET_X10000 = 164,
            INLET_LPCAPILLARY = 201,
            INLET_STDCAPILLARY = 202,
            INLET_HPCAPILLARY = 203,
            INLET_NOT_FITTED = 998,
            INLET_VSC = 999
        }

        /// <summary>
        /// Values index InletSystemText and are passed as the int isid to EnumBaseInlet,
        /// EnumAdditionalInlets and GetNumInlets, and as an InletSystem to GetInletHasRVC.
        /// </summary>
        public enum InletSystem
        {
            INLETSYSTEM_CUSTOM = 0,
            INLETSYSTEM_NONE = 1,
            INLETSYSTEM_PVD = 2,
            INLETSYSTEM_DUAL = 3,
            INLETSYSTEM_ATMOS = 4,
            INLETSYSTEM_VSC = 5,
            INLETSYSTEM_DIRECTFIXED = 6
        }

        /// <summary>
        /// Selects which of the two accuracy delay tables GetAccuracySettings hands back.
        /// </summary>
        public enum MainsFrequency
        {
            HZ50 = 0,
            HZ60 = 1
        }

        /// <summary>
        /// These are positions, not masses. MAX_MASS_100 is 6, which indexes "100" in MaxMassText
        /// and "1 to 100 amu" in MassRangeText, and EnumMaxMasses returns these positions.
        /// </summary>
        public enum MaxMass
        {
            MAX_MASS_6 = 0,
            MAX_MASS_20 = 1,
            MAX_MASS_45 = 2,
            MAX_MASS_50 = 3,
            MAX_MASS_80 = 4,
            MAX_MASS_87 = 5,
            MAX_MASS_100 = 6,
            MAX_MASS_200 = 7,
            MAX_MASS_300 = 8
        }

        /// <summary>
        /// Positions here match ProductNameText and ProductIDText. GetNumberAnalogInputs,
        /// GetNumberDigitalIO, GetNumSourceConfigs and GetNumDetectors expect the numeric IDs from
        /// ProductIDText (104, 113, 114, 121), not these positions. EnumInletSystems, by contrast,
        /// expects the position as an int.
        /// </summary>
        public enum Product
        {
            MICROVISION = 0,
            EVISION = 1,
            HPQ = 2,
            HIGH_FREQ = 3
        }

        public enum RF
        {
            RF_200_MASSHIGH = 0,
            RF_400_RGA = 1
        }

        /// <summary>
        /// Implicit values 0 to 3 follow the order of RFIDText, which TextRFID indexes.
        /// </summary>
        public enum RFID
        {
            RFID_SMARTHEAD,
            RFID_REMOTE,
            RFID_3MREMOTE,
            RFID_15MREMOTE
        }

        /// <summary>
        /// The order matches SemVoltageText.
        /// </summary>
        public enum SemVoltageID
        {
            SEMID_NONE = 0,
            SEMID_1200V = 1,
            SEMID_1500V = 2,
            SEMID_3000V = 3
        }

        /// <summary>
        /// Values 0 to 9 index SensorText and form the first dimension of AllSourceSettings.
        /// MAX_SENSORTYPE equals the last value and NUM_SENSORS the count.
        /// </summary>
        public enum Sensor
        {
            SENSOR_EXPERIMENTAL = 0,
            SENSOR_STDOIS = 1,
            SENSOR_HROIS = 2,
            SENSOR_STDCIS = 3,
            SENSOR_HRCIS = 4,
            SENSOR_HPQ = 5,
            SENSOR_MINILAB_STDCIS = 6,
            SENSOR_MINILAB_HRCIS = 7,
            SENSOR_PTR = 8,
            SENSOR_AKTALD = 9
        }

        /// <summary>
        /// The order matches both TPGaugesText and GaugeSettings, so one gauge value picks both its
        /// label and its scaling defaults.
        /// </summary>
        public enum TPGauges
        {
            TPGAUGE_NONE = 0,
            TPGAUGE_INTERNAL = 1,
            TPGAUGE_GPMI_PASCAL = 2,
            TPGAUGE_GPMI_MBAR = 3,
            TPGAUGE_GPMI_TORR = 4,
            TPGAUGE_BARATRON_10MTORR = 5,
            TPGAUGE_BARATRON_100MTORR = 6,
            TPGAUGE_HPS_MICROPIRANI = 7,
            TPGAUGE_HPS_909_IONGAUGE_TORR = 8,
            TPGAUGE_HPS_903ColdCathode = 9
        }

        /// <summary>
        /// A mutable record of an id and two integers. The parameterless form starts at 2000 and 4,
        /// the same pair as entry 0 of both Accuracy tables.
        /// </summary>
        public class AccuracyDelays
        {
            private int m_nId;
            private int m_nValue = 2000;
            private int m_nCount = 4;

            public AccuracyDelays()
            {
            }

            /// <summary>
            /// Stores the arguments as given, with no range checks.
            /// </summary>
            public AccuracyDelays(int id, int val, int count)
            {
                m_nId = id;
                m_nValue = val;
                m_nCount = count;
            }

            public int ID
            {
                get { return m_nId; }
                set { m_nId = value; }
            }

            public int Value
            {
                get { return m_nValue; }
                set { m_nValue = value; }
            }

            public int Count
            {
                get { return m_nCount; }
                set { m_nCount = value; }
            }
        }

        /// <summary>
        /// Because this is a struct, its setters only reach the array when applied to the element
        /// itself, as in SetInlet's AllInlets[Index].ID = ID. Copying an element into a local and
        /// setting it there leaves the array unchanged.
        /// </summary>
        public struct tInlet
        {
            private int m_nID;
            private string m_szName;
            /// <summary>
            /// Holds the same multiplier GetInletFactor returns for the matching ID. InitialiseData
            /// supplies it as a literal, so the two places must agree.
            /// </summary>
            private float m_fltFactor;
            private bool m_bIsFixed;
            private bool m_bCanCalibrate;

            public int ID
            {
                get { return m_nID; }
                set { m_nID = value; }
            }

            public string szName
            {
                get { return m_szName; }
                set { m_szName = value; }
            }

            public float fltFactor
            {
                get { return m_fltFactor; }
                set { m_fltFactor = value; }
            }

            public bool bIsFixed
            {
                get { return m_bIsFixed; }
                set { m_bIsFixed = value; }
            }

            public bool bCanCalibrate
            {
                get { return m_bCanCalibrate; }
                set { m_bCanCalibrate = value; }
            }
        }

        /// <summary>
        /// One per Detector value. The setting count and maximum voltage come from SetDetector.
        /// </summary>
        public struct tDetector
        {
            private string m_szName;
            private int m_iNumSettings;
            private float m_fltMaxVoltage;

            public string szName
            {
                get { return m_szName; }
                set { m_szName = value; }
            }

            public int iNumSettings
            {
                get { return m_iNumSettings; }
                set { m_iNumSettings = value; }
            }

            public float fltMaxVoltage
            {
                get { return m_fltMaxVoltage; }
                set { m_fltMaxVoltage = value; }
            }
        }

        /// <summary>
        /// One ion-source preset. AllSourceSettings holds a grid of them, laid out by sensor and
        /// configuration.
        /// </summary>
        public struct tSourceSetting
        {
            private string m_szName;
            private float m_fElectronEnergy;
            private float m_fIonEnergy;
            private float m_fEmission;
            private float m_fExtractVolts;
            private float m_fApPa;
            private float m_fMaxRecommendedPressure;

            public string szName
            {
                get { return m_szName; }
                set { m_szName = value; }
            }

            public float ElectronEnergy
            {
                get { return m_fElectronEnergy; }
                set { m_fElectronEnergy = value; }
            }

            public float IonEnergy
            {
                get { return m_fIonEnergy; }
                set { m_fIonEnergy = value; }
            }

            public float Emission
            {
                get { return m_fEmission; }
                set { m_fEmission = value; }
            }

            public float ExtractVolts
            {
                get { return m_fExtractVolts; }
                set { m_fExtractVolts = value; }
            }

            public float ApPa
            {
                get { return m_fApPa; }
                set { m_fApPa = value; }
            }

            public float MaxRecommendedPressure
            {
                get { return m_fMaxRecommendedPressure; }
                set { m_fMaxRecommendedPressure = value; }
            }
        }

        /// <summary>
        /// One of the four detector presets in AllDetectorSettings, read through GetDetectorGain
        /// and GetDetectorVoltage.
        /// </summary>
        public struct tDetectorSetting
        {
            private string m_szName;
            private float m_fDGain;
            private float m_fVoltage;

            public string szName
            {
                get { return m_szName; }
                set { m_szName = value; }
            }

            public float DGain
            {
                get { return m_fDGain; }
                set { m_fDGain = value; }
            }

            public float Voltage
            {
                get { return m_fVoltage; }
                set { m_fVoltage = value; }
            }
        }

        /// <summary>
        /// Only ControlMethod has a setter; the other values are fixed by the constructor. Because
        /// GaugeSettings is an array of this struct, GaugeSettings[i].ControlMethod = x changes the
        /// shared element, while the same assignment on a local copy does not.
        /// </summary>
        public struct GaugeDefaults
        {
            private bool m_bLog;
            private float m_fSlope;
            private float m_fIntercept;
            private int m_nControlMethod;
            private float m_fUnderRange;
            private float m_fOverRange;

            public GaugeDefaults(bool bLog, float fSlope, float fIntercept, int nControlMethod, float fUnderRange, float fOverRange)
            {
                m_bLog = bLog;
                m_fSlope = fSlope;
                m_fIntercept = fIntercept;
                m_nControlMethod = nControlMethod;
                m_fUnderRange = fUnderRange;
                m_fOverRange = fOverRange;
            }

            public bool Log
            {
                get { return m_bLog; }
            }

            public float Slope
            {
                get { return m_fSlope; }
            }

            public float Intercept
            {
                get { return m_fIntercept; }
            }

            public int ControlMethod
            {
                get { return m_nControlMethod; }
                set { m_nControlMethod = value; }
            }

            public float UnderRange
            {
                get { return m_fUnderRange; }
            }

            public float OverRange
            {
                get { return m_fOverRange; }
            }
        }

        /// <summary>
        /// Sizes the second dimension of AllSourceSettings, bounds srcid in IsValidSource, and is
        /// what GetNumSourceConfigs returns for most products. These counts are static fields
        /// rather than constants, and each instance reads them when its arrays are built.
        /// </summary>
        public static int NUM_SOURCE_CONFIGURATIONS = 6;
        /// <summary>
        /// Sizes the first dimension of AllSourceSettings: one row per Sensor value.
        /// </summary>
        public static int NUM_SENSORS = 10;
        /// <summary>
        /// The inclusive upper bound for sid in IsValidSource. It is one below NUM_SENSORS, so it
        /// names the last row.
        /// </summary>
        public static int MAX_SENSORTYPE = 9;

        /// <summary>
        /// Indexed by Product position. ProductIDText holds the number of each entry as a string,
        /// and that number, as an int, is the form the product id parameters further down take.
        /// </summary>
        public static string[] ProductNameText = { "MicroVision 2 (CYMENEX104-)", "e-Vision 2 (CYMENEX113-)", "HPQ-3 (CYMENEX114-)", "MV2 1 to 6 (CYMENEX121-)" };
        public static string[] ProductIDText = { "104", "113", "114", "121" };
        /// <summary>
        /// Must equal the length of both product text arrays, because EnumProducts bounds on this
        /// count and not on the arrays.
        /// </summary>
        private static int _ProductCount = 4;
        /// <summary>
        /// Must equal the length of CUUseText and the number of CUUse values, because EnumCUUses
        /// rejects EnumID at or above it.
        /// </summary>
        private static int _CUUseCount = 14;
        /// <summary>
        /// Indexed by CUUse value, with 14 entries.
        /// </summary>
        public static string[] CUUseText = { "Custom Application", "Vision 2000P PVD System", "Vision 2000B Baseline System", "Vision 2000I Ion Implant System", "Standard RGA", "Cirrus/MiniLab Benchtop System", "Configurable MiniLab/Cirrus", "Configurable Mobile Cart", "HPQ3S with rollover correction", "OIS with Cal-gas and isolation", "CIS System with VSC", "Vision 2000C CVD System", "Vision 2000E / 300mm ResistTorr", "TELNELIA Inc. ALD System" };
        public static string[] SensorText = { "Experimental Settings", "Standard Open Source", "High resolution Open Source", "Standard Enclosed Source", "High resolution Enclosed Source", "HPQ", "MiniLab with Enclosed Source", "MiniLab with HR Enclosed Source", "Proton transfer reaction source", "ALD" };
        /// <summary>
        /// The number of InletSystem values. EnumInletSystems offers 0 up to this minus one for the
        /// custom use.
        /// </summary>
        private static int _isidCount = 7;
        public static string[] InletSystemText = { "Custom", "None", "Standard PVD", "Configurable Dual or dual port UniBloc", "Atmospheric", "VSC holds inlet configuration", "Direct inlet with fixed pressure reduction. No RVC or valve" };
        /// <summary>
        /// MaxMassText and MassRangeText share the MaxMass positions: one gives the bare upper
        /// mass, the other the range label.
        /// </summary>
        public static string[] MaxMassText = { "6", "20", "45", "50", "80", "87", "100", "200", "300" };
        public static string[] MassRangeText = { "1 to 6 amu", "1 to 20 amu", "1 to 45 amu", "1 to 50 amu", "1 to 80 amu", "1 to 87 amu", "1 to 100 amu", "1 to 200 amu", "1 to 300 amu" };
        public static string[] DetectorText = { "Faraday only", "Dual Faraday and multiplier", "Dual Faraday and SCEM", "Dual Faraday and advanced SCEM" };
        public static string[] SemVoltageText = { "None", "1.2kV", "1.5kV", "3.0kV" };
        public static string[] AuxIOUseText = { "No external hardware", "RVC2 vacuum controller", "Cirrus Benchtop System", "VSC vacuum controller (IBM)" };
        /// <summary>
        /// Six labels for AuxIOConfig values 0 to 5, in the NONE to VALVE_16 naming.
        /// </summary>
        public static string[] AuxIOConfigText = { "n/a", "General purpose digital I/O", "Cirrus - 2 valve inlet", "Cirrus - 4 valve inlet", "Cirrus - 8 valve inlet", "Cirrus - 16 valve inlet" };
        /// <summary>
        /// The count of TPGauges values and of TPGaugesText and GaugeSettings entries. It bounds
        /// both EnumTPGauges and TextTPGauge.
        /// </summary>
        private static int NUM_TP_GAUGES = 10;
        public static string[] TPGaugesText = { "External software input", "Internal Ion Gauge", "Granville-Phillips Micro Ion Gauge (High pressure mode) Pascal", "Granville-Phillips Micro Ion Gauge (High pressure mode) mBar", "Granville-Phillips Micro Ion Gauge (High pressure mode) Torr", "CYMENEX Baratron 10 mTorr capacitance manometer gauge", "CYMENEX Baratron 100 mTorr capacitance manometer gauge", "HPS Micro-Pirani gauge", "HPS 909A mini ion gauge (Torr)", "HPS 903 Cold Cathode" };

        /// <summary>
        /// Indexed by TPGauges value. Each entry holds a log flag, slope, intercept, control method
        /// and under- and over-range limits. All but the last entry share the range -11 to 11. This
        /// class only stores these values, so how slope and intercept combine with a reading is
        /// decided by whatever code uses them.
        /// </summary>
        public static GaugeDefaults[] GaugeSettings =
        {
            new GaugeDefaults(false, 1f, 0f, 0, -11f, 11f),
            new GaugeDefaults(false, 1f, 0f, 0, -11f, 11f),
            new GaugeDefaults(true, 1f, 1e-08f, 3, -11f, 11f),
            new GaugeDefaults(true, 1f, 1e-08f, 3, -11f, 11f),
            new GaugeDefaults(true, 1f, 1.333e-08f, 3, -11f, 11f),
            new GaugeDefaults(false, 0.1333f, 0f, 1, -11f, 11f),
            new GaugeDefaults(false, 1.333f, 0f, 1, -11f, 11f),
            new GaugeDefaults(true, 1f, 0.0001333f, 2, -11f, 11f),
            new GaugeDefaults(true, 1f, 1.333e-09f, 3, -11f, 11f),
            new GaugeDefaults(true, 1f, 1.334e-09f, 3, 1.5f, 9.5f)
        };

        /// <summary>
        /// The order follows RFID. TextRFID checks its index against this array's own Length.
        /// </summary>
        public static string[] RFIDText =
        {
    "Smart head RF",
    "Standard remote RF",
    "3m Remote RF",
    "15m Remote RF"
};

        /// <summary>
        /// Nine entries, each with an ID equal to its position, so ID and index agree.
        /// GetAccuracySettings returns this array by reference, and AccuracyDelays is a mutable
        /// class. Writes through the returned array or its items therefore change the shared static
        /// table for every caller.
        /// </summary>
        public static AccuracyDelays[] Accuracy50Hz =
        {
            new AccuracyDelays(0, 2000, 4),
            new AccuracyDelays(1, 10000, 8),
            new AccuracyDelays(2, 12000, 30),
            new AccuracyDelays(3, 5000, 56),
            new AccuracyDelays(4, 15000, 75),
            new AccuracyDelays(5, 20000, 150),
            new AccuracyDelays(6, 20000, 600),
            new AccuracyDelays(7, 20000, 1200),
            new AccuracyDelays(8, 20000, 4800)
        };

        /// <summary>
        /// Matches Accuracy50Hz for IDs 0 to 3 and differs from ID 4 on. For example, ID 4 is 15000
        /// and 75 at 50 Hz but 18500 and 62 at 60 Hz.
        /// </summary>
        public static AccuracyDelays[] Accuracy60Hz =
        {
            new AccuracyDelays(0, 2000, 4),
            new AccuracyDelays(1, 10000, 8),
            new AccuracyDelays(2, 12000, 30),
            new AccuracyDelays(3, 5000, 56),
            new AccuracyDelays(4, 18500, 62),
            new AccuracyDelays(5, 20000, 125),
            new AccuracyDelays(6, 20000, 625),
            new AccuracyDelays(7, 20000, 1250),
            new AccuracyDelays(8, 20000, 4750)
        };

        /// <summary>
        /// InitialiseData fills the 23 slots in ascending ID order, except that slot 21 holds 999
        /// and slot 22 holds 998. An inlet ID such as 151 cannot be used directly as an index here.
        /// </summary>
        private tInlet[] AllInlets = new tInlet[(int)Inlet.NUM_INLET_TYPES];
        /// <summary>
        /// One slot per Detector value, 0 to 3.
        /// </summary>
        private tDetector[] AllDetectors = new tDetector[4];
        /// <summary>
        /// Indexed [sensor, configuration]. Every entry starts as a default struct, with a null
        /// name and zeros, until InitialiseData writes it.
        /// </summary>
        private tSourceSetting[,] AllSourceSettings = new tSourceSetting[NUM_SENSORS, NUM_SOURCE_CONFIGURATIONS];
        /// <summary>
        /// Four detector presets, at indexes 0 to 3.
        /// </summary>
        private tDetectorSetting[] AllDetectorSettings = new tDetectorSetting[4];

        /// <summary>
        /// An identity mapping over 0 to _ProductCount - 1, so every Product is offered; a negative
        /// input or the end of the list gives -1.
        /// </summary>
        public static int EnumProducts(int EnumID)
        {
            if (EnumID < 0 || EnumID >= _ProductCount)
                return -1;
            return EnumID;
        }

        /// <summary>
        /// Returns the EnumID-th CUUse value allowed for pid, or -1 when there is none. An EnumID
        /// outside 0 to 13 is rejected before the product is looked at.
        /// </summary>
        public static int EnumCUUses(int EnumID, Product pid)
        {
            if (EnumID < 0 || EnumID >= _CUUseCount)
                return -1;

            switch (pid)
            {
                // EVISION offers only CUUSE_STANDARDRGA (4).
                case Product.EVISION:
                    if (EnumID == 0) return 4;
                    break;
                // HPQ offers, in this order, 4, 13, 8 and 0. EnumID 4 or more finds no match and
                // ends as -1.
                case Product.HPQ:
                    if (EnumID == 0) return 4;
                    if (EnumID == 1) return 13;
                    if (EnumID == 2) return 8;
                    if (EnumID == 3) return 0;
                    break;
                // MICROVISION and every other product, HIGH_FREQ included, share this branch.
                case Product.MICROVISION:
                default:
                    // IDs 0 to 7 map to themselves and 8 to 11 shift up by one, so value 8
                    // (CUUSE_HPQ3S) is skipped; for example, EnumID 8 gives 9 and 11 gives 12.
                    // EnumID 12 and 13 pass the range check but match neither test and end as -1,
                    // so value 13 is not offered on this branch.
                    if (EnumID >= 8 && EnumID < 12) return EnumID + 1;
                    if (EnumID < 8) return EnumID;
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Indexes SensorText with no bounds check, so a Sensor cast from a number outside 0 to 9
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static string GetSensorText(Sensor sens)
        {
            return SensorText[(int)sens];
        }

        /// <summary>
        /// Returns the EnumID-th allowed Sensor value, as an int, for the product and control-unit
        /// use, or -1. The product is tested first. HPQ and EVISION each yield a single entry, and
        /// only HPQ looks at cuUse. All other products go through the cuUse switch.
        /// </summary>
        public static int EnumSensorTypes(int EnumID, Product pid, CUUse cuUse)
        {
            if (pid == Product.HPQ)
            {
                // HPQ has exactly one sensor: AKTALD (9) for the CUUSE_AKTALD use and HPQ (5) for
                // any other use.
                if (EnumID == 0)
                {
                    if (cuUse == CUUse.CUUSE_AKTALD)
                        return 9;
                    return 5;
                }
            }
            else if (pid == Product.EVISION)
            {
                // EVISION offers only SENSOR_STDOIS, whatever the use.
                if (EnumID == 0) return 1;
            }
            else
            {
                switch (cuUse)
                {
                    // The custom use offers sensors 1 to 5, then 0 (experimental) last. EnumID 6
                    // gives -1.
                    case CUUse.CUUSE_CUSTOM:
                        if (EnumID == 0) return 1;
                        if (EnumID == 1) return 2;
                        if (EnumID == 2) return 3;
                        if (EnumID == 3) return 4;
                        if (EnumID == 4) return 5;
                        if (EnumID == 5) return 0;
                        break;
                    case CUUse.CUUSE_1000P:
                    case CUUse.CUUSE_ATMOSMINILAB:
                    case CUUse.CUUSE_1000C:
                    case CUUse.CUUSE_1000E:
                        if (EnumID == 0) return 3;
                        if (EnumID == 1) return 4;
                        break;
                    case CUUse.CUUSE_1000B:
                    case CUUse.CUUSE_1000I:
                        if (EnumID == 0) return 1;
                        if (EnumID == 1) return 2;
                        break;
                    // Offers the two open sources 1 and 2, then the two minilab sources 6 and 7.
                    case CUUse.CUUSE_CONFIGURABLEMINILAB:
                        if (EnumID == 0) return 1;
                        if (EnumID == 1) return 2;
                        if (EnumID == 2) return 6;
                        if (EnumID == 3) return 7;
                        break;
                    // The same five sensors as the custom use, but with 8 (PTR) in sixth place
                    // instead of experimental.
                    case CUUse.CUUSE_STANDARDRGA:
                    case CUUse.CUUSE_CONFIGCART:
                        if (EnumID == 0) return 1;
                        if (EnumID == 1) return 2;
                        if (EnumID == 2) return 3;
                        if (EnumID == 3) return 4;
                        if (EnumID == 4) return 5;
                        if (EnumID == 5) return 8;
                        break;
                    case CUUse.CUUSE_HPQ3S:
                        if (EnumID == 0) return 5;
                        break;
                    case CUUse.CUUSE_IBMOIS:
                        if (EnumID == 0) return 1;
                        break;
                    case CUUse.CUUSE_IBMCIS:
                        if (EnumID == 0) return 3;
                        break;
                    case CUUse.CUUSE_AKTALD:
                        if (EnumID == 0) return 9;
                        break;
                    // Reached only for a cuUse outside the 14 named values, since every named
                    // value has its own case.
                    default:
                        return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Maps a sparse Inlet ID to its label. Any other number, including NUM_INLET_TYPES (23),
        /// gives "N/A". It is an instance method although it reads no state, and InitialiseData
        /// uses it to name each inlet slot.
        /// </summary>
        public string getInletText(int nInlet)
        {
            switch (nInlet)
            {
                case 0: return "Process Chamber direct";
                case 1: return "RGA Chamber";
                case 50: return "Variable";
                case 100: return "Non-Standard Fixed";
                case 151: return "No Orifice";
                case 152: return "x2 Orifice";
                case 153: return "x3 Orifice";
                case 154: return "x5 Orifice";
                case 155: return "x10 Orifice";
                case 156: return "x20 Orifice";
                case 157: return "x50 Orifice";
                case 158: return "x100 Orifice";
                case 159: return "x200 Orifice";
                case 160: return "x500 Orifice";
                case 161: return "x1000 Orifice";
                case 162: return "x2000 Orifice";
                case 163: return "x5000 Orifice";
                case 164: return "x10000 Orifice";
                case 201: return "Low Pressure Capillary";
                case 202: return "Standard Capillary";
                case 203: return "High Pressure Capillary";
                case 998: return "Not fitted";
                case 999: return "VSC Inlet";
                default: return "N/A";
            }
        }

        /// <summary>
        /// The reverse of getInletText: each label it returns maps back to its own ID. CompareTo is
        /// a culture-sensitive comparison, not an ordinal one. Any unmatched text, "N/A" included,
        /// yields INLET_NOT_FITTED, the same result as a real "Not fitted" label. A null argument
        /// throws NullReferenceException at the first CompareTo call.
        /// </summary>
        public static Inlet getInletIDFromString(string strInlet)
        {
            if (strInlet.CompareTo("Process Chamber direct") == 0) return Inlet.INLET_DIRECT;
            if (strInlet.CompareTo("RGA Chamber") == 0) return Inlet.INLET_RGACHAMBER;
            if (strInlet.CompareTo("Variable") == 0) return Inlet.INLET_VARIABLE;
            if (strInlet.CompareTo("Non-Standard Fixed") == 0) return Inlet.INLET_FIXED;
            if (strInlet.CompareTo("No Orifice") == 0) return Inlet.INLET_NO_ORIFICE;
            if (strInlet.CompareTo("x2 Orifice") == 0) return Inlet.INLET_X2;
            if (strInlet.CompareTo("x3 Orifice") == 0) return Inlet.INLET_X3;
            if (strInlet.CompareTo("x5 Orifice") == 0) return Inlet.INLET_X5;
            if (strInlet.CompareTo("x10 Orifice") == 0) return Inlet.INLET_X10;
            if (strInlet.CompareTo("x20 Orifice") == 0) return Inlet.INLET_X20;
            if (strInlet.CompareTo("x50 Orifice") == 0) return Inlet.INLET_X50;
            if (strInlet.CompareTo("x100 Orifice") == 0) return Inlet.INLET_X100;
            if (strInlet.CompareTo("x200 Orifice") == 0) return Inlet.INLET_X200;
            if (strInlet.CompareTo("x500 Orifice") == 0) return Inlet.INLET_X500;
            if (strInlet.CompareTo("x1000 Orifice") == 0) return Inlet.INLET_X1000;
            if (strInlet.CompareTo("x2000 Orifice") == 0) return Inlet.INLET_X2000;
            if (strInlet.CompareTo("x5000 Orifice") == 0) return Inlet.INLET_X5000;
            if (strInlet.CompareTo("x10000 Orifice") == 0) return Inlet.INLET_X10000;
            if (strInlet.CompareTo("Low Pressure Capillary") == 0) return Inlet.INLET_LPCAPILLARY;
            if (strInlet.CompareTo("Standard Capillary") == 0) return Inlet.INLET_STDCAPILLARY;
            if (strInlet.CompareTo("High Pressure Capillary") == 0) return Inlet.INLET_HPCAPILLARY;
            if (strInlet.CompareTo("Not fitted") == 0) return Inlet.INLET_NOT_FITTED;
            if (strInlet.CompareTo("VSC Inlet") == 0) return Inlet.INLET_VSC;
            return Inlet.INLET_NOT_FITTED;
        }

        /// <summary>
        /// Returns the multiplier for an inlet ID. Orifices give their xN value, the three
        /// capillaries 1e5, 1e6 and 1e7, and INLET_FIXED 100. Every other ID gives 1, including
        /// direct, RGA chamber, variable, no orifice, not fitted, VSC and unknown numbers. For
        /// example, 157 (INLET_X50) gives 50.
        /// </summary>
        public static float GetInletFactor(int iid)
        {
            if (iid == 152) return 2f;
            if (iid == 153) return 3f;
            if (iid == 154) return 5f;
            if (iid == 155) return 10f;
            if (iid == 156) return 20f;
            if (iid == 157) return 50f;
            if (iid == 158) return 100f;
            if (iid == 159) return 200f;
            if (iid == 160) return 500f;
            if (iid == 161) return 1000f;
            if (iid == 162) return 2000f;
            if (iid == 163) return 5000f;
            if (iid == 164) return 10000f;
            if (iid == 201) return 100000f;
            if (iid == 202) return 1e+06f;
            if (iid == 203) return 1e+07f;
            if (iid == 100) return 100f;
            return 1f;
        }

        /// <summary>
        /// Takes plain ints: pid is a Product position, cuUse a CUUse value and sid a Sensor value.
        /// The result is an InletSystem value or -1.
        /// </summary>
        public static int EnumInletSystems(int EnumID, int pid, int cuUse, int sid)
        {
            // pid 1 is EVISION, which offers only INLETSYSTEM_NONE regardless of use and sensor.
            if (pid == 1)
            {
                if (EnumID == 0) return 1;
            }
            else
            {
                switch (cuUse)
                {
                    case 0:
                        // The custom use offers every inlet system, 0 to 6.
                        if (EnumID >= 0 && EnumID < _isidCount) return EnumID;
                        break;
                    // CUUSE_CONFIGURABLEMINILAB (6) and CUUSE_CONFIGCART (7) offer systems 0 to 4,
                    // leaving out VSC and direct-fixed.
                    case 6:
                    case 7:
                        if (EnumID >= 0 && EnumID <= 4) return EnumID;
                        break;
                    case 1:
                        if (EnumID == 0) return 2;
                        break;
                    case 2:
                    case 3:
                    case 8:
                    case 9:
                    case 13:
                        if (EnumID == 0) return 1;
                        break;
                    case 11:
                    case 12:
                        if (EnumID == 0) return 3;
                        break;
                    case 5:
                        if (EnumID == 0) return 4;
                        break;
                    case 10:
                        if (EnumID == 0) return 5;
                        break;
                    // The standard RGA use depends on the sensor. The enclosed sources 3 and 4
                    // offer direct-fixed (6); any other sensor offers none (1). For example, sid 3
                    // with EnumID 0 gives 6, and sid 1 gives 1.
                    case 4:
                        if (sid == 3 || sid == 4)
                        {
                            if (EnumID == 0) return 6;
                        }
                        else if (EnumID == 0)
                        {
                            return 1;
                        }
                        break;
                    // An unknown cuUse returns -1 at once.
                    default:
                        return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Lists the Inlet IDs offered as the base inlet of inlet system isid, one per EnumID. It
        /// returns -1 past the end of a list or for an isid with no case.
        /// </summary>
        public static int EnumBaseInlet(int EnumID, int isid)
        {
            switch (isid)
            {
                // Custom offers the 14 orifices 151 to 164, the three capillaries, then fixed
                // (100) and variable (50): 19 entries in all.
                case 0:
                    if (EnumID == 0) return 151;
                    if (EnumID == 1) return 152;
                    if (EnumID == 2) return 153;
                    if (EnumID == 3) return 154;
                    if (EnumID == 4) return 155;
                    if (EnumID == 5) return 156;
                    if (EnumID == 6) return 157;
                    if (EnumID == 7) return 158;
                    if (EnumID == 8) return 159;
                    if (EnumID == 9) return 160;
                    if (EnumID == 10) return 161;
                    if (EnumID == 11) return 162;
                    if (EnumID == 12) return 163;
                    if (EnumID == 13) return 164;
                    if (EnumID == 14) return 201;
                    if (EnumID == 15) return 202;
                    if (EnumID == 16) return 203;
                    if (EnumID == 17) return 100;
                    if (EnumID == 18) return 50;
                    break;
                case 1:
                    if (EnumID == 0) return 0;
                    break;
                // Direct-fixed offers only the orifices plus INLET_FIXED, with no capillary or
                // variable inlet.
                case 6:
                    if (EnumID == 0) return 151;
                    if (EnumID == 1) return 152;
                    if (EnumID == 2) return 153;
                    if (EnumID == 3) return 154;
                    if (EnumID == 4) return 155;
                    if (EnumID == 5) return 156;
                    if (EnumID == 6) return 157;
                    if (EnumID == 7) return 158;
                    if (EnumID == 8) return 159;
                    if (EnumID == 9) return 160;
                    if (EnumID == 10) return 161;
                    if (EnumID == 11) return 162;
                    if (EnumID == 12) return 163;
                    if (EnumID == 13) return 164;
                    if (EnumID == 14) return 100;
                    break;
                // PVD and dual both offer only the RGA chamber.
                case 2:
                case 3:
                    if (EnumID == 0) return 1;
                    break;
                case 5:
                    if (EnumID == 0) return 999;
                    break;
                // Atmospheric offers the capillaries, then fixed and variable.
                case 4:
                    if (EnumID == 0) return 201;
                    if (EnumID == 1) return 202;
                    if (EnumID == 2) return 203;
                    if (EnumID == 3) return 100;
                    if (EnumID == 4) return 50;
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Works through the same EnumID sequence as EnumBaseInlet, but over a different table for
        /// each inlet system.
        /// </summary>
        public static int EnumAdditionalInlets(int EnumID, int isid)
        {
            switch (isid)
            {
                // Custom puts INLET_NOT_FITTED (998) first, then the same 19 IDs as its base list,
                // each one position later: 20 entries.
                case 0:
                    if (EnumID == 0) return 998;
                    if (EnumID == 1) return 151;
                    if (EnumID == 2) return 152;
                    if (EnumID == 3) return 153;
                    if (EnumID == 4) return 154;
                    if (EnumID == 5) return 155;
                    if (EnumID == 6) return 156;
                    if (EnumID == 7) return 157;
                    if (EnumID == 8) return 158;
                    if (EnumID == 9) return 159;
                    if (EnumID == 10) return 160;
                    if (EnumID == 11) return 161;
                    if (EnumID == 12) return 162;
                    if (EnumID == 13) return 163;
                    if (EnumID == 14) return 164;
                    if (EnumID == 15) return 201;
                    if (EnumID == 16) return 202;
                    if (EnumID == 17) return 203;
                    if (EnumID == 18) return 100;
                    if (EnumID == 19) return 50;
                    break;
                // PVD and dual offer the orifices, then fixed and variable: 16 entries and no
                // capillaries.
                case 2:
                case 3:
                    if (EnumID == 0) return 151;
                    if (EnumID == 1) return 152;
                    if (EnumID == 2) return 153;
                    if (EnumID == 3) return 154;
                    if (EnumID == 4) return 155;
                    if (EnumID == 5) return 156;
                    if (EnumID == 6) return 157;
                    if (EnumID == 7) return 158;
                    if (EnumID == 8) return 159;
                    if (EnumID == 9) return 160;
                    if (EnumID == 10) return 161;
                    if (EnumID == 11) return 162;
                    if (EnumID == 12) return 163;
                    if (EnumID == 13) return 164;
                    if (EnumID == 14) return 100;
                    if (EnumID == 15) return 50;
                    break;
                // Atmospheric repeats its base list exactly.
                case 4:
                    if (EnumID == 0) return 201;
                    if (EnumID == 1) return 202;
                    if (EnumID == 2) return 203;
                    if (EnumID == 3) return 100;
                    if (EnumID == 4) return 50;
                    break;
                // Direct-fixed, none (1), VSC (5) and any unknown isid offer nothing.
                case 6:
                default:
                    return -1;
            }
            return -1;
        }

        /// <summary>
        /// Returns MaxMass positions, not masses, so the result indexes MaxMassText and
        /// MassRangeText.
        /// </summary>
        public static int EnumMaxMasses(int EnumID, Product pid, CUUse cuu, Sensor sid)
        {
            // HIGH_FREQ ignores sensor and use and offers only position 8, MAX_MASS_300.
            if (pid == Product.HIGH_FREQ)
            {
                if (EnumID == 0) return 8;
                return -1;
            }

            switch (sid)
            {
                // The standard sources offer positions 6 and 7 (100 and 200), plus 8 (300) unless
                // the product is EVISION. For example, EnumID 2 with EVISION returns -1.
                case Sensor.SENSOR_STDOIS:
                case Sensor.SENSOR_STDCIS:
                case Sensor.SENSOR_MINILAB_STDCIS:
                case Sensor.SENSOR_PTR:
                    if (EnumID == 0) return 6;
                    if (EnumID == 1) return 7;
                    if (EnumID == 2 && pid != Product.EVISION) return 8;
                    break;
                // The high-resolution sources offer only position 6.
                case Sensor.SENSOR_HROIS:
                case Sensor.SENSOR_HRCIS:
                case Sensor.SENSOR_MINILAB_HRCIS:
                    if (EnumID == 0) return 6;
                    break;
                // For the HPQ sensor, EnumID 1 under the custom use returns position 6 again, the
                // same as EnumID 0. Under other uses the list ends after one entry.
                case Sensor.SENSOR_HPQ:
                    if (EnumID == 0) return 6;
                    if (EnumID == 1 && cuu == CUUse.CUUSE_CUSTOM) return 6;
                    break;
                // Position 2 is MAX_MASS_45.
                case Sensor.SENSOR_AKTALD:
                    if (EnumID == 0) return 2;
                    break;
                // The experimental sensor offers every position, 0 to 8.
                case Sensor.SENSOR_EXPERIMENTAL:
                    if (EnumID >= 0 && EnumID <= 8) return EnumID;
                    break;
                default:
                    return -1;
            }
            return -1;
        }

        /// <summary>
        /// Returns Detector values. EVISION offers 0 and 1 whatever the sensor. For other products,
        /// the HPQ and AKTALD sensors get only 0, and every other sensor gets all four values, 0 to
        /// 3.
        /// </summary>
        public static int EnumDetectors(int EnumID, Product pid, Sensor sid)
        {
            if (pid == Product.EVISION)
            {
                if (EnumID == 0) return 0;
                if (EnumID == 1) return 1;
            }
            else
            {
                if (sid == Sensor.SENSOR_HPQ || sid == Sensor.SENSOR_AKTALD)
                {
                    if (EnumID == 0) return 0;
                }
                else
                {
                    if (EnumID < 0 || EnumID > 3)
                        return -1;
                    return EnumID;
                }
            }
            return -1;
        }

        /// <summary>
        /// True only for custom, PVD and dual. None, atmospheric, VSC, direct-fixed and any value
        /// outside the enum fall through to false.
        /// </summary>
        public static bool GetInletHasRVC(InletSystem isid)
        {
            switch (isid)
            {
                case InletSystem.INLETSYSTEM_CUSTOM:
                case InletSystem.INLETSYSTEM_PVD:
                case InletSystem.INLETSYSTEM_DUAL:
                    return true;
                case InletSystem.INLETSYSTEM_DIRECTFIXED:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns AuxIOConfig values. AUXIO_NONE offers only 1 (GP_DIGITALS), AUX_IO_USE_RVC only
        /// 0, and AUX_IO_USE_CIRRUS values 1 to 5, so EnumID 1 yields 2. AUX_IO_USE_VSC has no case
        /// and returns -1 for every EnumID.
        /// </summary>
        public static int EnumAuxIOConfig(int EnumID, AuxIOUse auxIOUse)
        {
            switch (auxIOUse)
            {
                case AuxIOUse.AUXIO_NONE:
                    if (EnumID == 0) return 1;
                    break;
                case AuxIOUse.AUX_IO_USE_RVC:
                    if (EnumID == 0) return 0;
                    break;
                case AuxIOUse.AUX_IO_USE_CIRRUS:
                    if (EnumID >= 0 && EnumID < 5) return EnumID + 1;
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Hands back the static table itself, not a copy. Any value other than HZ50 or HZ60, which
        /// a cast can produce, gives null.
        /// </summary>
        public AccuracyDelays[] GetAccuracySettings(MainsFrequency Freq)
        {
            if (Freq == MainsFrequency.HZ50)
                return Accuracy50Hz;
            if (Freq == MainsFrequency.HZ60)
                return Accuracy60Hz;
            return null;
        }

        /// <summary>
        /// Returns "Invalid" for any rfType outside RFIDText.
        /// </summary>
        public string TextRFID(int rfType)
        {
            if (rfType >= 0 && rfType < RFIDText.Length)
                return RFIDText[rfType];
            return "Invalid";
        }

        /// <summary>
        /// Ignores cuu and returns 9, one less than the gauge count. That matches the number of
        /// entries EnumTPGauges yields, because it skips one gauge.
        /// </summary>
        public static int GetNumTPGauges(int cuu)
        {
            return NUM_TP_GAUGES - 1;
        }

        /// <summary>
        /// cuUse and sid are not consulted; only EnumID decides the result.
        /// </summary>
        public static int EnumTPGauges(int EnumID, int cuUse, int sid)
        {
            // Every EnumID above 0 is raised by one, so TPGAUGE_INTERNAL (1) is never offered.
            // EnumID 0 gives 0, 1 gives 2 and 8 gives 9. EnumID 9 becomes 10, which fails the
            // bound below and gives -1.
            if (EnumID > 0)
                EnumID++;
            if (EnumID < 0 || EnumID >= NUM_TP_GAUGES)
                return -1;
            return EnumID;
        }

        /// <summary>
        /// Returns an empty string, not "N/A", for an out-of-range ID.
        /// </summary>
        public static string TextTPGauge(int GaugeID)
        {
            string strText = "";
            if (GaugeID >= 0 && GaugeID < NUM_TP_GAUGES)
                strText = TPGaugesText[GaugeID];
            return strText;
        }

        /// <summary>
        /// Builds the label for an aux-port use value. AuxIOExtra matters only for use 2, where a
        /// positive count is appended as given; for example, 8 gives AuxIOUseText[2] + " with 8
        /// valve inlet". Use 0, use 3 and any other value share the default branch. There, only
        /// isid 5 (the VSC inlet system) selects AuxIOUseText[3], so use 3 with another inlet
        /// system prints AuxIOUseText[0].
        /// </summary>
        public static string TextAuxIOUse(int AuxIOUseID, int AuxIOExtra, int isid)
        {
            string strText;
            switch (AuxIOUseID)
            {
                case 1:
                    strText = AuxIOUseText[1];
                    break;
                case 2:
                    strText = AuxIOUseText[2];
                    if (AuxIOExtra > 0)
                        strText += " with " + AuxIOExtra + " valve inlet";
                    break;
                default:
                    if (isid == 5)
                        strText = AuxIOUseText[3];
                    else
                        strText = AuxIOUseText[0];
                    break;
            }
            return strText;
        }

        /// <summary>
        /// This overload ignores both arguments and reports 0 for every bit.
        /// </summary>
        public static int GetDigIOBitReserved(int bit, int TPGaugeID)
        {
            return 0;
        }

        /// <summary>
        /// With aux config 1 (GP_DIGITALS), bits below 8 report 2 and higher bits report 1;
        /// negative bits also count as below 8. Any other config reports 0, and wAuxIOExtra is
        /// never read.
        /// </summary>
        public static int GetDigIOBitReserved(int bit, uint wAuxIOConfig, uint wAuxIOExtra)
        {
            if (wAuxIOConfig == 1u)
            {
                if (bit < 8)
                    return 2;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Only the upper bound is checked, so a negative Index throws IndexOutOfRangeException.
        /// Assigning through AllInlets[Index] changes the stored struct itself.
        /// </summary>
        private void SetInlet(int Index, int ID, string szName, bool bIsFixed, bool bCanCalibrate, float factor)
        {
            if (Index >= (int)Inlet.NUM_INLET_TYPES)
                return;
            AllInlets[Index].ID = ID;
            AllInlets[Index].szName = szName;
            AllInlets[Index].bCanCalibrate = bCanCalibrate;
            AllInlets[Index].bIsFixed = bIsFixed;
            AllInlets[Index].fltFactor = factor;
        }

        /// <summary>
        /// No bounds check: Index must be 0 to 3, or the array access throws.
        /// </summary>
        private void SetDetector(int Index, string szName, int NumSettings, float fltMaxVoltage)
        {
            AllDetectors[Index].szName = szName;
            AllDetectors[Index].iNumSettings = NumSettings;
            AllDetectors[Index].fltMaxVoltage = fltMaxVoltage;
        }

        /// <summary>
        /// sid must be below NUM_SENSORS and Index below NUM_SOURCE_CONFIGURATIONS, or the array
        /// access throws.
        /// </summary>
        private void SetSourceParams(int sid, int Index, string szName, float ee, float ie, float em, float eEx, float ApPa, float maxP, byte NumFara)
        {
            AllSourceSettings[sid, Index].szName = szName;
            AllSourceSettings[sid, Index].ElectronEnergy = ee;
            AllSourceSettings[sid, Index].IonEnergy = ie;
            AllSourceSettings[sid, Index].Emission = em;
            AllSourceSettings[sid, Index].ExtractVolts = eEx;
            AllSourceSettings[sid, Index].ApPa = ApPa;
            AllSourceSettings[sid, Index].MaxRecommendedPressure = maxP;
        }

        /// <summary>
        /// Index must be 0 to 3.
        /// </summary>
        private void SetDetectorParams(int Index, string szName, float DGain, float Voltage)
        {
            AllDetectorSettings[Index].szName = szName;
            AllDetectorSettings[Index].DGain = DGain;
            AllDetectorSettings[Index].Voltage = Voltage;
        }

        /// <summary>
        /// Builds a new array on each call, so callers can change it without affecting others. The
        /// HPQ sensor gets a third filament type.
        /// </summary>
        public static string[] GetFilamentTypes(Sensor sId)
        {
            if (sId == Sensor.SENSOR_HPQ)
                return new string[] { "Tungsten", "Thoria", "Yttrium" };
            return new string[] { "Tungsten", "Thoria" };
        }

        /// <summary>
        /// Must run before the inlet, detector and source tables are read. Until then, the source
        /// getters return null names and zero values for valid indices. Calling it again rewrites
        /// the same values.
        /// </summary>
        public void InitialiseData()
        {
            // Slots follow ascending ID except the last two. The fixed flag is false only for
            // variable (50) and VSC (999). Calibration is allowed for variable and for every
            // orifice and capillary (151 to 203), but not for direct, RGA chamber, fixed, VSC or
            // not fitted.
            SetInlet(0, 0, getInletText(0), true, false, 1f);
            SetInlet(1, 1, getInletText(1), true, false, 1f);
            SetInlet(2, 50, getInletText(50), false, true, 1f);
            SetInlet(3, 100, getInletText(100), true, false, 100f);
            SetInlet(4, 151, getInletText(151), true, true, 1f);
            SetInlet(5, 152, getInletText(152), true, true, 2f);
            SetInlet(6, 153, getInletText(153), true, true, 3f);
            SetInlet(7, 154, getInletText(154), true, true, 5f);
            SetInlet(8, 155, getInletText(155), true, true, 10f);
            SetInlet(9, 156, getInletText(156), true, true, 20f);
            SetInlet(10, 157, getInletText(157), true, true, 50f);
            SetInlet(11, 158, getInletText(158), true, true, 100f);
            SetInlet(12, 159, getInletText(159), true, true, 200f);
            SetInlet(13, 160, getInletText(160), true, true, 500f);
            SetInlet(14, 161, getInletText(161), true, true, 1000f);
            SetInlet(15, 162, getInletText(162), true, true, 2000f);
            SetInlet(16, 163, getInletText(163), true, true, 5000f);
            SetInlet(17, 164, getInletText(164), true, true, 10000f);
            SetInlet(18, 201, getInletText(201), true, true, 100000f);
            SetInlet(19, 202, getInletText(202), true, true, 1e+06f);
            SetInlet(20, 203, getInletText(203), true, true, 1e+07f);
            SetInlet(21, 999, getInletText(999), false, false, 1f);
            SetInlet(22, 998, getInletText(998), true, false, 1f);

            // Detector slots follow the Detector enum order. Only slot 0 has a single setting and
            // a maximum voltage of 0.
            SetDetector(0, "Faraday", 1, 0f);
            SetDetector(1, "Faraday + Channel Plate", 4, 1500f);
            SetDetector(2, "Faraday + Std. SCEM", 4, 3000f);
            SetDetector(3, "Faraday + Adv. SCEM", 4, 3000f);

            // Rows 1 and 2, the open sources, share one parameter set. Within it, configuration 1
            // differs only by its electron energy of 40 instead of 70.
            SetSourceParams(1, 0, "Standard Electron Energy", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(1, 1, "Low Electron Energy", 40f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(1, 2, "User defined 1", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(1, 3, "User defined 2", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(1, 4, "User defined 3", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(1, 5, "EasyView", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);

            SetSourceParams(2, 0, "Standard Electron Energy", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(2, 1, "Low Electron Energy", 40f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(2, 2, "User defined 1", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(2, 3, "User defined 2", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(2, 4, "User defined 3", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(2, 5, "EasyView", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);

            // Rows 3 and 4, the enclosed sources, start at 40 and put 70 in configuration 1, the
            // reverse of rows 1 and 2. They also use their own ion, extract and pressure values.
            SetSourceParams(3, 0, "Standard Electron Energy", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(3, 1, "High Electron Energy", 70f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(3, 2, "User defined 1", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(3, 3, "User defined 2", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(3, 4, "User defined 3", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(3, 5, "EasyView", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);

            SetSourceParams(4, 0, "Standard Electron Energy", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(4, 1, "High Electron Energy", 70f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(4, 2, "User defined 1", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(4, 3, "User defined 2", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(4, 4, "User defined 3", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(4, 5, "EasyView", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);

            // Rows 5 and 9 share one set in which the configurations differ in electron and ion
            // energy, emission, extract volts and both pressure values.
            SetSourceParams(5, 0, "Base Pressure RGA", 70f, 7f, 0.39f, -110f, 4.5e-07f, 0.013333333f, 3);
            SetSourceParams(5, 1, "Mid Pressure RGA", 40f, 7f, 0.7f, -61f, 4.5e-07f, 0.13333334f, 3);
            SetSourceParams(5, 2, "Leak Hunt (helium)", 85f, 10f, 1f, -130f, 2.25e-07f, 0.013333333f, 3);
            SetSourceParams(5, 3, "HP Analytical (HPQ3S)", 35f, 5f, 0.1f, -58f, 7.4999996e-08f, 1.0666667f, 3);
            SetSourceParams(5, 4, "HP General (HPQ3S)", 40f, 8f, 0.16f, -61f, 2.25e-07f, 0.53333336f, 3);
            SetSourceParams(5, 5, "EasyView", 70f, 7f, 0.39f, -110f, 4.5e-07f, 0.013333333f, 3);

            SetSourceParams(9, 0, "Base Pressure RGA", 70f, 7f, 0.39f, -110f, 4.5e-07f, 0.013333333f, 3);
            SetSourceParams(9, 1, "Mid Pressure RGA", 40f, 7f, 0.7f, -61f, 4.5e-07f, 0.13333334f, 3);
            SetSourceParams(9, 2, "Leak Hunt (helium)", 85f, 10f, 1f, -130f, 2.25e-07f, 0.013333333f, 3);
            SetSourceParams(9, 3, "HP Analytical (HPQ3S)", 35f, 5f, 0.1f, -58f, 7.4999996e-08f, 1.0666667f, 3);
            SetSourceParams(9, 4, "HP General (HPQ3S)", 40f, 8f, 0.16f, -61f, 2.25e-07f, 0.53333336f, 3);
            SetSourceParams(9, 5, "EasyView", 70f, 7f, 0.39f, -110f, 4.5e-07f, 0.013333333f, 3);

            // Rows 6 and 7 copy the numbers of rows 3 and 4.
            SetSourceParams(6, 0, "Standard Electron Energy", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(6, 1, "Low Electron Energy", 70f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(6, 2, "User defined 1", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(6, 3, "User defined 2", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(6, 4, "User defined 3", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(6, 5, "EasyView", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);

            SetSourceParams(7, 0, "Standard Electron Energy", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(7, 1, "Low Electron Energy", 70f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(7, 2, "User defined 1", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(7, 3, "User defined 2", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(7, 4, "User defined 3", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);
            SetSourceParams(7, 5, "EasyView", 40f, 7f, 1f, -20f, 1.5e-08f, 1.3333333f, 2);

            // Row 0 reuses the open-source numbers, with only configuration 1 at 40. Row 8
            // receives no call in this method, so its entries keep null names and zero values.
            SetSourceParams(0, 0, "User defined 1", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(0, 1, "User defined 2", 40f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(0, 2, "User defined 3", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(0, 3, "User defined 4", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(0, 4, "User defined 5", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);
            SetSourceParams(0, 5, "EasyView", 70f, 5.5f, 1f, -112f, 1.4999999e-06f, 0.013333333f, 2);

            // The multiplier presets raise gain tenfold each step, from 30 to 300 to 3000, with a
            // more negative voltage each time. Index 0 has gain 1 and 0 V.
            SetDetectorParams(0, "Faraday", 1f, 0f);
            SetDetectorParams(1, "Multiplier 1", 30f, -650f);
            SetDetectorParams(2, "Multiplier 2", 300f, -750f);
            SetDetectorParams(3, "Multiplier 3", 3000f, -900f);
        }

        /// <summary>
        /// Accepts sid 0 to MAX_SENSORTYPE (9) and srcid 0 to 5, exactly the bounds of
        /// AllSourceSettings, so the getters that call this do not index outside it. For example,
        /// sid 10 or srcid 6 is rejected.
        /// </summary>
        private bool IsValidSource(int sid, int srcid)
        {
            return !(sid < 0 || srcid < 0 || sid > MAX_SENSORTYPE || srcid >= NUM_SOURCE_CONFIGURATIONS);
        }

        /// <summary>
        /// An invalid pair gives 0 instead of throwing, as in the other numeric source getters.
        /// </summary>
        public float GetApPa(int sid, int srcid)
        {
            if (!IsValidSource(sid, srcid))
                return 0f;
            return AllSourceSettings[sid, srcid].ApPa;
        }

        /// <summary>
        /// Both an invalid pair and an entry not yet written by InitialiseData read as 0.
        /// </summary>
        public float GetMaxRecommendedPa(int sid, int srcid)
        {
            if (!IsValidSource(sid, srcid))
                return 0f;
            return AllSourceSettings[sid, srcid].MaxRecommendedPressure;
        }

        /// <summary>
        /// Fixed labels for channels 0 to 18; any other id gives "N/A". It reads no instance state.
        /// </summary>
        public string GetMUXChannelName(int id)
        {
            switch (id)
            {
                case 0: return "3.3V";
                case 1: return "RF Ident";
                case 2: return "Extraction Monitor";
                case 3: return "-15V";
                case 4: return "RF Temperature";
                case 5: return "RF Tune Voltage";
                case 6: return "+24V";
                case 7: return "-130V";
                case 8: return "Ion Energy";
                case 9: return "Sem Monitor";
                case 10: return "Source Current Monitor";
                case 11: return "Mass DAC";
                case 12: return "Filament Current";
                case 13: return "Electron Energy";
                case 14: return "Resolution";
                case 15: return "Pole Bias";
                case 16: return "Electrometer Temperature";
                case 17: return "+15V";
                case 18: return "Internal Temperature";
                default: return "N/A";
            }
        }

        /// <summary>
        /// id is the numeric product ID from ProductIDText, not a Product position. IDs 104, 114
        /// and 121 report 5 analog inputs; 113 and any other number report 0.
        /// </summary>
        public int GetNumberAnalogInputs(int id)
        {
            switch (id)
            {
                case 113:
                    return 0;
                case 104:
                case 114:
                case 121:
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Uses the same numeric product IDs: 104, 114 and 121 report 2 digital I/O; 113 and any
        /// other number report 0.
        /// </summary>
        public int GetNumberDigitalIO(int id)
        {
            switch (id)
            {
                case 113:
                    return 0;
                case 104:
                case 114:
                case 121:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// An invalid pair gives "N/A", while a valid but unwritten entry gives null.
        /// </summary>
        public string GetSourceName(int sid, int srcid)
        {
            if (!IsValidSource(sid, srcid))
                return "N/A";
            return AllSourceSettings[sid, srcid].szName;
        }

        /// <summary>
        /// The electron energy, ion energy, emission and extract volts getters all follow GetApPa:
        /// check the pair, then read one field.
        /// </summary>
        public float GetElectronEnergy(int sid, int srcid)
        {
            if (!IsValidSource(sid, srcid))
                return 0f;
            return AllSourceSettings[sid, srcid].ElectronEnergy;
        }

        public float GetIonEnergy(int sid, int srcid)
        {
            if (!IsValidSource(sid, srcid))
                return 0f;
            return AllSourceSettings[sid, srcid].IonEnergy;
        }

        public float GetEmission(int sid, int srcid)
        {
            if (!IsValidSource(sid, srcid))
                return 0f;
            return AllSourceSettings[sid, srcid].Emission;
        }

        /// <summary>
        /// Every stored preset has a negative extract value, so the 0 returned for an invalid pair
        /// cannot be mistaken for preset data.
        /// </summary>
        public float GetExtractVolts(int sid, int srcid)
        {
            if (!IsValidSource(sid, srcid))
                return 0f;
            return AllSourceSettings[sid, srcid].ExtractVolts;
        }

        /// <summary>
        /// Takes the numeric product ID. ID 113 has a single source configuration; every other ID
        /// has all six.
        /// </summary>
        public int GetNumSourceConfigs(int prodID)
        {
            if (prodID == 113)
                return 1;
            return NUM_SOURCE_CONFIGURATIONS;
        }

        /// <summary>
        /// ID 114 reports one detector; every other ID reports four, the size of
        /// AllDetectorSettings.
        /// </summary>
        public int GetNumDetectors(int prodID)
        {
            if (prodID == 114)
                return 1;
            return 4;
        }

        /// <summary>
        /// The bounds are 0 to 3, the size of AllDetectorSettings. Outside them, and before
        /// InitialiseData runs, the result is 0.
        /// </summary>
        public float GetDetectorGain(int DetectorID)
        {
            if (DetectorID < 0 || DetectorID >= 4)
                return 0f;
            return AllDetectorSettings[DetectorID].DGain;
        }

        /// <summary>
        /// Uses the same bounds and fallback as GetDetectorGain.
        /// </summary>
        public float GetDetectorVoltage(int DetectorID)
        {
            if (DetectorID < 0 || DetectorID >= 4)
                return 0f;
            return AllDetectorSettings[DetectorID].Voltage;
        }

        /// <summary>
        /// A fixed default, independent of product or sensor.
        /// </summary>
        public static int GetMaxFilamentOnDefault()
        {
            return 900;
        }

        /// <summary>
        /// isid is an InletSystem value. PVD gives 2, dual 3 and custom 8. Atmospheric uses isaux
        /// when it is positive, so isaux 4 gives 4, while 0 or a negative value gives 1. Every
        /// other system, VSC and direct-fixed included, gives 1.
        /// </summary>
        public static int GetNumInlets(int isid, int isaux)
        {
            switch (isid)
            {
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 0:
                    return 8;
                case 4:
                    if (isaux <= 0)
                        return 1;
                    return isaux;
                case 6:
                default:
                    return 1;
            }
        }
    }
}
