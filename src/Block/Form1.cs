namespace Block
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using AgSal;

    public partial class Form1 : Form
    {
        // How long Acquire waits for data before it gives up.
        private const int intDataTimeoutSeconds = 5;

        private string strSensorName;
        private uint sensorHandle;

        public Form1(string sensorName)
        {
            InitializeComponent();
            strSensorName = sensorName;
            Text = "Block - " + sensorName;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The service is chosen before any stream is opened on the sensor.
            btnAcquire.Enabled = Succeeded("salConnectSensor", AgSalLib.salConnectSensor(ref sensorHandle, strSensorName, "Block", 0))
                && Succeeded("salSetService", AgSalLib.salSetService(sensorHandle, AgSalLib.Service.IQ));
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            AgSalLib.salDisconnectSensor(sensorHandle);
        }

        private void btnAcquire_Click(object sender, EventArgs e)
        {
            uint streamHandle = 0;
            if (!Succeeded("salIqOpenDataStream", AgSalLib.salIqOpenDataStream(ref streamHandle, sensorHandle, AgSalLib.DataProtocol.TCP, null, 0)))
            {
                return;
            }

            AgSalLib.IqParameters iqParameters = new AgSalLib.IqParameters();
            iqParameters.numSamples = (uint)nudNumSamples.Value;
            iqParameters.sampleRate = (double)nudSampleRate.Value;
            iqParameters.centerFrequency = (double)nudCenterFrequency.Value;
            iqParameters.attenuation = 0;
            iqParameters.preamp = 0;
            iqParameters.antenna = 0;
            iqParameters.iqMode = AgSalLib.IqMode.Block;
            iqParameters.dataType = AgSalLib.DataType.Complex32;
            iqParameters.maxBufferSeconds = 1;
            AgSalLib.IqArg iqArg = new AgSalLib.IqArg();
            iqArg.id = 0;

            if (Succeeded("salIqSetParameters", AgSalLib.salIqSetParameters(streamHandle, ref iqParameters))
                && Succeeded("salIqStart", AgSalLib.salIqStart(streamHandle, ref iqArg))
                && ReadBlock(streamHandle)
                && Succeeded("salIqStop", AgSalLib.salIqStop(streamHandle)))
            {
                lblStatus.Text = "Acquired " + iqParameters.numSamples + " samples from " + strSensorName;
            }
            // The stream is closed whatever happened after it was opened.
            Succeeded("salIqCloseDataStream", AgSalLib.salIqCloseDataStream(streamHandle));
        }

        // Reads the transfers of one block into the result box, up to the block's last transfer.
        private bool ReadBlock(uint streamHandle)
        {
            AgSalLib.IqDataHeader header = new AgSalLib.IqDataHeader();
            int[] data = null;
            StringBuilder sbResult = new StringBuilder();
            DateTime dtGiveUp = DateTime.Now.AddSeconds(intDataTimeoutSeconds);
            int intSample = 0;

            do
            {
                if (!Succeeded("salIqGetData", AgSalLib.salIqGetData(streamHandle, ref header, ref data)))
                {
                    return false;
                }
                if (data == null)
                {
                    if (DateTime.Now > dtGiveUp)
                    {
                        lblStatus.Text = "salIqGetData: no data from " + strSensorName + " within " + intDataTimeoutSeconds + " s";
                        return false;
                    }
                    Thread.Sleep(10);
                    continue;
                }
                sbResult.AppendLine(string.Format("Transfer {0}: {1:yyyy-MM-dd HH:mm:ss} UTC + {2:F9} s, center {3} Hz, rate {4} Hz, {5} samples{6}{7}",
                    header.sequenceNumber, header.TimeUtc, header.TimeFractionalSeconds, header.centerFrequency, header.sampleRate,
                    header.numSamples, header.IsOverRange ? ", over range" : "", header.IsSampleLoss ? ", sample loss" : ""));
                for (int intCounter = 0; intCounter < header.numSamples; intCounter++)
                {
                    sbResult.AppendLine(string.Format("{0}\t{1:G6} V\t{2:G6} V", intSample++,
                        data[2 * intCounter] * header.scaleToVolts, data[2 * intCounter + 1] * header.scaleToVolts));
                }
            } while (!header.IsLastBlock);

            txtResult.Text = sbResult.ToString();
            return true;
        }

        // Shows which call failed and the library's text for its error; true when there is none.
        private bool Succeeded(string strCall, AgSalLib.SalError err)
        {
            if (err != AgSalLib.SalError.SAL_ERR_NONE)
            {
                lblStatus.Text = strCall + " failed: " + AgSalLib.salGetErrorString(err, AgSalLib.Localization.English);
            }
            return err == AgSalLib.SalError.SAL_ERR_NONE;
        }
    }
}
