namespace Block.Tests
{
    using System;
    using System.IO;

    // Points the agSal stand-in at a sensors file of the tests' own.
    internal static class TestSensors
    {
        public const double Carrier = 100100000;

        static TestSensors()
        {
            string strPath = Path.Combine(Path.GetTempPath(), "block-tests-sensors.txt");
            File.WriteAllText(strPath, "# test sensors\nalpha alpha.test 47.5 -122.25 100 100100000 0085 0022\nbeta beta.test 10 20 30 433920000\n");
            Environment.SetEnvironmentVariable("AGSAL_SENSORS", strPath);
        }

        public static void Use()
        {
        }
    }
}
