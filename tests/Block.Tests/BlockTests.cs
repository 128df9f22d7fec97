namespace Block.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Windows.Forms;
    using AgSal;
    using Xunit;

    public class BlockTests
    {
        public BlockTests()
        {
            TestSensors.Use();
        }

        [Fact]
        public void SwitchNamesTheSensorSavesItAndOpensTheMainWindow()
        {
            // The later switch wins; the trailing one without a value is ignored.
            List<string> titles = RunMain(new[] { "-h", "beta", "/h", "alpha", "-h" }, form => form.Close());
            Assert.Equal(new[] { "Block - alpha" }, titles);
            Assert.Equal("alpha", SavedSensorName(null));
        }

        [Fact]
        public void DialogCancelledOrLeftEmptySavesNothingAndOpensNoMainWindow()
        {
            SavedSensorName("beta");
            List<string> values = new List<string>();
            List<string> titles = RunMain(new[] { "-h" }, form =>
            {
                values.Add(((frmSensorName)form).Value);
                ((frmSensorName)form).CancelButton.PerformClick();
            });
            titles.AddRange(RunMain(new string[0], form =>
            {
                ((frmSensorName)form).Value = "";
                ((frmSensorName)form).AcceptButton.PerformClick();
            }));
            Assert.Equal(new[] { "beta" }, values);
            Assert.Equal(new[] { "Block - Sensor name", "Block - Sensor name" }, titles);
            Assert.Equal("beta", SavedSensorName(null));
        }

        [Fact]
        public void AcquiresABlockOfTheCarrierInSeveralTransfers()
        {
            WithMainWindow("alpha", form =>
            {
                Find<NumericUpDown>(form, "nudCenterFrequency").Value = (decimal)TestSensors.Carrier;
                Find<NumericUpDown>(form, "nudSampleRate").Value = 2000000;
                Find<NumericUpDown>(form, "nudNumSamples").Value = 32770;
                Find<Button>(form, "btnAcquire").PerformClick();

                string[] lines = Find<TextBox>(form, "txtResult").Lines.Where(line => line.Length > 0).ToArray();
                string[] transfers = lines.Where(line => line.StartsWith("Transfer")).ToArray();
                string[][] samples = lines.Where(line => !line.StartsWith("Transfer")).Select(line => line.Split('\t')).ToArray();
                Assert.Equal(2, transfers.Length);
                Assert.Contains("center 100100000 Hz, rate 2000000 Hz, 32768 samples", transfers[0]);
                Assert.StartsWith("Transfer 1:", transfers[1]);
                Assert.Equal(32770, samples.Length);
                Assert.Equal("32769", samples[32769][0]);
                // At the carrier's own frequency I holds the carrier's level and Q is 0.
                Assert.All(samples, sample => Assert.Equal(new[] { "0.5 V", "0 V" }, sample.Skip(1)));
                Assert.Equal("Acquired 32770 samples from alpha", Find<Label>(form, "lblStatus").Text);
            });
        }

        [Fact]
        public void UnknownSensorShowsTheLibraryErrorAndDisablesAcquire()
        {
            WithMainWindow("nosuch", form =>
            {
                Assert.False(Find<Button>(form, "btnAcquire").Enabled);
                Assert.Equal("salConnectSensor failed: " + ErrorText(AgSalLib.SalError.SAL_ERR_INVALID_SENSOR_NAME), Find<Label>(form, "lblStatus").Text);
            });
        }

        [Fact]
        public void RejectedParameterShowsTheLibraryErrorInsteadOfData()
        {
            WithMainWindow("alpha", form =>
            {
                Find<NumericUpDown>(form, "nudNumSamples").Value = 1;
                Find<Button>(form, "btnAcquire").PerformClick();
                Assert.Equal("salIqSetParameters failed: " + ErrorText(AgSalLib.SalError.SAL_ERR_PARAM), Find<Label>(form, "lblStatus").Text);
                Assert.Equal("", Find<TextBox>(form, "txtResult").Text);
            });
        }

        private static string ErrorText(AgSalLib.SalError err)
        {
            return AgSalLib.salGetErrorString(err, AgSalLib.Localization.English);
        }

        // Runs Block's Program.Main, handing each form it opens to onForm while Main waits; returns
        // the titles of the forms it opened.
        private static List<string> RunMain(string[] CmdArgs, Action<Form> onForm)
        {
            List<string> titles = new List<string>();
            List<Form> handled = new List<Form>();
            EventHandler idle = (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Except(handled).ToList())
                {
                    handled.Add(form);
                    titles.Add(form.Text);
                    onForm(form);
                }
            };
            Application.Idle += idle;
            try
            {
                typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[] { CmdArgs });
            }
            finally
            {
                Application.Idle -= idle;
            }
            return titles;
        }

        // Sets the saved sensor name when one is given; returns the name as saved.
        private static string SavedSensorName(string strName)
        {
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(Form1).Assembly.GetType("Block.Properties.Settings").GetProperty("Default").GetValue(null);
            if (strName != null)
            {
                settings["SensorName"] = strName;
                settings.Save();
            }
            settings.Reload();
            return (string)settings["SensorName"];
        }

        private static void WithMainWindow(string strName, Action<Form1> test)
        {
            Form1 form = new Form1(strName);
            form.Show();
            try
            {
                test(form);
            }
            finally
            {
                form.Close();
            }
        }

        private static T Find<T>(Form form, string strName) where T : Control
        {
            return (T)form.Controls.Find(strName, true).Single();
        }
    }
}
