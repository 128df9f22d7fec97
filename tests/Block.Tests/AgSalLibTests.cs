namespace Block.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AgSal;
    using Xunit;

    public class AgSalLibTests
    {
        private const AgSalLib.SalError None = AgSalLib.SalError.SAL_ERR_NONE;

        public AgSalLibTests()
        {
            TestSensors.Use();
        }

        [Fact]
        public void SensorListDecodesStatusAlarmsAndMode()
        {
            WithSensor("alpha", sensor =>
            {
                List<AgSalLib.SensorStatus> sensors = ListSensors();
                AgSalLib.SensorStatus alpha = sensors[0];
                Assert.Equal(new[] { "alpha", "beta" }, sensors.Select(status => status.Name));
                Assert.Equal(new object[] { "alpha.test", 47.5, -122.25, 100.0, "WGS84" },
                    new object[] { alpha.Hostname, alpha.Latitude, alpha.Longitude, alpha.Elevation, alpha.GeographicDatum });
                // timeSyncAlarms 0x85 and signalAnalyzerAlarms 0x22.
                Assert.Equal(new[] { true, false, true, false, true },
                    new[] { alpha.TimeNotSet, alpha.TimeErrorLarge, alpha.GpsTimeQuestionable, alpha.GpsCommunicationDown, alpha.GpsPositionQuestionable });
                Assert.Equal(new[] { false, true, false, false, false, true },
                    new[] { alpha.StatusNotRead, alpha.CommunicationDown, alpha.PowerQuestionable, alpha.FrequencyQuestionable, alpha.TemperatureQuestionable, alpha.CalibrationQuestionable });
                Assert.InRange(alpha.LastHeardFrom, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                Assert.Equal(AgSalLib.MeasurementMode.None, alpha.Mode);

                OpenStream(sensor, AgSalLib.DataProtocol.TCP, AgSalLib.IqMode.Stream, AgSalLib.DataType.Complex32, 64, null);
                Assert.Equal(new[] { "WaveformMonitoring", "None" }, ListSensors().Select(status => status.Mode.ToString()));
            });
        }

        [Fact]
        public void DoubleAttributesAreReadAndOthersThrow()
        {
            WithSensor("alpha", sensor =>
            {
                double rateMax = 0, centerMin = 0, centerMax = 0;
                Assert.Equal(None, AgSalLib.salGetSensorAttribute(sensor, AgSalLib.SensorAttribute.COMPLEX_SAMPLE_RATE_MAX, ref rateMax));
                Assert.Equal(None, AgSalLib.salGetSensorAttribute(sensor, AgSalLib.SensorAttribute.CENTER_FREQ_MIN, ref centerMin));
                Assert.Equal(None, AgSalLib.salGetSensorAttribute(sensor, AgSalLib.SensorAttribute.CENTER_FREQ_MAX, ref centerMax));
                // The maximum complex sample rate comes as an int.
                Assert.Equal(28e6, rateMax);
                Assert.True(centerMin < TestSensors.Carrier && TestSensors.Carrier < centerMax);
                Assert.Throws<Exception>(() => AgSalLib.salGetSensorAttribute(sensor, AgSalLib.SensorAttribute.ATTENUATION_MAX, ref rateMax));
            });
        }

        [Fact]
        public void ErrorAndVersionStrings()
        {
            string strParam = AgSalLib.salGetErrorString(AgSalLib.SalError.SAL_ERR_PARAM, AgSalLib.Localization.English);
            Assert.NotEqual("", strParam);
            Assert.NotEqual(strParam, AgSalLib.salGetErrorString(AgSalLib.SalError.SAL_ERR_NO_SENSORS, AgSalLib.Localization.English));
            // A language the library has no text for leaves the buffer empty.
            Assert.Equal("", AgSalLib.salGetErrorString(AgSalLib.SalError.SAL_ERR_PARAM, (AgSalLib.Localization)1));
            int version = 0;
            Assert.Equal(None, AgSalLib.salGetVersion(ref version));
            Assert.NotEqual(0, version);
            Assert.NotEqual("", AgSalLib.salGetVersionString());
        }

        [Fact]
        public void Complex16BlockOnUdpArrivesInTransfersThenNull()
        {
            WithSensor("alpha", sensor =>
            {
                uint stream = OpenStream(sensor, AgSalLib.DataProtocol.UDP, AgSalLib.IqMode.Block, AgSalLib.DataType.Complex16, 5000, null);
                AgSalLib.IqDataHeader header = new AgSalLib.IqDataHeader();
                short[] data = null;
                List<uint> sizes = new List<uint>();
                do
                {
                    Assert.Equal(None, AgSalLib.salIqGetData(stream, ref header, ref data));
                    sizes.Add(header.numSamples);
                    Assert.Equal(new[] { 0.5, 0 }, new[] { Math.Round(data[0] * header.scaleToVolts, 4), data[1] * header.scaleToVolts });
                } while (!header.IsLastBlock);
                Assert.Equal(new uint[] { AgSalLib.MAX_SAMPLES_PER_TRANSFER_UDP, 5000 - AgSalLib.MAX_SAMPLES_PER_TRANSFER_UDP }, sizes);
                Assert.Equal(new uint[] { 1, 7 }, new[] { header.sequenceNumber, header.userStreamId });
                Assert.Equal(None, AgSalLib.salIqGetData(stream, ref header, ref data));
                Assert.Null(data);
                AgSalLib.IqState state = AgSalLib.IqState.None;
                Assert.Equal(None, AgSalLib.salIqGetState(stream, ref state));
                Assert.Equal(AgSalLib.IqState.Stopped, state);

                // The int[] overload refuses 16-bit data.
                AgSalLib.IqArg iqArg = new AgSalLib.IqArg();
                Assert.Equal(None, AgSalLib.salIqStart(stream, ref iqArg));
                int[] ints = null;
                Assert.Throws<Exception>(() => AgSalLib.salIqGetData(stream, ref header, ref ints));
            });
        }

        [Fact]
        public void AdjustmentIsSeenInTheNextHeader()
        {
            WithSensor("alpha", sensor =>
            {
                uint stream = OpenStream(sensor, AgSalLib.DataProtocol.TCP, AgSalLib.IqMode.Stream, AgSalLib.DataType.Complex32, 64, null);
                AgSalLib.IqDataHeader header = new AgSalLib.IqDataHeader();
                int[] data = null;
                AgSalLib.salIqGetData(stream, ref header, ref data);
                Assert.True(header.CenterFrequencyChanged && header.AttenuationChanged);
                Assert.Equal(AgSalLib.Gps.GPS_INDICATOR_LATITUDE | AgSalLib.Gps.GPS_INDICATOR_LONGITUDE | AgSalLib.Gps.GPS_INDICATOR_ALTITUDE, (int)header.gps.valid);
                AgSalLib.salIqGetData(stream, ref header, ref data);
                Assert.False(header.CenterFrequencyChanged);

                Assert.Equal(None, AgSalLib.salIqAdjustCenterFrequency(stream, TestSensors.Carrier + 250000));
                Assert.Equal(None, AgSalLib.salIqGetData(stream, ref header, ref data));
                Assert.True(header.CenterFrequencyChanged && !header.AttenuationChanged);
                Assert.Equal(TestSensors.Carrier + 250000, header.centerFrequency);
                Assert.NotEqual(0, data[3]);
            });
        }

        [Fact]
        public void DataCallbackAndEventHandlerAreCalled()
        {
            List<string> events = new List<string>();
            List<uint> transfers = new List<uint>();
            AgSalLib.SAL_EVENT_CALLBACK onEvent = (ref AgSalLib.Event e, int workspace) => events.Add(e.name + " " + workspace);
            AgSalLib.SAL_IQ_DATA_CALLBACK onData = (ref AgSalLib.IqDataHeader header) =>
            {
                transfers.Add(header.numSamples);
                return 0;
            };
            WithSensor("beta", sensor =>
            {
                Assert.Equal(None, AgSalLib.salRegisterEventHandler(sensor, onEvent, 42));
                uint stream = OpenStream(sensor, AgSalLib.DataProtocol.TCP, AgSalLib.IqMode.Block, AgSalLib.DataType.Complex32, 100, onData);
                AgSalLib.IqDataHeader iqHeader = new AgSalLib.IqDataHeader();
                int[] data = null;
                Assert.Equal(None, AgSalLib.salIqGetData(stream, ref iqHeader, ref data));
                Assert.Equal(None, AgSalLib.salIqStop(stream));
            });
            Assert.Equal(new uint[] { 100 }, transfers);
            Assert.Equal(new[] { "beta 42", "beta 42" }, events);
            GC.KeepAlive(onEvent);
            GC.KeepAlive(onData);
        }

        private static List<AgSalLib.SensorStatus> ListSensors()
        {
            int sensorList = 0, numSensors = 0;
            Assert.Equal(0, AgSalLib.salOpenSensorList(ref sensorList, ref numSensors));
            List<AgSalLib.SensorStatus> sensors = new List<AgSalLib.SensorStatus>();
            for (AgSalLib.SensorStatus status; (status = AgSalLib.salGetNextSensor(sensorList)) != null;)
            {
                sensors.Add(status);
            }
            AgSalLib.salCloseSensorList(sensorList);
            Assert.Equal(numSensors, sensors.Count);
            return sensors;
        }

        // Connects to the sensor for the IQ service, runs the test, and disconnects.
        private static void WithSensor(string strName, Action<uint> test)
        {
            uint sensor = 0;
            Assert.Equal(None, AgSalLib.salConnectSensor(ref sensor, strName, "Block.Tests", 0));
            try
            {
                Assert.Equal(None, AgSalLib.salSetService(sensor, AgSalLib.Service.IQ));
                test(sensor);
            }
            finally
            {
                AgSalLib.salDisconnectSensor(sensor);
            }
        }

        // Opens a stream at the test carrier, sets it up and starts it with id 7.
        private static uint OpenStream(uint sensor, AgSalLib.DataProtocol protocol, AgSalLib.IqMode mode, AgSalLib.DataType type, uint numSamples, AgSalLib.SAL_IQ_DATA_CALLBACK callback)
        {
            uint stream = 0;
            Assert.Equal(None, AgSalLib.salIqOpenDataStream(ref stream, sensor, protocol, callback, 0));
            AgSalLib.IqParameters iqParameters = new AgSalLib.IqParameters();
            iqParameters.numSamples = numSamples;
            iqParameters.sampleRate = 1e6;
            iqParameters.centerFrequency = TestSensors.Carrier;
            iqParameters.iqMode = mode;
            iqParameters.dataType = type;
            iqParameters.maxBufferSeconds = 1;
            Assert.Equal(None, AgSalLib.salIqSetParameters(stream, ref iqParameters));
            AgSalLib.IqArg iqArg = new AgSalLib.IqArg();
            iqArg.id = 7;
            Assert.Equal(None, AgSalLib.salIqStart(stream, ref iqArg));
            return stream;
        }
    }
}
