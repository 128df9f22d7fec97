/*
 * Starts the Windows Forms app with a sensor name taken from a "-h" or "/h" argument, or else from
 * a dialog prefilled with the saved user setting. A non-empty name is saved back to the setting
 * and passed to Form1.
 */
namespace Block
{
    using System;
    using System.Windows.Forms;

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] CmdArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string strName = "";
            int intCounter;

            // arg processing
            for (intCounter = 0; intCounter < CmdArgs.Length; intCounter++)
            {
                // The bounds check ignores a trailing flag with no value; if the flag repeats, the
                // last value wins.
                if (((CmdArgs[intCounter] == "-h") || (CmdArgs[intCounter] == "/h")) && (intCounter + 1 < CmdArgs.Length))
                {
                    intCounter++;
                    strName = CmdArgs[intCounter];
                }
            }

            // form processing
            frmSensorName sensorNameForm = new frmSensorName();
            if (strName.Length == 0)
            {
                sensorNameForm.Value = Properties.Settings.Default.SensorName;
                if ((sensorNameForm.ShowDialog() == DialogResult.OK))
                {
                    strName = sensorNameForm.Value;
                }
            }
            // An empty name (from a cancelled dialog or cleared text) ends the program without
            // saving or opening Form1.
            if (strName.Length > 0)
            {
                Properties.Settings.Default.SensorName = strName;
                Properties.Settings.Default.Save();
                Application.Run(new Form1(strName));
            }
        }
    }
}
