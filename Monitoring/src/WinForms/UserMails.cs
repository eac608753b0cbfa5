/*
 * Lists the vendor's messages stored in the local Messages table, downloads new ones on request
 * and shows the content of a message that is double-clicked. Each message's content is a file
 * named by its hash. A file already on disk is read directly, and otherwise it is downloaded
 * first. Reading a message marks it as read in the database and recounts the unread messages.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Zprávy od dodavatele programu (tabulka Messages): seznam, stažení nových ze serveru, přečtení
    /// zprávy (obsah se stáhne podle HASHSTRING a zpráva se označí jako přečtená).
    /// </summary>
    public class UserMails : MonitoringDialog
    {
        public DataGridView Messages;
        public TextBox Content;

        public UserMails() : base("Zprávy", 720, 480, false)
        {
            Messages = new DataGridView { Dock = DockStyle.Top, Height = 220, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White };
            Content = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            Button download = new Button { Text = "Stáhnout nové zprávy", AutoSize = true };
            // The grid is reloaded after the download so that new messages appear.
            download.Click += (s, e) => { MessagesDownload.DownloadNewMessages(); LoadMessages(); };
            buttonsPanel.Controls.Add(download);
            Controls.Add(Content);
            Controls.Add(Messages);
            // Moved to the front so that the Fill text box docks after the Top grid and fills only
            // the space beneath it.
            Content.BringToFront();
            Messages.DataBindingComplete += (s, e) =>
            {
                // The hidden columns remain in the bound rows, where ReadMessage reads them.
                foreach (string hidden in new[] { "ID", "HASHSTRING", "READFLAG" }) Messages.Columns[hidden].Visible = false;
            };
            Messages.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) ReadMessage(e.RowIndex); };
            LoadMessages();
        }

        private void LoadMessages()
        {
            Messages.DataSource = Query(MonitoringDatabase.MessagesForUser, "SELECT ID, [SENT] AS [Odesláno], [FROM] AS [Od], [SUBJECT] AS [Předmět], HASHSTRING, READFLAG FROM Messages ORDER BY ID DESC");
        }

        public void ReadMessage(int row)
        {
            // The grid is bound to a table, so each row's bound item is a DataRowView.
            DataRowView message = (DataRowView)Messages.Rows[row].DataBoundItem;
            string hash = message["HASHSTRING"].ToString();
            // The message file path comes from a template, with the hash put in place of %file%.
            string file = MessagesDownload.MessageFilePath.Replace("%file%", hash);
            // The download is attempted only if no file for this hash exists yet.
            if (File.Exists(file) || MessagesDownload.DownloadMessageContent(hash))
            {
                Content.Text = File.ReadAllText(file);
                // The row is marked as read only once its content has been shown. The question
                // mark is filled positionally with the message ID.
                Query(MonitoringDatabase.MessagesForUser, "UPDATE Messages SET READFLAG = 1 WHERE ID = ?", message["ID"]);
                MessagesDownload.CheckForUnReadMessages();
            }
            else Content.Text = "Obsah zprávy se nepodařilo stáhnout.";
        }
    }
}
