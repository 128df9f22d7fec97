using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;


namespace AgSal {
    public sealed class AgSalLib {
        // defines from AgSal.h

        public const int MAX_SENSOR_NAME = 64;
        public const int MAX_SENSOR_HOSTNAME = 64;
        public const int MAX_GEOGRAPHIC_DATUM = 64;
        public const int MAX_UNIT = 32;
        private const int AgSalSensorStatusSize = 2048;
        /// <summary>
        /// These are upper limits on samples per transfer for each protocol. The shared read
        /// buffers are sized for the TCP limit.
        /// </summary>
        public const int MAX_SAMPLES_PER_TRANSFER_TCP = 32768;
        public const int MAX_SAMPLES_PER_TRANSFER_UDP = 4096;

        /// <summary>
        /// Error codes returned by the SAL functions
        /// </summary>
        public enum SalError : int {
            SAL_ERR_NONE = 0,
            SAL_ERR_NOT_IMPLEMENTED = -1,
            SAL_ERR_UNKNOWN = -2,
            SAL_ERR_BUSY = -3,
            SAL_ERR_TRUNCATED = -4,
            SAL_ERR_ABORTED = -5,
            SAL_ERR_RPC_NORESULT = -6,
            SAL_ERR_RPC_FAIL = -7,
            SAL_ERR_PARAM = -8,
            SAL_ERR_MEAS_IN_PROGRESS = -9,
            SAL_ERR_NO_RESULT = -10,
            SAL_ERR_SENSOR_NAME_EXISTS = -11,
            SAL_ERR_INVALID_CAL_FILE = -12,
            SAL_ERR_NO_SUCH_ANTENNAPATH = -13,
            SAL_ERR_INVALID_SENSOR_NAME = -14,
            SAL_ERR_INVALID_MEASUREMENT_ID = -15,
            SAL_ERR_INVALID_REQUEST = -16,
            SAL_ERR_MISSING_MAP_PARAMETERS = -17,
            SAL_ERR_TOO_LATE = -18,
            SAL_ERR_HTTP_TRANSPORT = -19,
            SAL_ERR_NO_SENSORS = -20,
            SAL_ERR_NOT_ENOUGH_TIMESERIES = -21,
            SAL_ERR_NATIVE = -22,
            SAL_ERR_BAD_SENSOR_LOCATION = -23,
            SAL_ERR_DATA_CHANNEL_OPEN = -24,
            SAL_ERR_DATA_CHANNEL_NOT_OPEN = -25,
            SAL_ERR_SOCKET_ERROR = -26,
            SAL_ERR_SENSOR_NOT_CONNECTED = -27,
            SAL_ERR_NO_DATA_AVAILABLE = -28,
            SAL_ERR_NO_SMS = -29,
            SAL_ERR_BUFFER_TOO_SMALL = -30,
            SAL_ERR_DIAGNOSTIC = -31,
            SAL_ERR_QUEUE_EMPTY = -32,
            SAL_ERR_NUM = -32,
        }

        /// <summary>
        /// Measurement mode reported in SensorStatusStructure.currentMode
        /// </summary>
        public enum MeasurementMode : int {
            None = 0,
            SpectrumMonitoring = 1,
            WaveformMonitoring = 2,
            TdoaWaveformMonitoring = 3,
            Error = 65536,
        }


        /// <summary>
        /// Various status bit that can be AND'ed with the SensorStatus.currentMode
        /// field
        /// </summary>
        public enum StatusBits {
            StatusNotRead =             0x0001,
            CommunicationDown =         0x0002,
            PowerQuestionable =	        0x0004,
            FrequencyQuestionable =     0x0008,
            TemperatureQuestionable =   0x0010,
            CalibrationQuestionable =   0x0020,
        };

        public enum TimeSyncAlarmBits {
            TimeNotSet =                0x0001, //<! The sensor's time has not been set. Instrument measurements will not be initiated until this is cleared
            TimeErrorLarge =            0x0002, //<! Sensor's time error is large
            GpsTimeQuestionable =       0x0004, //<! The GPS time has not be received or is of inferior accuracy
            GpsCommunicationDown =      0x0008, //<! Communication to the GPS is down.
            GpsPositionQuestionable =   0x0080, //<! The GPS position has not been received or the current value is inferior
            GpsMobileMode =             0x0100  //<! The sensor is in GPS mobile mode.
        };

        /// <summary>
        /// Possible data transfer protocols
        /// </summary>
        public enum DataProtocol : int {
            UDP = 0,
            TCP = 1,
            NumProtocol
        };

        /// <summary>
        /// Possible I/Q data types
        /// </summary>
        public enum DataType : int {
            Complex32 = 0,
            Complex16,
            NumDataType
        };
        /// <summary>
        /// The service that this SAL sensor object will connect to
        /// </summary>
        public enum Service : int {
            None = 0,
            IQ,		///< Data streaming service
            Diagnostics,	///< Diagnostics service
            NumService      ///< Number of services. DO NOT USE.
        }


        /// <summary>
        /// Possible attributes that salGetSensorAttribute understands
        /// </summary>
        public enum SensorAttribute {
            COMPLEX_SAMPLE_RATE_MAX,    ///< returns int
            DECIMATION_MAX,	        ///< returns int
            DECIMATION_TYPE,		///< returns SAL_DECIMATION_TYPE
            FREQ_SPAN_FULL,		///< returns double
            FREQ_SPAN_DECIMATING,	///< returns double
            MEASURABLE_FREQ_MIN,	///< returns double
            MEASURABLE_FREQ_MAX,	///< returns double
            CENTER_FREQ_MIN,		///< returns double
            CENTER_FREQ_MAX,		///< returns double
            CENTER_FREQ_RESOLUTION,	///< returns double
            RESAMPLER_CAPABILITY,	///< returns char
            ATTENUATION_MIN,		///< returns int
            ATTENUATION_MAX,		///< returns int
            ATTENUATION_STEP,		///< returns int
            PREAMPLIFIER_CAPABILITY,	///< returns char
            IQ_CHANNELS_MAX,		///< returns int
            IQ_SAMPLES_MIN,		///< returns int
            IQ_SAMPLES_MAX_16BIT,	///< returns int
            IQ_SAMPLES_MAX_32BIT,	///< returns int
            SAMPLES_PER_XFER_MAX_TCP,	///< returns int
            SAMPLES_PER_XFER_MAX_UDP,	///< returns int
            MODEL_NUMBER,		///< returns a string? (char *)
            SERIAL_NUMBER,		///< returns a string? (char *)
            NUM_ATTRIBUTES
        };

        public enum GpsMode {
            Static = 0,
            Mobile = 1
        }

        /// <summary>
        /// Field order, types and fixed string sizes must match the native layout exactly.
        /// ByValTStr stores the string inline in a fixed char array, so a longer string is cut to
        /// fit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Location {
            public double latitude;
            public double longitude;
            public double elevation;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_GEOGRAPHIC_DATUM)]
            public string geographicDatum;
            public double x_offset;
            public double y_offset;
            public double z_offset;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_UNIT)]
            public string xyz_unit;
            public uint latitudeType;  //<! SAL_UInt32
            public uint longitudeType; //<! SAL_UInt32
            public double rotation;
        }

        /// <summary>
        /// The layout must match the native GPS structure. Read each value only when its bit in
        /// valid is set.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Gps {
            public uint version;		//!< Structure version

            public uint timestampSeconds;	//!< GPS Seconds past the UTC epoch
            public uint timestampNSeconds;	//!< Fractional GPS seconds in nanoseconds
            public uint valid;		//!< See below fore values
            public uint changeIndicator;	//!< See below for values

            // Validity indicator values
            public const int GPS_INDICATOR_LATITUDE = 0x01;	//!< set when latitude valid, clear when invalid
            public const int GPS_INDICATOR_LONGITUDE = 0x02;//!< set when longitude is valid, clear when invalid    
            public const int GPS_INDICATOR_ALTITUDE = 0x40;	//!< set when altitude is valid, clear when invalid
            public const int GPS_INDICATOR_SPEED = 0x04;    //!< set when speed is valid, clear when invalid
            public const int GPS_INDICATOR_HEADING = 0x08;	//!< set when heading is valid, clear when invalid
            public const int GPS_INDICATOR_TRACK_ANGLE = 0x10;	//!< set when track angle is valid, clear when invalid
            public const int GPS_INDICATOR_MAGNETIC_VARIATION = 0x20;	//!< set when magnetic variation is valid, clear when invalid

            // Reminder: attributes are not valid until their
            // respective valid-indicator is set.
            public double latitude;		//!< degrees
            public double longitude;	//!< degrees
            public double altitude;		//!< meters
            public double speed;		//!< meters/Second
            public double heading;		//!< Degrees 0-360
            public double trackAngle;	//!< Degrees 0-360
            public double magneticVariation;

            // True when value is changed since last IQ block read
            public bool LatitudeChanged { get {return (changeIndicator & GPS_INDICATOR_LATITUDE) != 0;} }
            public bool LongitudeChanged { get { return (changeIndicator & GPS_INDICATOR_LONGITUDE) != 0; } }
            public bool AltitudeChanged { get { return (changeIndicator & GPS_INDICATOR_ALTITUDE) != 0; } }
            public bool SpeedChanged { get { return (changeIndicator & GPS_INDICATOR_SPEED) != 0; } }
            public bool HeadingChanged { get { return (changeIndicator & GPS_INDICATOR_HEADING) != 0; } }
            public bool TrackAngleChanged { get { return (changeIndicator & GPS_INDICATOR_TRACK_ANGLE) != 0; } }
            public bool MagneticVariationChanged { get { return (changeIndicator & GPS_INDICATOR_MAGNETIC_VARIATION) != 0; } }
        }


        /* Describe the current status of the sensor */
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SensorStatusStructure {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_SENSOR_NAME)]
            public string name;
            public Int32 lastHeardFrom;
            public Location location;
            public Int16 currentMode;
            public Int16 timeSyncAlarms;
            public Int16 signalAnalyzerAlarms;
            public Int16 systemAlarms;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_SENSOR_HOSTNAME)]
            public string Hostname;
        }

        /// <summary>
        /// Instantiatable version of SensorStatusStructure
        /// </summary>
        public class SensorStatus {
            /// <summary>
            /// The bits are distinct, so the sum equals their OR: 0x01+0x02+0x04+0x08+0x80 = 0x8F.
            /// GpsMobileMode (0x100) is left out, since it is a mode rather than an alarm.
            /// </summary>
            const Int16 timeSyncAlarmMask =
                (short)((int)TimeSyncAlarmBits.TimeNotSet + (int)TimeSyncAlarmBits.TimeErrorLarge +
                (int)TimeSyncAlarmBits.GpsTimeQuestionable + (int)TimeSyncAlarmBits.GpsCommunicationDown +
                (int)TimeSyncAlarmBits.GpsPositionQuestionable);

            SensorStatusStructure statusStruct;

            [Description("Sensor name"), Category("(Name)")]
            public string Name { get { return statusStruct.name; } }

            [Description("Sensor name"), Category("Network Configuration")]
            public string Hostname { get { return statusStruct.Hostname; } }

            [Description("Latitude"), Category("Location")]
            public double Latitude {
                get { return statusStruct.location.latitude; }
            }

            [Description("Longitude"), Category("Location")]
            public double Longitude {
                get { return statusStruct.location.longitude; }
            }

            [Description("GeographicDatum"), Category("Location")]
            public string GeographicDatum {
                get { return statusStruct.location.geographicDatum; }
            }

            [Description("Elevation"), Category("Location")]
            public double Elevation {
                get { return statusStruct.location.elevation; }
            }

            [Description("Xoffset"), Category("Location")]
            public double Xoffset {
                get { return statusStruct.location.x_offset; }
            }

            [Description("Yoffset"), Category("Location")]
            public double Yoffset {
                get { return statusStruct.location.y_offset; }
            }

            [Description("Zoffset"), Category("Location")]
            public double Zoffset {
                get { return statusStruct.location.z_offset; }
            }
            [Description("Rotation"), Category("Location")]
            public double Rotation {
                get { return statusStruct.location.rotation; }
            }

            [Description("Mode"), Category("Measurement")]
            public MeasurementMode Mode {
                // Values the enum does not define pass through the cast unchanged, and print as
                // plain numbers.
                get { return (MeasurementMode)statusStruct.currentMode; }
            }

            [Description(""), Category("Status")]
            public bool TimeNotSet {
                // Each alarm is one bit of timeSyncAlarms. Several can be set at once.
                get { return (statusStruct.timeSyncAlarms & (short)TimeSyncAlarmBits.TimeNotSet) != 0; }
            }

            [Description(""), Category("Status")]
            public bool TimeErrorLarge {
                get { return (statusStruct.timeSyncAlarms & (short)TimeSyncAlarmBits.TimeErrorLarge) != 0; }
            }

            [Description(""), Category("Status")]
            public bool GpsTimeQuestionable {
                get { return (statusStruct.timeSyncAlarms & (short)TimeSyncAlarmBits.GpsTimeQuestionable) != 0; }
            }

            [Description(""), Category("Status")]
            public bool GpsCommunicationDown {
                get { return (statusStruct.timeSyncAlarms & (short)TimeSyncAlarmBits.GpsCommunicationDown) != 0; }
            }

            [Description(""), Category("Status")]
            public bool GpsPositionQuestionable {
                get { return (statusStruct.timeSyncAlarms & (short)TimeSyncAlarmBits.GpsPositionQuestionable) != 0; }
            }

            [Description(""), Category("Status")]
            public bool StatusNotRead {
                get {
                    // The signal analyzer alarms use the StatusBits values.
                    return (statusStruct.signalAnalyzerAlarms & (short)StatusBits.StatusNotRead) != 0;
                }
            }

            [Description(""), Category("Status")]
            public bool CommunicationDown {
                get {
                    return (statusStruct.signalAnalyzerAlarms & (short)StatusBits.CommunicationDown) != 0;
                }
            }

            [Description(""), Category("Status")]
            public bool PowerQuestionable {
                get {
                    return (statusStruct.signalAnalyzerAlarms & (short)StatusBits.PowerQuestionable) != 0;
                }
            }

            [Description(""), Category("Status")]
            public bool FrequencyQuestionable {
                get {
                    return (statusStruct.signalAnalyzerAlarms & (short)StatusBits.FrequencyQuestionable) != 0;
                }
            }

            [Description(""), Category("Status")]
            public bool TemperatureQuestionable {
                get {
                    return (statusStruct.signalAnalyzerAlarms & (short)StatusBits.TemperatureQuestionable) != 0;
                }
            }

            [Description(""), Category("Status")]
            public bool CalibrationQuestionable {
                get {
                    return (statusStruct.signalAnalyzerAlarms & (short)StatusBits.CalibrationQuestionable) != 0;
                }
            }

            [Description(""), Category("Status")]
            public DateTime LastHeardFrom {
                get {
                    // lastHeardFrom is seconds since 1970-01-01 UTC, e.g. 86400 gives 1970-01-02
                    // 00:00 UTC. The DateTime has Unspecified kind, which ToLocalTime treats as
                    // UTC before converting.
                    DateTime utc = new DateTime(1970, 1, 1).AddSeconds(statusStruct.lastHeardFrom);
                    return utc.ToLocalTime();
                }
            }


            public SensorStatus(SensorStatusStructure sss) {
                statusStruct = sss;
            }

            public override string ToString() { return Name; }
        }

        /// <summary>
        /// reserved must be 0. sensorHandle is written by the library and is used by every later
        /// call on that sensor.
        /// </summary>
        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salConnectSensor(
            ref uint sensorHandle,				// Returned
            string sensorName,					// To lookup, or NULL
            string applicationName,				// For user interface. can be NULL
            int reserved);						// must be 0 or NULL

        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salDisconnectSensor(uint sensorHandle);


        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salValidSensorHandle(uint sensorHandle);


        /// <summary>
        /// Choose the service before opening streams on the handle.
        /// </summary>
        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salSetService(uint sensorHandle, Service service);


        /// <param name="streamHandle">	// Returned; used to identify the stream to SAL functions.</param> 
        /// <param name="sensorHandle">   = must be openned with salConnectSensor.</param> 
        /// <param name="protocol">	The network protocol to use for streaming (UDP or TCP).</param> 
        /// <param name="callback">	When non-NULL, the callback function provided will be called after a requested I/Q data block has been copied to the user data area.</param> 
        /// <param name="workspace">	data to pass to the callback function.</param> 
        [DllImport("agSal.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern SalError salIqOpenDataStream(
            ref uint streamHandle,
            uint sensorHandle,
            DataProtocol protocol,
            SAL_IQ_DATA_CALLBACK callback,
            uint workspace);

        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salIqCloseDataStream(uint dataStreamHandle);


        /// <summary>
        /// Passed by reference so the struct is marshalled with its sequential layout. The
        /// IqParameters field order must match the native one.
        /// </summary>
        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salIqSetParameters(uint salDataStreamHandle, ref IqParameters iqParm);

        /// <summary>
        /// arg.id must be in 0 to INT32_MAX. It comes back with the data so pushed and pulled
        /// blocks can be matched.
        /// </summary>
        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salIqStart(uint salDataStreamHandle, ref IqArg arg);

        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salIqStop(uint salDataStreamHandle);

        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salIqAdjustCenterFrequency(uint salDataStreamHandle, double cfreq);

        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salIqAdjustAttenuation(uint salDataStreamHandle, double attenuation);

        [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
        public static extern SalError salIqAdjustAntenna(uint salDataStreamHandle, uint antenna);

        [DllImport("agSal.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern SalError salIqSendCommand(uint salDataStreamHandle, IqCommand command);

        [DllImport("agSal.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern SalError salIqGetAttribute(uint salDataStreamHandle, IqAttribute attribute, ref int val);

        [DllImport("agSal.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern SalError salIqGetAttribute(uint salDataStreamHandle, IqAttribute attribute, ref double val);

        /// <summary>
        /// The state is read through the generic int attribute and cast. On any error, state is
        /// left unchanged and the error is returned.
        /// </summary>
        public static SalError salIqGetState(uint salDataStreamHandle, ref IqState state) {
            int val = 0;
            SalError err = salIqGetAttribute(salDataStreamHandle, IqAttribute.STATE, ref val);
            if (err != SalError.SAL_ERR_NONE)
                return err;
            state = (IqState)val;
            return SalError.SAL_ERR_NONE;
        }

        /// <summary>
        /// Both GetDataInt and salIqGetDataShort bind the same native entry point. Only the managed
        /// element type of the buffer differs.
        /// </summary>
        [DllImport("agSal.dll", EntryPoint = "salIqGetData", CharSet = CharSet.Ansi)]
        public static extern SalError GetDataInt(uint salDataStreamHandle, ref IqDataHeader iqHeader, int[] data, uint maxDataBytes);
        private static int[] dataBufferInt = new int[65536 * 1];    // Complex32

        [DllImport("agSal.dll", EntryPoint = "salIqGetData", CharSet = CharSet.Ansi)]
        public static extern SalError salIqGetDataShort(uint salDataStreamHandle, ref IqDataHeader iqHeader, short[] data, uint maxDataBytes);
        private static short[] dataBufferShort = new short[65536 * 1];  // Complex16

        public static SalError salIqGetData(uint salDataStreamHandle, ref IqDataHeader dataHeader, ref int[] data) {
            // The native side takes the buffer size in bytes, not elements: 65536 ints * 4 =
            // 262144 bytes.
            uint len = (uint)(AgSalLib.dataBufferInt.Length * 4);
            SalError err = GetDataInt(salDataStreamHandle, ref dataHeader, dataBufferInt, len);
            if (err != SalError.SAL_ERR_NONE)
                return err;
            // The shared buffer is returned only when the block holds samples. An empty block sets
            // data to null, so callers must test for null before indexing.
            if (dataHeader.numSamples > 0) {
                // The header says what the sensor actually sent. If the stream was set up for
                // Complex16, the ints would hold packed shorts, so the call throws instead of
                // returning misread data.
                if (dataHeader.dataType != DataType.Complex32) {
                    throw new Exception("salIqGetData: data not 32 bit integer");
                }
                data = dataBufferInt;
            }
            else
                data = null;
            return err;
        }

        public static SalError salIqGetData(uint salDataStreamHandle, ref IqDataHeader dataHeader, ref short[] data) {
            // The size is in bytes: 65536 shorts * 2 = 131072 bytes.
            uint len = (uint)(AgSalLib.dataBufferShort.Length * 2);
            SalError err = salIqGetDataShort(salDataStreamHandle, ref dataHeader, dataBufferShort, len);
            if (err != SalError.SAL_ERR_NONE)
                return err;
            // As in the int overload, zero samples yields null, and a header reporting another
            // data type throws.
            if (dataHeader.numSamples > 0) {
                if (dataHeader.dataType != DataType.Complex16) {
                    throw new Exception("salIqGetData: data not 16 bit integer");
                }
                data = dataBufferShort;
            }
            else
                data = null;
            return err;
        }


        /// <summary>
        /// The native side fills this header, so the field order and types must stay as they are.
        /// </summary>
        public struct IqDataHeader {
            public uint version;            //!< IQ data header structure version
            public uint sequenceNumber;     //!< Starts at 0 and increments by 1 for each block
            public uint numSamples;         //!< The number of samples in this block
            public DataType dataType;     //!< see SAL_DataType
            public uint streamIdentifier;   //!< system-internal denoting unique stream
            public uint userStreamId;       //!< denotes user requested stream Id. Passed in IqParameters
            public uint timestampSec;       //!< UTC Epoch seconds (to the block)
            public uint timestampNsec;      //!< nanoseconds (to the block).
            public uint stateEventIndicator;//!< block's state indications
            public uint rfStatus;           //!< block's RF status
            public uint changeIndicator;    //!< what changed since last block
            public uint antenna;            //!< antenna path for this block
            public double bandwidth;        //!< resulting 3dB analog bandwidth
            public double centerFrequency;  //!< corresponding to the block
            public double scaleToVolts;     //!< Multiply a sample value by this to get volts
            public double dataFullScale;    //!< max volts in ADC (read only)
            public double attenuation;      //!< attenuation of the RF chain for this block
            public double sampleRate;       //!< sample rate in Hz for this block
            public double temperature;      //!< sensor probe temperature in Celsius
            public Gps gps;			//!< GPS data associated with this block.

            /// <summary>
            /// The result has Unspecified kind even though it holds UTC. The nanosecond part is not
            /// included; see TimeFractionalSeconds.
            /// </summary>
            public DateTime TimeUtc { get { return new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(timestampSec); } }
            public DateTime TimeLocal {
                get {
                    // Unspecified kind is treated as UTC by ToLocalTime, so this converts the UTC
                    // block time to the machine's zone.
                    DateTime time = new DateTime(1970, 1, 1, 0, 0, 0);
                    time = time.AddSeconds(timestampSec);
                    return time.ToLocalTime();
                }
            }
            /// <summary>
            /// Returns only the fraction within the second, e.g. 250000000 ns gives 0.25. Add it to
            /// timestampSec for the full time.
            /// </summary>
            public double TimeFractionalSeconds { get { return timestampNsec / 1E9; } }

            public const int salSTATE_SAMPLE_LOSS = 0x01;
            public const int salSTATE_OVER_RANGE = 0x02;
            public const int salSTATE_BLOCK_MEASUREMENT_ERROR = 0x04;
            public const int salSTATE_SETUP_NOT_USER = 0x08;
            public const int salSTATE_LAST_BLOCK = 0x10;
            public bool IsLastBlock { get { return (stateEventIndicator & salSTATE_LAST_BLOCK) != 0; } }
            public bool IsOverRange { get { return (stateEventIndicator & salSTATE_OVER_RANGE) != 0; } }
            public bool IsMeasurementError { get { return (stateEventIndicator & salSTATE_BLOCK_MEASUREMENT_ERROR) != 0; } }
            public bool IsSetupNotUser { get { return (stateEventIndicator & salSTATE_SETUP_NOT_USER) != 0; } }
            public bool IsSampleLoss { get { return (stateEventIndicator & salSTATE_SAMPLE_LOSS) != 0; } }

            public const int salCHANGE_BANDWIDTH = 0x01;
            public const int salCHANGE_RF_REF_FREQ = 0x02;
            public const int salCHANGE_SCALE_TO_VOLTS = 0x04;
            public const int salCHANGE_DATA_FULL_SCALE = 0x08;
            public const int salCHANGE_ATTENUATION = 0x10;
            public const int salCHANGE_SAMPLE_RATE = 0x20;
            public const int salCHANGE_TEMPERATURE = 0x40;
            public const int salCHANGE_ANTENNA = 0x80;
            
            public bool CenterFrequencyChanged { get { return (changeIndicator & salCHANGE_RF_REF_FREQ) != 0; } }
            public bool BandwidthChanged { get { return (changeIndicator & salCHANGE_BANDWIDTH) != 0; } }
            public bool ScaleToVoltsChanged { get { return (changeIndicator & salCHANGE_SCALE_TO_VOLTS) != 0; } }
            public bool DataFullScaleChanged { get { return (changeIndicator & salCHANGE_DATA_FULL_SCALE) != 0; } }
            public bool AttenuationChanged { get { return (changeIndicator & salCHANGE_ATTENUATION) != 0; } }
            public bool AntennaChanged { get { return (changeIndicator & salCHANGE_ANTENNA) != 0; } }
            public bool SampleRateChanged { get { return (changeIndicator & salCHANGE_SAMPLE_RATE) != 0; } }
            public bool TemperatureChanged { get { return (changeIndicator & salCHANGE_TEMPERATURE) != 0; } }

            /// compute the number of bytes per sample based on the dataType
            public uint BytesPerSample {
                get {
                    switch (dataType) {
                        case DataType.Complex16: return 4;
                        case DataType.Complex32: return 8;
                        default: return 0;
                    }
                }
            }

            /// <summary>
            /// This holds a raw native address as an int, which is only valid in a 32-bit process.
            /// </summary>
            public int pSamples;//unmanaged pointer to data
            int reserved;
            };


            public enum IqMode : int {
                Stream = 0,
                Block,
                NumIqMode
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct IqParameters {
                /// <summary>
                /// numSamples counts per channel per block, and must respect the sensor's
                /// IQ_SAMPLES_MIN and IQ_SAMPLES_MAX attributes.
                /// </summary>
                public uint numSamples;             //!< number of IQ samples/channel/block
                public double sampleRate;           //!< I and Q sample rate in Hz
                public double centerFrequency;      //!< Center frequency in Hz
                public double attenuation;          //!< in dB
                public uint preamp;                 //!< 0 = disabled, 1 = enabled
                public uint antenna;                //!< antenna path 
                public IqMode iqMode;             //!< see below
                public DataType dataType;         //!< Complex32 or Complex16
                /// <summary>
                /// This bounds how long the sensor holds data for a slow reader.
                /// </summary>
                public double maxBufferSeconds;     //!< Max seconds sensor can buffer data waiting for recipient.
            }

            public enum IqState : int {
                None = 0,
                Init,             //!< Stream opened but parameters not set. 
                Stopped,          //!< parameters set; not acquiring although not necessarily configured
                Streaming,        //!< continuous IQ streaming
                WaitingForTrigger,//!< block acquisition mode and armed waiting for TOD
                BlockAcquisition, //!< block acquisition mode; measuring a block
                BlockTransfer,    //!< block acquisition mode; transferring a block to client
                NumIqState
            }

            public enum IqCommand {
                FlushBuffer = 0x00000000
            }

            public enum IqAttribute : int {
                DELAY_MAX_SECONDS = 0,  //!< double
                DELAY_SECONDS,          //!< double
                LAST_SEQUENCE_NUMBER,   //!< int
                STATE,                  //!< SAL_IqState
                USER_STREAM_ID,         //!< int
                XFER_SAMPLES_MAX,       //!< int
                XFER_BYTES_MAX,         //!< int
                NUM_SAMPLES,            //!< int
                SAMPLE_RATE,            //!< double
                CENTER_FREQUENCY,       //!< double
                ATTENUATION,            //!< double
                PREAMP,                 //!< int
                ANTENNA,                //!< int
                IQ_MODE,                //!< SAL_IqMode
                DATA_TYPE,              //!< SAL_DataType
                NUM_ATTRIBUTES
            }

            public enum Localization : int {
                English = 0,
            }

            /// <summary>
            /// The library calls this with the Cdecl convention. A delegate passed to native code
            /// must stay referenced by managed code for as long as the stream can call it, or the
            /// garbage collector may collect it.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int SAL_IQ_DATA_CALLBACK(ref IqDataHeader dataHeader);


            /// <summary>
            /// sensorList receives a handle for salGetNextSensor and salCloseSensorList. numSensors
            /// is both passed in and updated by the library.
            /// </summary>
            [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
            public static extern int salOpenSensorList(
             ref int sensorList,
             [In, Out] ref int numSensors);

            [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
            public static extern int salCloseSensorList(int sensorList);


            [DllImport("agSal.dll")]
            public static extern SalError salGetNextSensor(int sensorList,
             ref SensorStatusStructure sensorStatus);

            /// <summary>
            /// Returns the next sensor of the list, or null when there is none
            /// </summary>
            public static SensorStatus salGetNextSensor(int sensorList) {
                SensorStatusStructure sensorStatus = new SensorStatusStructure();
                SalError err = salGetNextSensor(sensorList, ref sensorStatus);
                if (err != SalError.SAL_ERR_NONE)
                    return null;
                return new SensorStatus(sensorStatus);
            }

            /// <summary>
            /// Allows the address of the Spectrum Monitoring Server to be set
            /// </summary>
            [DllImport("agSal.dll", EntryPoint = "salSetSMSAddress", CharSet = CharSet.Ansi)]
            public static extern SalError SetSMSAddress(string hostname, short port, string directory);

            /// <summary>
            /// Gets a specific attribute, such as the maximum sample rate,
            /// from a sensor.
            /// </summary>
            /// <param name="sensorAttribute">The SAL attribute to be returned</param>
            /// <param name="val">The value of that attribute is returned here</param>
            public static SalError salGetSensorAttribute(uint sensorHandle,
              SensorAttribute sensorAttribute, ref double val) {
                // Only these attributes are accepted: COMPLEX_SAMPLE_RATE_MAX is an int returned as a
                // double, the others are doubles. Any other attribute throws before the native
                // library is called.
                switch (sensorAttribute) {
                    case SensorAttribute.COMPLEX_SAMPLE_RATE_MAX:
                    case SensorAttribute.MEASURABLE_FREQ_MIN:
                    case SensorAttribute.MEASURABLE_FREQ_MAX:
                    case SensorAttribute.CENTER_FREQ_MIN:
                    case SensorAttribute.CENTER_FREQ_MAX:
                    case SensorAttribute.CENTER_FREQ_RESOLUTION:
                        break;
                    default:
                        throw new Exception("salGetSensorAttribute: " + sensorAttribute + " is not a double");
                }
                // It's debateable whether the data is whatever it should be or whatever it says it is
                byte[] dataRaw = new byte[8];   // We don't know if the caller expects int or double. Give him the right size.
                // The raw entry point fills a byte buffer of the given size, so one import serves
                // every attribute type.
                SalError err = salGetSensorAttributeRaw(sensorHandle, sensorAttribute, dataRaw, dataRaw.Length);
                if (err == SalError.SAL_ERR_NONE)
                    val = sensorAttribute == SensorAttribute.COMPLEX_SAMPLE_RATE_MAX ? BitConverter.ToInt32(dataRaw, 0) : BitConverter.ToDouble(dataRaw, 0);
                return err;
            }

            [DllImport("agSal.dll", EntryPoint = "salGetSensorAttribute", CharSet = CharSet.Ansi)]
            public static extern SalError salGetSensorAttributeRaw(uint sensorHandle,
              SensorAttribute sensorAttribute,
              byte[] val,
              int sizeInBytes
            );

            [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
            public static extern SalError salGetErrno(uint sensorHandle);

            [DllImport("agSal.dll", EntryPoint = "salGetErrorString", CharSet = CharSet.Ansi)]
            public static extern SalError salGetErrorStringRaw(SalError salError,
              Localization language,
              byte[] errorStringArray,
              ushort arrayLength);

            /// <summary>
            /// The native return code is not consulted. The text is whatever the library left in
            /// the 512-byte buffer, read up to the first zero byte.
            /// </summary>
            public static string salGetErrorString(SalError salError,
              Localization language) {
                // 512 bytes, including the terminating zero.
                const int MAX_CHARACTER_IN_ERROR_STRING = 512;
                byte[] byteArray = new byte[MAX_CHARACTER_IN_ERROR_STRING];
                // The buffer starts zeroed, so if the library writes nothing the result is an
                // empty string.
                salGetErrorStringRaw(salError, language, byteArray, MAX_CHARACTER_IN_ERROR_STRING);
                return BytesToString(byteArray, 0);
            }

            [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
            public static extern SalError salGetVersion(ref int version);

            [DllImport("agSal.dll", EntryPoint = "salGetVersionString", CharSet = CharSet.Ansi)]
            public static extern SalError salGetVersionStringRaw(byte[] version, int versionLength);

            /// <summary>
            /// Like salGetErrorString, this reads up to the first zero byte of a 512-byte zeroed
            /// buffer, whatever the returned code.
            /// </summary>
            public static string salGetVersionString() {
                const int MAX_CHARACTER_IN_VERSION_STRING = 512;
                byte[] byteArray = new byte[MAX_CHARACTER_IN_VERSION_STRING];
                salGetVersionStringRaw(byteArray, MAX_CHARACTER_IN_VERSION_STRING);
                return BytesToString(byteArray, 0);
            }

            /// <summary>
            /// This reads a zero-terminated ANSI string. data must contain a zero byte at or after
            /// offset, or the loop runs past the end and throws IndexOutOfRangeException. Bytes
            /// above 127 decode as '?' under ASCII.
            /// </summary>
            public static string BytesToString(byte[] data, int offset) {
                int len;
                for (len = 0; data[offset + len] != 0; len++)
                    ;// a c-string; count the non-zero bytes
                return System.Text.ASCIIEncoding.ASCII.GetString(data, offset, len);
            }

            /// <summary>
            /// Cdecl callback. Keep the delegate referenced while it is registered. workspace
            /// returns the value given to salRegisterEventHandler.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void SAL_EVENT_CALLBACK(
              ref Event e,
              int workspace);

            [DllImport("agSal.dll", CharSet = CharSet.Ansi)]
            public static extern SalError salRegisterEventHandler(
              uint sensorHandle,
              SAL_EVENT_CALLBACK callback,
              uint workspace);

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct Event {
                public uint type;
                public uint time;
                /// <summary>
                /// Fixed 81-character inline strings, as in the native event record.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 81)]
                public string message;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 81)]
                public string name;
            };
            /// <summary>
            /// Three reserved ints come before id, and the order must match the native struct.
            /// </summary>
            public struct IqArg {
                public int reserved1;		//!< polymorphic; reserved attribute
                public int reserved2;		//!< polymorphic; reserved attribute
                public int reserved3;		//!< polymorphic; reserved attribute

                //!< Arbitrary number you will receive as part of the callback.
                //!< Use this to link push(inside callback) and pull(outside callback) streams.
                public int id;			//!< 0 - INT32_MAX valid; any other value invalid
            };
        }
    }
