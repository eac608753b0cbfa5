using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Layout of the settings controls of the module screens: rows of a caption and a field in a
    /// two-column table, as the designer would place them one under another.
    /// </summary>
    internal static class ModuleLayout
    {
        /// <summary>A two-column table at the top of its parent, as tall as its rows; a panel or page scrolls it.</summary>
        public static TableLayoutPanel Table(Control parent, int captionWidth)
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.AutoSize = true;
            table.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            table.ColumnCount = 2;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, captionWidth));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            table.Dock = DockStyle.Top;
            table.Padding = new Padding(6);
            if (parent is Panel || parent is TabPage)
                ((ScrollableControl)parent).AutoScroll = true;
            parent.Controls.Add(table);
            return table;
        }

        /// <summary>Adds a row: the caption (a Label, or text for a new one) and the field beside it.</summary>
        public static Label Row(TableLayoutPanel table, object caption, Control field)
        {
            Label label = caption as Label ?? new Label();
            if (!(caption is Label))
                label.Text = (string)caption;
            label.AutoSize = false;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleLeft;
            table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.Controls.Add(label, 0, table.RowCount - 1);
            field.Dock = DockStyle.Fill;
            if (field is RichTextBox)
                field.Height = 60;
            table.Controls.Add(field, 1, table.RowCount - 1);
            return label;
        }

        /// <summary>A drop-down list with the given items.</summary>
        public static ComboBox List(ComboBox combo, params string[] items)
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(items);
            return combo;
        }

        /// <summary>The connection types stored in PRIPOJENI_TYP_SPOJENI (see ConnectionTypeEnum).</summary>
        public static readonly string[] ConnectionTypes = { "OLE DB", "ODBC", "SqlClient (vlastní připojovací řetězec)" };

        /// <summary>The server types stored 1-based in PRIPOJENI_TYP_SERVERU (see ConnectToDatabase.DbType).</summary>
        public static readonly string[] ServerTypes = { "Microsoft SQL Server", "Microsoft Access", "MySQL", "Oracle", "PostgreSQL", "Jiný (vlastní připojovací řetězec)" };

        /// <summary>
        /// The "Připojení" page of a database profile: connection and server type, the server fields
        /// in groupBox, and the own connection string.
        /// </summary>
        public static TabPage ConnectionPage(ComboBox connectionType, ComboBox serverType, GroupBox groupBox, TextBox address, TextBox database, TextBox user, TextBox password,
            RichTextBox own)
        {
            TabPage page = new TabPage("Připojení");
            TableLayoutPanel table = Table(page, 230);
            Row(table, "Typ připojení:", List(connectionType, ConnectionTypes));
            Row(table, "Typ serveru:", List(serverType, ServerTypes));
            groupBox.Text = "Server";
            groupBox.Height = 130;
            TableLayoutPanel server = Table(groupBox, 170);
            Row(server, "Adresa serveru (soubor):", address);
            Row(server, "Databáze:", database);
            Row(server, "Uživatelské jméno:", user);
            password.PasswordChar = '*';
            Row(server, "Heslo:", password);
            Row(table, "", groupBox);
            Row(table, "Vlastní připojovací řetězec:", own);
            return page;
        }

        /// <summary>
        /// The lock, change-password, test and command (may be null) buttons in a row above the tabs;
        /// the password can be changed only while unlocked.
        /// </summary>
        public static Panel Buttons(Button unlock, Button changePassword, Button test, Button command)
        {
            Panel panel = new Panel();
            panel.Dock = DockStyle.Top;
            panel.Height = 34;
            panel.Padding = new Padding(6, 4, 6, 4);
            unlock.Text = "Odemknout";
            changePassword.Text = "Změnit heslo";
            changePassword.Visible = false;
            test.Text = "Otestovat připojení";
            Button[] buttons = command == null ? new[] { unlock, changePassword, test } : new[] { unlock, changePassword, test, command };
            if (command != null)
                command.Text = "Zobrazit příkaz";
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                buttons[i].Dock = DockStyle.Left;
                buttons[i].Width = 150;
                buttons[i].UseVisualStyleBackColor = true;
                panel.Controls.Add(buttons[i]);
            }
            return panel;
        }
    }
}
