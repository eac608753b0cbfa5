/*
 * Collects one monitored subject, with its target list and group, through a form laid out row by
 * row. Rows go top-down through nextTop, and subclasses call AddField after the base constructor,
 * so their fields land below the base ones. The buttons are placed only on Load, when nextTop is
 * final. Both save buttons run Confirm, which keeps the dialog open while Check reports an error.
 * After closing, the caller reads the result through the Values_* properties and GroupID and
 * UserID.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Dialog pro přidání monitorovaného subjektu do skupiny aktuálního modulu. OK = uložit,
    /// Yes = uložit a přidat další. Neplatný identifikátor dialog nepustí dál.
    /// </summary>
    public class AddNewSubject : Form
    {
        /// <summary>
        /// Captured once at construction; the list and group tables below are loaded for this
        /// module.
        /// </summary>
        protected readonly Module.ModuleType module = Module.CurrentModule;
        protected ComboBox comboBoxUser;
        protected ComboBox comboBoxGroup;
        protected TextBox textBoxIC;
        protected TextBox textBoxNazev;
        protected TextBox textBoxAdresa;
        protected TextBox textBoxUserSys;
        protected TextBox textBoxPoznamka;
        protected Button buttonOK;
        protected Button buttonNext;
        protected Button buttonCancel;
        /// <summary>
        /// Y position of the next AddField row. It starts below the two combo rows at 10 and 45 and
        /// grows by 32 per field. The five base fields sit at 82, 114, 146, 178 and 210, which
        /// leaves 242.
        /// </summary>
        protected int nextTop = 82;
        private DataTable users;
        private DataTable groups;
        private readonly int groupIndex;

        /// <param name="groupIndex">pořadí skupiny vybrané v okně (-1 = žádná)</param>
        /// <param name="userIndex">pořadí seznamu vybraného v okně (-1 = žádný)</param>
        public AddNewSubject(int groupIndex, int userIndex)
        {
            this.groupIndex = groupIndex;
            // The size given here is not final: PlaceButtons resets ClientSize from nextTop when
            // the form loads.
            ModuleLists.Dialog(this, "Přidat subjekt", 480, 200);

            comboBoxUser = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            comboBoxGroup = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            AddRow("Seznam:", comboBoxUser, 10);
            AddRow("Skupina:", comboBoxGroup, 45);
            // Enabled only blocks user input, so a list chosen through userIndex is still selected
            // below.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                comboBoxUser.Enabled = false;

            users = ModuleLists.Users(module);
            foreach (DataRow row in users.Rows) comboBoxUser.Items.Add(row["NAZEV"].ToString());
            // The handler is attached before the selection on the next line, which fires it and
            // loads groups with the first one selected. The explicit LoadGroups(groupIndex) call
            // then reloads, so the caller's group wins. Any later change of list by the user
            // resets the group to the first one.
            comboBoxUser.SelectedIndexChanged += (sender, e) => LoadGroups(-1);
            // An out-of-range userIndex, including -1, leaves no list selected.
            if (userIndex >= 0 && userIndex < comboBoxUser.Items.Count) comboBoxUser.SelectedIndex = userIndex;
            LoadGroups(groupIndex);

            textBoxIC = AddField(IdentifierLabel);
            textBoxNazev = AddField("Název:");
            textBoxAdresa = AddField("Adresa:");
            textBoxUserSys = AddField("Systém uživatele:");
            textBoxPoznamka = AddField("Poznámka:");

            buttonOK = new Button { Text = "Uložit", DialogResult = DialogResult.OK, Size = new Size(110, 30) };
            buttonNext = new Button { Text = "Uložit a další", DialogResult = DialogResult.Yes, Size = new Size(110, 30) };
            buttonCancel = new Button { Text = "Zrušit", DialogResult = DialogResult.Cancel, Size = new Size(110, 30) };
            buttonOK.Click += Confirm;
            buttonNext.Click += Confirm;
            this.Controls.AddRange(new Control[] { buttonOK, buttonNext, buttonCancel });
            this.CancelButton = buttonCancel;
            // Deferred to Load because subclass constructors add rows after this constructor ends.
            // In AddNewSubjectDPH, nextTop ends at 242 + 32 + 140 = 414, giving a client height of
            // 464 with buttons at y 422.
            this.Load += (sender, e) => PlaceButtons();
        }

        /// <summary>
        /// Read by the base constructor when it creates the identifier field, before any subclass
        /// constructor body has run. Overrides must therefore not depend on subclass fields.
        /// </summary>
        protected virtual string IdentifierLabel
        {
            get
            {
                if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData) return "RČ:";
                if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData) return "IČ / RČ:";
                return "IČ:";
            }
        }

        /// <summary>
        /// Reloads the group combo for the currently selected list. If select is out of range, the
        /// first group is chosen. An empty group table leaves no selection, which Confirm rejects.
        /// </summary>
        private void LoadGroups(int select)
        {
            // With no list selected, groups are loaded for user id 1.
            int userId = comboBoxUser.SelectedIndex >= 0 ? Convert.ToInt32(users.Rows[comboBoxUser.SelectedIndex]["ID"]) : 1;
            groups = ModuleLists.Groups(module, userId);
            comboBoxGroup.Items.Clear();
            foreach (DataRow row in groups.Rows) comboBoxGroup.Items.Add(row["NAZEV"].ToString());
            if (select >= 0 && select < comboBoxGroup.Items.Count) comboBoxGroup.SelectedIndex = select;
            else if (comboBoxGroup.Items.Count > 0) comboBoxGroup.SelectedIndex = 0;
        }

        private void AddRow(string label, Control control, int top)
        {
            // The label is shifted down 3 px so its text lines up with the 24-px-high control
            // placed at x 155.
            this.Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), Size = new Size(140, 18) });
            control.Location = new Point(155, top);
            control.Size = new Size(310, 24);
            this.Controls.Add(control);
        }

        /// <summary>
        /// Rows appear in call order. Each call moves nextTop down by 32 for the next row and for
        /// the button placement on Load.
        /// </summary>
        protected TextBox AddField(string label)
        {
            TextBox box = new TextBox();
            AddRow(label, box, nextTop);
            nextTop += 32;
            return box;
        }

        private void PlaceButtons()
        {
            this.ClientSize = new Size(480, nextTop + 50);
            buttonOK.Location = new Point(125, nextTop + 8);
            buttonNext.Location = new Point(240, nextTop + 8);
            buttonCancel.Location = new Point(355, nextTop + 8);
        }

        /// <summary>
        /// A Button sets the form's DialogResult to OK or Yes before raising Click. Resetting it to
        /// None here cancels the close so the user can correct the input.
        /// </summary>
        private void Confirm(object sender, EventArgs e)
        {
            // The group is checked first, so Check runs only when a group is selected. GroupID
            // depends on that selection.
            string error = comboBoxGroup.SelectedIndex < 0 ? "Vyberte skupinu, do které se subjekt přidá." : Check();
            if (error != null)
            {
                MessageBox.Show(this, error, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>Kontrola zadaných údajů; vrací text chyby, nebo null.</summary>
        protected virtual string Check()
        {
            // The trimmed identifier is checked by app type: PrivateData accepts only RČ, FullData
            // accepts IČ or RČ, and any other type accepts only IČ. The error message quotes the
            // trimmed value.
            string id = Values_IC.Trim();
            bool ok;
            if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData) ok = BusinessLogic.IsRC(id);
            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData) ok = BusinessLogic.IsIC(id) || BusinessLogic.IsRC(id);
            else ok = BusinessLogic.IsIC(id);
            return ok ? null : "Zadaný identifikátor \"" + id + "\" není platný.";
        }

        /// <summary>
        /// A value that is blank after trimming passes without calling valid; otherwise valid
        /// receives the trimmed text. Example: "  " returns true, while " 123 " calls valid("123").
        /// </summary>
        protected static bool EmptyOr(string value, Func<string, bool> valid)
        {
            return value.Trim().Length == 0 || valid(value.Trim());
        }

        /// <summary>
        /// Settable so the caller can prefill the identifier before showing the dialog.
        /// </summary>
        public string Values_IC { get { return textBoxIC.Text; } set { textBoxIC.Text = value; } }
        public string Values_Nazev { get { return textBoxNazev.Text; } }
        public string Values_Adresa { get { return textBoxAdresa.Text; } }
        public string Values_UserSys { get { return textBoxUserSys.Text; } }
        public string Values_Poznamka { get { return textBoxPoznamka.Text; } }

        /// <summary>
        /// Uses the group row at the combo's index. Confirm guarantees a selection only when the
        /// dialog closes with OK or Yes.
        /// </summary>
        public int GroupID { get { return Convert.ToInt32(groups.Rows[comboBoxGroup.SelectedIndex]["ID"]); } }
        public string GroupName { get { return comboBoxGroup.Text; } }
        /// <summary>
        /// Returns 0 when no list is selected.
        /// </summary>
        public int UserID { get { return comboBoxUser.SelectedIndex >= 0 ? Convert.ToInt32(users.Rows[comboBoxUser.SelectedIndex]["ID"]) : 0; } }
        public string UserName { get { return comboBoxUser.Text; } }
    }
}
