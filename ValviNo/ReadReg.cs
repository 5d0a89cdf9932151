/*
 * Reads one named string value from a fixed settings key under HKEY_LOCAL_MACHINE: set Value to
 * the value's name, then call ReadRegValue.
 */
using Microsoft.Win32; // for registry access

namespace ValviNo
{
    public class ReadReg
    {
        Microsoft.Win32.RegistryKey baseRegistryKey;
        Microsoft.Win32.RegistryKey settingsKey;
        private string key= "SOFTWARE\\Valbeno Limited\\Valbeno Printer Manager";
        private string RegVal;
        public string Value
        {
            get { return RegVal; }
            set { RegVal = value; }
        }
        public ReadReg()
        {
            baseRegistryKey = Microsoft.Win32.Registry.LocalMachine;
            // CreateSubKey opens the key if it exists and creates it otherwise, leaving it open
            // for later reads.
            settingsKey = baseRegistryKey.CreateSubKey(key);
        }

        public string ReadRegValue()
        {
            return settingsKey.GetValue(RegVal).ToString();
        }
    }
}
