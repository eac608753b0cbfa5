/*
 * Holds the profile names in a list box, with buttons beside it and a hidden name row below it.
 * The host fills the list through AddProfile and ClearProfiles, and learns of each user change
 * through the events, which carry the list position. The mode field says which action the name row
 * serves: StartNaming sets it, EndNaming resets it, and confirming reads it first. The quiet flag
 * mutes the list box's own selection event while code changes the list, so the host hears of
 * code-made changes only through SelectProfile or the specific event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Profile list of a module settings screen: the profile names in the order of the host's
    /// profile table, and the buttons that add, copy, rename and delete a profile. The control
    /// keeps only the names; the host keeps the rows and is told of each change by the events,
    /// always with the position of the profile in the list.
    /// </summary>
    public class Profiles : UserControl
    {
        public delegate void ProfileSelectionChangedHandler(int profileIndex);
        public delegate void ProfileDeletedHandler(int profileIndex);
        public delegate void ProfileStartHandler();
        public delegate void ProfileAddedHandler(string name);
        public delegate void ProfileAddedCopyHandler(string name);
        public delegate void ProfileNameChangedHandler(int profileIndex, string name);

        public event ProfileSelectionChangedHandler ProfileSelectionChanged;
        public event ProfileDeletedHandler ProfileDeleted;
        /// <summary>A new profile is about to be named; the host hides its editor.</summary>
        public event ProfileStartHandler ProfileStartAdded;
        public event ProfileAddedHandler ProfileAdded;
        public event ProfileAddedCopyHandler ProfileAddedCopy;
        public event ProfileNameChangedHandler ProfileNameChanged;

        /// <summary>
        /// Tells the confirm button whether the typed name adds, copies or renames; it is None
        /// while the name row is hidden.
        /// </summary>
        private enum NameMode { None, Add, Copy, Rename }
        private NameMode mode = NameMode.None;
        /// <summary>Set while the list is changed from code, so that no selection is reported.</summary>
        private bool quiet = false;
        /// <summary>
        /// Starts unlimited, so adding and copying are only refused once the host sets a limit; for
        /// example, with a limit of 3 and three names listed, both show the warning instead.
        /// </summary>
        private int maximumProfiles = int.MaxValue;

        internal ListBox listBox1;
        internal Panel panel1;
        internal Panel panel2;
        internal Label label1;
        internal TextBox textBox1;
        internal Button button1;
        internal Button button2;
        internal Button button3;
        internal Button button4;
        internal Button button5;
        internal Button button6;

        public Profiles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Counts names in the list only; it matches the host's table as long as the host keeps its
        /// rows in step with the events.
        /// </summary>
        public int ProfilesCount
        {
            get { return listBox1.Items.Count; }
        }

        /// <summary>Appends a name to the list without selecting it.</summary>
        public void AddProfile(string name)
        {
            listBox1.Items.Add(name);
        }

        /// <summary>
        /// Muted because clearing drops the selection, which would otherwise be reported.
        /// </summary>
        public void ClearProfiles()
        {
            quiet = true;
            listBox1.Items.Clear();
            quiet = false;
        }

        /// <summary>Selects the first profile, if any, and reports it even when it was already selected.</summary>
        public void SelectFirstProfile()
        {
            if (listBox1.Items.Count > 0)
                SelectProfile(0);
        }

        public void SetMaxmimumProfiles(int maximum)
        {
            maximumProfiles = maximum;
        }

        /// <summary>
        /// Sets the selection quietly and then reports it directly, so the host hears of it exactly
        /// once, even when the index was already selected and the list box raises no event.
        /// </summary>
        private void SelectProfile(int index)
        {
            quiet = true;
            listBox1.SelectedIndex = index;
            quiet = false;
            if (ProfileSelectionChanged != null)
                ProfileSelectionChanged(index);
        }

        /// <summary>
        /// Reports only selections made by the user; it skips -1, which the list box reports when
        /// nothing is selected.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!quiet && listBox1.SelectedIndex >= 0 && ProfileSelectionChanged != null)
                ProfileSelectionChanged(listBox1.SelectedIndex);
        }

        /// <summary>
        /// Shows or hides the name row. Subclasses add what may be chosen while a new profile is named.
        /// </summary>
        protected virtual void NameEditing(bool adding)
        {
        }

        /// <summary>
        /// The cancel button is hidden for a new profile, because ProfileStartAdded has already
        /// gone to the host.
        /// </summary>
        private void StartNaming(NameMode newMode, string name)
        {
            mode = newMode;
            textBox1.Text = name;
            button6.Visible = newMode != NameMode.Add;
            panel2.Visible = true;
            NameEditing(newMode == NameMode.Add);
            // Puts the cursor in the name box so the user can type at once.
            textBox1.Focus();
        }

        /// <summary>
        /// Lets a subclass hide whatever it showed for a new profile.
        /// </summary>
        private void EndNaming()
        {
            mode = NameMode.None;
            panel2.Visible = false;
            NameEditing(false);
        }

        /// <summary>Nový profil</summary>
        internal void button1_Click(object sender, EventArgs e)
        {
            // The limit is checked before the host is told of the start, so a refused add sends no
            // event.
            if (listBox1.Items.Count >= maximumProfiles)
            {
                MessageBox.Show("Byl dosažen maximální počet profilů, který povoluje licence modulu.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (ProfileStartAdded != null)
                ProfileStartAdded();
            StartNaming(NameMode.Add, "");
        }

        /// <summary>Kopírovat profil</summary>
        internal void button2_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex < 0)
                return;
            if (listBox1.Items.Count >= maximumProfiles)
            {
                MessageBox.Show("Byl dosažen maximální počet profilů, který povoluje licence modulu.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The suggested name is the selected name behind a fixed prefix; ProfileAddedCopy
            // later carries only the final name, not the source position.
            StartNaming(NameMode.Copy, "Kopie - " + listBox1.SelectedItem);
        }

        /// <summary>Přejmenovat profil</summary>
        internal void button3_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex >= 0)
                StartNaming(NameMode.Rename, listBox1.SelectedItem.ToString());
        }

        /// <summary>Smazat profil</summary>
        internal void button4_Click(object sender, EventArgs e)
        {
            // The index is read before the dialog, and its row is the one removed.
            int index = listBox1.SelectedIndex;
            if (index < 0)
                return;
            if (MessageBox.Show(string.Format("Opravdu chcete smazat profil \"{0}\"?", listBox1.SelectedItem), "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Closes any open name row, because its mode refers to the list as it was.
            EndNaming();
            // Removing the selected item changes the selection, so the removal is muted.
            quiet = true;
            listBox1.Items.RemoveAt(index);
            quiet = false;
            // The host removes its row at the same position before index 0 is reported, so
            // positions still match.
            if (ProfileDeleted != null)
                ProfileDeleted(index);
            SelectFirstProfile();
        }

        /// <summary>Potvrdí název nového, kopírovaného nebo přejmenovaného profilu.</summary>
        internal void button5_Click(object sender, EventArgs e)
        {
            // Surrounding spaces are dropped; a blank name keeps the row open and the mode
            // unchanged.
            string name = textBox1.Text.Trim();
            if (name.Length == 0)
            {
                MessageBox.Show("Zadejte název profilu.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The mode is saved first, because EndNaming resets it to None.
            NameMode done = mode;
            EndNaming();
            switch (done)
            {
                case NameMode.Add:
                    // The name is appended and announced before it is selected; with two names
                    // listed, the host adds its row and then hears that index 2 is selected.
                    listBox1.Items.Add(name);
                    if (ProfileAdded != null)
                        ProfileAdded(name);
                    SelectProfile(listBox1.Items.Count - 1);
                    break;
                case NameMode.Copy:
                    listBox1.Items.Add(name);
                    if (ProfileAddedCopy != null)
                        ProfileAddedCopy(name);
                    SelectProfile(listBox1.Items.Count - 1);
                    break;
                case NameMode.Rename:
                    // A rename applies to whatever is selected when the name is confirmed.
                    int index = listBox1.SelectedIndex;
                    quiet = true;
                    // Replacing an item can drop the selection, so it is set again quietly and
                    // only ProfileNameChanged is raised.
                    listBox1.Items[index] = name;
                    listBox1.SelectedIndex = index;
                    quiet = false;
                    if (ProfileNameChanged != null)
                        ProfileNameChanged(index, name);
                    break;
            }
        }

        /// <summary>Zrušit</summary>
        private void button6_Click(object sender, EventArgs e)
        {
            EndNaming();
        }

        /// <summary>
        /// Controls added later dock first, so panel1 takes the full right edge, panel2 takes the
        /// bottom under the list, and the list fills what is left.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox1 = new ListBox();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.label1 = new Label();
            this.textBox1 = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.button5 = new Button();
            this.button6 = new Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Dock = DockStyle.Fill;
            this.listBox1.IntegralHeight = false;
            this.listBox1.Name = "listBox1";
            this.listBox1.TabIndex = 0;
            this.listBox1.SelectedIndexChanged += new EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // panel1: the buttons right of the list, the last docked first
            // 
            this.panel1.Dock = DockStyle.Right;
            this.panel1.Padding = new Padding(6, 0, 0, 0);
            this.panel1.Width = 150;
            this.panel1.Name = "panel1";
            Button[] buttons = { this.button4, this.button3, this.button2, this.button1 };
            string[] texts = { "Smazat", "Přejmenovat", "Kopírovat", "Nový profil" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Dock = DockStyle.Top;
                buttons[i].Height = 22;
                buttons[i].Text = texts[i];
                buttons[i].UseVisualStyleBackColor = true;
                this.panel1.Controls.Add(buttons[i]);
            }
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Click += new EventHandler(this.button2_Click);
            this.button3.Click += new EventHandler(this.button3_Click);
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // panel2: the name of a new, copied or renamed profile
            // 
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Height = 30;
            this.panel2.Padding = new Padding(0, 4, 0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Visible = false;
            this.label1.Dock = DockStyle.Left;
            this.label1.Text = "Název profilu:";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            this.label1.Width = 100;
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Name = "textBox1";
            this.button5.Dock = DockStyle.Right;
            this.button5.Text = "Potvrdit";
            this.button5.Width = 80;
            this.button5.Click += new EventHandler(this.button5_Click);
            this.button6.Dock = DockStyle.Right;
            this.button6.Text = "Zrušit";
            this.button6.Width = 70;
            this.button6.Click += new EventHandler(this.button6_Click);
            this.panel2.Controls.Add(this.textBox1);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.button5);
            this.panel2.Controls.Add(this.button6);
            // 
            // Profiles
            // 
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "Profiles";
            this.Padding = new Padding(6, 4, 6, 4);
            this.Size = new Size(784, 107);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
