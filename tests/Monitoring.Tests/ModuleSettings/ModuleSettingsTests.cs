/*
 * Checks that module switches set in one ModuleSettings window are in the settings once it is
 * disposed, and that a new window shows them again with matching panels enabled or disabled.
 */
using System.Windows.Forms;
using Monitoring.Tests.Main;
using Xunit;

namespace Monitoring.Tests.ModuleSettings
{
    /// <summary>ModuleSettings, created as the main window's menu item creates it.</summary>
    [Collection("Monitoring")]
    public class ModuleSettingsTests
    {
        /// <summary>
        /// Taking MonitoringData lets xunit hand in the Monitoring collection's shared fixture
        /// before the test runs.
        /// </summary>
        public ModuleSettingsTests(MonitoringData data) { }

        [Fact]
        public void ModuleSwitchesAreStoredInTheSettingsAndShownAgain()
        {
            using (WinForms.ModuleSettings settings = new WinForms.ModuleSettings())
            {
                Ui.Get<CheckBox>(settings, "checkBox1").Checked = true;
                Ui.Get<CheckBox>(settings, "checkBox8").Checked = true;
                Assert.True(Ui.Get<Panel>(settings, "panel8").Enabled);
            }
            // Both values are read only after the using block has disposed the first window.
            Assert.Equal("1", Settings.GetValue("MIR_Module1"));
            Assert.Equal("1", Settings.GetValue("ZP_ModuleImport"));
            using (WinForms.ModuleSettings settings = new WinForms.ModuleSettings())
            {
                Assert.True(Ui.Get<CheckBox>(settings, "checkBox8").Checked);
                Assert.True(Ui.Get<Panel>(settings, "panel32").Enabled);
                Assert.False(Ui.Get<Panel>(settings, "panel26").Enabled);
                Ui.Get<CheckBox>(settings, "checkBox1").Checked = false;
            }
            // Unchecking in the second window stores "0", not an empty or missing value.
            Assert.Equal("0", Settings.GetValue("MIR_Module1"));
        }
    }
}
