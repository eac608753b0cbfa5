/*
 * Shows the network requests reported through the static
 * CommunicationDebugger.CommunicationDebuggerItemChanged event, in a window that runs on its own
 * thread. Activate either starts that thread or brings the open window forward. Each reported item
 * is passed to the window thread, where ChangeItem adds a row for an unseen HASH or updates the
 * existing row, keeping a DataTable and a ListView in the same order. Selecting a list entry shows
 * that row's full text in the side pane, and closing the window unsubscribes and clears the static
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Data;

using Common;

namespace Communication
{        
    /// <summary>
    /// Debug window that runs on its own background thread and mirrors debug items into a ListView
    /// and a parallel DataTable.
    /// </summary>
    public class CommunicationDebuggerWindow : Form
    {
        /// <summary>
        /// Holds the full data per request, keyed by HASH, while the ListView shows only a short
        /// status.
        /// </summary>
        private DataTable debugTable;
        /// <summary>
        /// Written on the window thread (constructor and FormClosed) and read by Activate on the
        /// caller's thread.
        /// </summary>
        public static bool isShown;
        /// <summary>
        /// Holds the most recently constructed window; BringToFront acts on it.
        /// </summary>
        public static CommunicationDebuggerWindow myWindow;
        /// <summary>
        /// Created on the window thread just before ShowDialog, so an Activate that finds isShown
        /// true before this assignment would pass a null handler to Invoke.
        /// </summary>
        private static EventHandler bringToFrontHandler;
        /// <summary>
        /// A second call only brings the existing window forward; Invoke is needed because the
        /// window lives on another thread.
        /// </summary>
        public static void Activate()
        {
            if (isShown)
            {
                // Invoke blocks the caller until BringToFront has run on the window thread; the
                // two nulls become sender and e.
                myWindow.Invoke(bringToFrontHandler, new object[] { null, null });
            }
            else
            {
                // ShowDialog runs its own message loop on this thread, so the window stays
                // responsive while the main UI is busy.
                Thread newThread = new Thread(delegate()
                {
                    CommunicationDebuggerWindow debugger = new CommunicationDebuggerWindow();
                    bringToFrontHandler = new EventHandler(BringToFront);
                    debugger.ShowDialog();                    
                });
                // A background thread lets the process exit without closing the window first.
                newThread.IsBackground = true;
                newThread.Start();
            }            
        }

        private static void BringToFront(object sender, EventArgs e)
        {
            myWindow.BringToFront();
        }

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader LOADING;
        private System.Windows.Forms.ColumnHeader URL;
        private System.Windows.Forms.ColumnHeader REQUEST;
        private System.Windows.Forms.ColumnHeader RESPONSE;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        public CommunicationDebugger.CommunicationDebuggerItemChangedHandler itemHandler = null;
        /// <summary>
        /// Kept in a field because the anonymous delegate must be the same instance when it is
        /// removed from the static event in FormClosed.
        /// </summary>
        private CommunicationDebugger.CommunicationDebuggerItemChangedHandler itemChangedSubscription = null;
        private System.ComponentModel.IContainer components = null;
        public CommunicationDebuggerWindow()
        {
            // Set before the handle exists, so an Activate call right after opening may Invoke
            // before the handle is created.
            isShown = true;
            myWindow = this;
            InitializeComponent();
            debugTable = new DataTable();
            debugTable.Columns.Add(new DataColumn("HASH", typeof(string)));
            debugTable.Columns.Add(new DataColumn("REQUEST_TIME", typeof(DateTime)));
            debugTable.Columns.Add(new DataColumn("LOADING", typeof(Boolean)));
            debugTable.Columns.Add(new DataColumn("URL", typeof(string)));
            debugTable.Columns.Add(new DataColumn("REQUEST", typeof(string)));
            debugTable.Columns.Add(new DataColumn("RESPONSE_TIME", typeof(DateTime)));
            debugTable.Columns.Add(new DataColumn("RESPONSE", typeof(string)));
            debugTable.Columns.Add(new DataColumn("STATUS_TEXT", typeof(string)));
            debugTable.Columns.Add(new DataColumn("STATUS", typeof(string)));
            debugTable.Columns.Add(new DataColumn("PROXY", typeof(string)));
            // HASH as primary key lets Rows.Find locate a request's row on each update.
            debugTable.PrimaryKey = new DataColumn[] { debugTable.Columns["HASH"] };
            itemHandler = new CommunicationDebugger.CommunicationDebuggerItemChangedHandler(ChangeItem);
            
            // The subscription is removed when the window closes; the IsHandleCreated check skips
            // updates until the handle exists.
            itemChangedSubscription = new CommunicationDebugger.CommunicationDebuggerItemChangedHandler(delegate(CommunicationDebugger.CommunicationDebuggerItem item)
            {
                // Invoke is synchronous, so the thread that raises the event waits until
                // ChangeItem has finished on the window thread.
                if (this.IsHandleCreated) this.Invoke(itemHandler, new object[] { item });                
            });
            // The event is static, so without the removal on close it would keep calling into this
            // closed form.
            CommunicationDebugger.CommunicationDebuggerItemChanged += itemChangedSubscription;
        }              

        private void CommunicationDebuggerWindow_Load(object sender, EventArgs e)
        {            
        }

        /// <summary>
        /// Rows and list items are both inserted at index 0, so a DataTable row index equals its
        /// ListView index; any change to one ordering must be made in both.
        /// </summary>
        private void ChangeItem(CommunicationDebugger.CommunicationDebuggerItem item)
        {
            // Rows.Find uses the HASH primary key, so each HASH maps to at most one row.
            DataRow row = debugTable.Rows.Find(item.HASH);
            if (row == null)
            {
                row = debugTable.NewRow();                
                row["HASH"] = item.HASH;
                row["URL"] = item.URL;
                // REQUEST_TIME is set once, when the item is first seen; RESPONSE_TIME stays
                // DBNull until an OK status arrives.
                row["REQUEST_TIME"] = DateTime.Now;
                row["STATUS_TEXT"] = "Loading...";
                row["LOADING"] = item.Loading;
                row["REQUEST"] = item.REQUEST;
                row["RESPONSE"] = item.RESPONSE;
                row["STATUS"] = item.STATUS;
                row["PROXY"] = item.PROXY;

                // The empty sub-items make sure SubItems[2] and [3] exist, because the update
                // branch writes to them by index.
                ListViewItem newItem = new ListViewItem();
                newItem.Text = "Loading...";
                newItem.SubItems.Add(item.URL);
                newItem.SubItems.Add("");
                newItem.SubItems.Add("");
                listView1.Items.Insert(0,newItem);
                debugTable.Rows.InsertAt(row,0);
            }
            else
            {
                // Depends on the matching insert order described above.
                int rowID = debugTable.Rows.IndexOf(row);
                ListViewItem listItem = listView1.Items[rowID];
                // For example, STATUS "200 OK" gives "OK" and "Error timeout" gives "Failed"; a
                // null STATUS leaves the text as it was, such as "Loading...".
                if (item.STATUS != null)                    
                    listItem.Text = item.STATUS.StartsWith("200") ? "OK" : "Failed";

                // Any update after the first marks the request column as Sent, whatever the
                // status.
                listItem.SubItems[2].Text = "Sent";
                // Each OK update overwrites RESPONSE_TIME with the current time, so it records the
                // last such update.
                if (item.STATUS != null && item.STATUS.Length > 0 && listItem.Text.Equals("OK"))
                {
                    listItem.SubItems[3].Text = "Received";
                    row["RESPONSE_TIME"] = DateTime.Now;
                }                    
                else
                {
                    // A row still showing "Loading..." leaves the response column empty.
                    if (listItem.Text.Equals("Failed"))
                    {
                        listItem.SubItems[3].Text = "Failed";
                    }
                }

                // STATUS_TEXT keeps "Loading..." until a STATUS arrives.
                row["STATUS_TEXT"] = listItem.Text;
                row["LOADING"] = item.Loading;
                row["REQUEST"] = item.REQUEST;
                row["RESPONSE"] = item.RESPONSE;
                row["STATUS"] = item.STATUS;
                row["PROXY"] = item.PROXY;

                // The detail pane is refreshed only when the changed row is the one selected.
                if (listView1.SelectedIndices.Count > 0)
                {
                    // MultiSelect is false, so there is at most one selected index.
                    int selID=listView1.SelectedIndices[0];
                    if (rowID.Equals(selID))
                        ChangeDetail(row);
                }
            }            
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when the selection is cleared, leaving no index to read.
            if (listView1.SelectedIndices.Count == 0) return;
            int i = listView1.SelectedIndices[0];
            // Uses the shared row/list index to find the backing row.
            DataRow row=debugTable.Rows[i];
            ChangeDetail(row);
        }

        private void ChangeDetail(DataRow Row)
        {            
            // Row fields that were never set hold DBNull, which formats as an empty string, so a
            // missing time prints as empty text.
            Common.StringBuilder str = new Common.StringBuilder("\n\n");
            str.AddString(String.Format("Status: {0}\nUrl: {1}",Row["STATUS_TEXT"],Row["URL"]));
            // Year format "yyy" prints at least three digits, e.g. 2024 prints as 2024.
            str.AddString(String.Format("Request:\nRequest-time: {0:dd.MM.yyy HH:mm:ss}\n{1}\n{2}", Row["REQUEST_TIME"], Row["REQUEST"], Row["PROXY"]));
            // The null test never fails on a DataRow value; DBNull.ToString() returns "", so the
            // length test is what skips the response section.
            if (Row["RESPONSE"] != null && Row["RESPONSE"].ToString().Length > 0)
            {
                str.AddString(String.Format("Response:\nStatus: {2}\nRequest-time: {0:dd.MM.yyy HH:mm:ss}\n{1}", Row["RESPONSE_TIME"], Row["RESPONSE"], Row["STATUS"]));                
            }
            // Replaces the whole pane text rather than appending to it.
            richTextBox1.Text = str.BuildString();
        }

        /// <summary>
        /// Clears the flag so the next Activate starts a new window thread.
        /// </summary>
        private void CommunicationDebuggerWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Uses the stored delegate instance; a new delegate built from the same anonymous
            // method would not match.
            CommunicationDebugger.CommunicationDebuggerItemChanged -= itemChangedSubscription;
            // With the flag cleared, the next Activate starts a new thread and builds a new window
            // instead of calling Invoke on this one.
            isShown = false;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }            
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// The ListView fills the space on the left and a 254-pixel panel with the read-only detail
        /// box is docked to the right; its four columns match the four cells that ChangeItem fills.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.LOADING = new System.Windows.Forms.ColumnHeader();
            this.URL = new System.Windows.Forms.ColumnHeader();
            this.REQUEST = new System.Windows.Forms.ColumnHeader();
            this.RESPONSE = new System.Windows.Forms.ColumnHeader();            
            this.panel1 = new System.Windows.Forms.Panel();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.LOADING,
            this.URL,
            this.REQUEST,
            this.RESPONSE});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Margin = new System.Windows.Forms.Padding(2);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(482, 370);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.LOADING.Text = "";
            this.LOADING.Width = 40;
            this.URL.Text = "URL";
            this.URL.Width = 300;
            this.REQUEST.Text = "REQUEST";
            this.REQUEST.Width = 150;
            this.RESPONSE.Text = "RESPONSE";
            this.RESPONSE.Width = 150;            
            this.panel1.Controls.Add(this.richTextBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(482, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(254, 370);
            this.panel1.TabIndex = 1;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Margin = new System.Windows.Forms.Padding(2);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(254, 370);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(736, 370);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "CommunicationDebuggerWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Network debug";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CommunicationDebuggerWindow_FormClosed);
            this.Load += new System.EventHandler(this.CommunicationDebuggerWindow_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    #endregion
    }
}
