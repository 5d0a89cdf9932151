/*
 * Stores one string value in the same HKEY_LOCAL_MACHINE settings key that ReadReg reads: set
 * KeyNameToWrite and ValueToWrite, then call WriteToReg.
 */
using Microsoft.Win32;

namespace ValviNo
{
    public class WriteReg
    {
        Microsoft.Win32.RegistryKey baseRegistryKey;
        Microsoft.Win32.RegistryKey settingsKey;
        private string _sBaseKey = "SOFTWARE\\Valbeno Limited\\Valbeno Printer Manager";
        private string _sKey;
        public string KeyNameToWrite
        {
            get { return _sKey; }
            set { _sKey = value; }
        }
        private string _sValue;
        public string ValueToWrite
        {
            get { return _sValue; }
            set { _sValue = value; }
        }
        public WriteReg()
        {
            baseRegistryKey = Microsoft.Win32.Registry.LocalMachine;
            // CreateSubKey opens or creates the key writable, so WriteToReg can set values.
            settingsKey = baseRegistryKey.CreateSubKey(_sBaseKey);
        }
        public void WriteToReg()
        {
            // KeyNameToWrite names a value inside the settings key, not a subkey.
            settingsKey.SetValue(_sKey, _sValue);
        }
    }
}
