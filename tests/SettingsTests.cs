/*
 * Writes a fresh GUID under a setting name and reads it back, so a value left by an earlier run
 * can't pass. The assembly attribute turns off parallel test runs, so tests that change shared
 * settings don't overlap.
 */
using System;
using ValviNo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void WrittenSettingIsReadBack()
        {
            string value = Guid.NewGuid().ToString();
            WriteReg write = new WriteReg();
            write.KeyNameToWrite = "TestSetting";
            write.ValueToWrite = value;
            write.WriteToReg();

            ReadReg read = new ReadReg();
            read.Value = "TestSetting";
            Assert.Equal(value, read.ReadRegValue());
        }
    }
}
