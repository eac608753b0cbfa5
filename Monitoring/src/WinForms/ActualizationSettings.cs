/*
 * Edits five update settings. Each field comes from AddField at its own vertical offset and starts
 * from the current AppSettings value, clamped into the control's range. Nothing is stored until OK
 * is clicked; then every value goes both into AppSettings and, as text, into the Settings table.
 */
using System;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Nastavení aktualizace: interval a vypnutí automatické aktualizace insolvenčního rejstříku,
    /// hodina denní aktualizace plátců DPH a stahování z webového rozhraní ADIS. Ukládá se do
    /// tabulky Settings a do AppSettings.
    /// </summary>
    public class ActualizationSettings : MonitoringDialog
    {
        public ActualizationSettings() : base("Nastavení aktualizace", 520, 230)
        {
            // Clamping keeps a stored value outside 5 to 1440 from making the NumericUpDown throw;
            // e.g. a stored 2 shows as 5 and is saved as 5 on OK.
            NumericUpDown interval = AddField("Interval aktualizace IR (minuty):", new NumericUpDown { Minimum = 5, Maximum = 1440, Value = Math.Max(5, Math.Min(1440, AppSettings.MIRActualizationInterval)) }, 16);
            CheckBox disable = AddField("Vypnout automatickou aktualizaci:", new CheckBox { Checked = AppSettings.MIRAutomaticActualizationDisable }, 50);
            NumericUpDown hour = AddField("Hodina aktualizace plátců DPH:", new NumericUpDown { Minimum = 0, Maximum = 23, Value = Math.Max(0, Math.Min(23, AppSettings.DPHActualizationHour)) }, 84);
            CheckBox html = AddField("Nestahovat z webového rozhraní ADIS:", new CheckBox { Checked = AppSettings.DPHActualizationFromHTMLDisable }, 118);
            // Days between downloads from the ADIS web interface, kept between 1 and 365.
            NumericUpDown days = AddField("Stahovat z ADIS jednou za (dny):", new NumericUpDown { Minimum = 1, Maximum = 365, Value = Math.Max(1, Math.Min(365, AppSettings.DPHActualizationFromHTMLDay)) }, 152);
            // Check boxes are stored as 1 or 0 and numbers as the text of the control's value,
            // each alongside the matching AppSettings property.
            OK.Click += (s, e) =>
            {
                AppSettings.MIRActualizationInterval = (int)interval.Value;
                AppSettings.MIRAutomaticActualizationDisable = disable.Checked;
                AppSettings.DPHActualizationHour = (int)hour.Value;
                AppSettings.DPHActualizationFromHTMLDisable = html.Checked;
                AppSettings.DPHActualizationFromHTMLDay = (int)days.Value;
                Settings.SetValue("MIR_Actualization_Interval", interval.Value.ToString());
                Settings.SetValue("MIR_Automatic_Actualization_Disable", disable.Checked ? "1" : "0");
                Settings.SetValue("DPH_Actualization_Hour", hour.Value.ToString());
                Settings.SetValue("DPH_Actualization_FromHTML_Disable", html.Checked ? "1" : "0");
                Settings.SetValue("DPH_Actualization_FromHTML_Day", days.Value.ToString());
            };
        }
    }
}
