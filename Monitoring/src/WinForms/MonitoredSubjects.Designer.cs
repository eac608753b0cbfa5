using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Monitoring.Adapters;
using Monitoring.Databases;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.WinForms.MonitoredSubjectsForms;
using Monitoring.WinForms.MonitoredSubjectsForms.Export;
using Monitoring.WinForms.MonitoringTabView;

namespace Monitoring.WinForms
	{
	/// <summary>
	/// Okno pro editaci seznamu kontrolovaných subjektů
	/// </summary>
	public partial class MonitoredSubjects:Form
		{

		#region GUI události

		#region Nastavení využití položky pro přiřazení IR v DB



		/// <summary>
		/// Each checkbox handler writes one COMPARE_* flag of the selected group straight to
		/// SKUPINY. Groups row index is SelectedIndex - 1, so combo item 0 is not a group;
		/// selecting it would give index -1.
		/// </summary>
		private void checkBox1_CheckedChanged(object sender,EventArgs e)
			{
			// resetingCompare suppresses the write while the form itself sets the checkboxes for a
			// newly selected group, so loading a group does not rewrite its flags.
			if(Module.CurrentModule == Module.ModuleType.IR && !resetingCompare)
				{
				//Změna kontroly existence firmy
				MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINY SET COMPARE_NAZEV = {0} WHERE ID = {1}",monitoredSubjectMIR1.checkBox1.Checked ? 1 : 0,Groups.Rows[monitoredSubjectMIR1.comboBox1.SelectedIndex - 1].ItemArray[0]),SledovaneSubjektyDB.Path,SledovaneSubjektyDB.Password);
				}
			}

		private void checkBox2_CheckedChanged(object sender,EventArgs e)
			{
			if(Module.CurrentModule == Module.ModuleType.IR && !resetingCompare)
				{
					MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINY SET COMPARE_JMENO = {0} WHERE ID = {1}",monitoredSubjectMIR1.checkBox2.Checked ? 1 : 0,Groups.Rows[monitoredSubjectMIR1.comboBox1.SelectedIndex - 1].ItemArray[0]),SledovaneSubjektyDB.Path,SledovaneSubjektyDB.Password);
				}
			}

		private void checkBox3_CheckedChanged(object sender,EventArgs e)
			{
			if(Module.CurrentModule == Module.ModuleType.IR && !resetingCompare)
				{
					MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINY SET COMPARE_PRIJMENI = {0} WHERE ID = {1}",monitoredSubjectMIR1.checkBox3.Checked ? 1 : 0,Groups.Rows[monitoredSubjectMIR1.comboBox1.SelectedIndex - 1].ItemArray[0]),SledovaneSubjektyDB.Path,SledovaneSubjektyDB.Password);
				}
			}


		private void checkBox4_CheckedChanged(object sender,EventArgs e)
			{
			if(Module.CurrentModule == Module.ModuleType.IR && !resetingCompare)
				{
					MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINY SET COMPARE_IC = {0} WHERE ID = {1}",monitoredSubjectMIR1.checkBox4.Checked ? 1 : 0,Groups.Rows[monitoredSubjectMIR1.comboBox1.SelectedIndex - 1].ItemArray[0]),SledovaneSubjektyDB.Path,SledovaneSubjektyDB.Password);
				}
			}

		private void checkBox5_CheckedChanged(object sender,EventArgs e)
			{
			if(Module.CurrentModule == Module.ModuleType.IR && !resetingCompare)
				{
				//Změna kontroly rodného čísla
				MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINY SET COMPARE_RC = {0} WHERE ID = {1}",monitoredSubjectMIR1.checkBox5.Checked ? 1 : 0,Groups.Rows[monitoredSubjectMIR1.comboBox1.SelectedIndex - 1].ItemArray[0]),SledovaneSubjektyDB.Path,SledovaneSubjektyDB.Password);
				}
			}

		private void checkBox6_CheckedChanged(object sender,EventArgs e)
			{
			if((Module.CurrentModule == Module.ModuleType.IR) && !this.resetingCompare)
				{
					MdbClient.ExecuteNonQuery(string.Format("UPDATE SKUPINY SET COMPARE_DATUMNAROZENI = {0} WHERE ID = {1}",monitoredSubjectMIR1.checkBox6.Checked ? 1 : 0,Groups.Rows[monitoredSubjectMIR1.comboBox1.SelectedIndex - 1].ItemArray[0]),SledovaneSubjektyDB.Path,SledovaneSubjektyDB.Password);
				}
			}

		#endregion

		private void tabView1_TabChanged(string TabName,TabViewChangedEventArgs e)
			{
			// && binds tighter than ||, so each tab name is paired with its own licence; a tab
			// without a licence, including "ALL", is never blocked here.
			if(TabName.Equals("IR") && !Licences.MirLicence || TabName.Equals("DPH") && !Licences.MDPHLicence || TabName.Equals("ZP") && !Licences.MZPLicence)
				{
				string ModuleName = "";

				switch(TabName)
					{
					case "IR":
						ModuleName = "Monitoring insolvenčního rejstříku";
						break;
					case "DPH":
						ModuleName = "Monitoring nespolehlivých plátců DPH";
						break;
					case "ZP":
						ModuleName = "Monitoring dlužníků zdravotních pojišťoven";
						break;
					}

				// Cancelling keeps the previous tab and its containers visible, and
				// Module.CurrentModule unchanged.
				e.Cancel = true;

				MessageBox.Show(string.Format("Licence modulu {0} zatím nebyla aktivována. Nelze zobrazit správů identifikátorů.\n\n" +
					"Licenci aktivujte v hlavním okně nebo v sekci 'Údaje o účtu' nebo kontaktujte společnost syleLin.",ModuleName),
					"Monitoring obchodních partnerů",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
			else
				{
				if(TabName.Equals("IR"))
					{
					DPH_Container.Hide();
					ZP_Container.Hide();
					IR_Container.Show();
                    this.CENTRAL_Container.Hide();

					// All four containers sit side by side in the designer (x = 0, 200, 400, 600);
					// the shown one is moved to the origin so it takes the visible place.
					IR_Container.Location = new Point(0,0);

					// Module.CurrentModule decides which table the checkbox, group-settings and
					// export handlers use, so it must change together with the visible container.
					Module.CurrentModule = Module.ModuleType.IR;
					}

				else if(TabName.Equals("DPH"))
					{
					IR_Container.Hide();
					ZP_Container.Hide();
					DPH_Container.Show();
                    this.CENTRAL_Container.Hide();

					DPH_Container.Location = new Point(0,0);

					Module.CurrentModule = Module.ModuleType.DPH;
					}

				else if(TabName.Equals("ZP"))
					{
					IR_Container.Hide();
					DPH_Container.Hide();
					ZP_Container.Show();
                    this.CENTRAL_Container.Hide();

					ZP_Container.Location = new Point(0,0);

					Module.CurrentModule = Module.ModuleType.ZP;
					}
                else if (TabName.Equals("ALL"))
                {
                    IR_Container.Hide();
                    DPH_Container.Hide();
                    ZP_Container.Hide();
                    this.CENTRAL_Container.Show();

                    CENTRAL_Container.Location = new Point(0, 0);

                    Module.CurrentModule = Module.ModuleType.DASHBOARD;
                }
			}
		}

		#region Další nastavení modulů

		private void Central_GroupSettings_LinkClicked(object sender,EventArgs e)
			{
				DatabaseResult res = null;

				if (Module.CurrentModule==Module.ModuleType.IR)
				{
                    res = DBMonitoring.SledovaneSubjekty.Execute("SELECT SKUPINA FROM ImportFromCentralGroups");
                } else if(Module.CurrentModule == Module.ModuleType.DPH)
				{
                    res=DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT SKUPINA FROM ImportFromCentralGroupsDPH");
                } else if(Module.CurrentModule == Module.ModuleType.ZP)
				{
                    res = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT SKUPINA FROM ImportFromCentralGroupsZP");
                }

                // res stays null when the current module is DASHBOARD or any other value, so this
                // check then throws.
                if(res.State==DatabaseResult.StateEnum.Failed)
				{
					MessageBox.Show(this,"Nelze načíst skupiny. Chyba: " + res.Exception.Message + res.Exception.StackTrace,"Monitoring obchodních partnerů",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}

				DataTable ImportGroups=(DataTable)res.Result;
				// The key on SKUPINA lets Rows.Find below look up rows that are marked deleted.
				ImportGroups.PrimaryKey=new DataColumn[] {ImportGroups.Columns["SKUPINA"]};

				List<int> OldActivatedGroups=new List<int>();

				foreach(DataRow row in ImportGroups.Rows)
					{
					OldActivatedGroups.Add(Convert.ToInt32(row["SKUPINA"]));
					// Every existing row is marked deleted first; rows for groups still chosen are
					// revived below, so only unchosen groups are removed on update.
					row.Delete();
					}

				// The dialog always receives DASHBOARD as module type, with the currently stored
				// groups preselected.
				ImportFromGroupSettings GroupSetting=new ImportFromGroupSettings(Module.ModuleType.DASHBOARD,OldActivatedGroups);
				if(GroupSetting.ShowDialog(this)==DialogResult.OK)
				{
					foreach(int i in GroupSetting.ActivatedGroups)
					{
						DataRow NewRow=ImportGroups.Rows.Find(i);

						if(NewRow==null)
						{
							// A group not stored before becomes an Added row, which the adapter
							// inserts.
							NewRow=ImportGroups.NewRow();
							NewRow["SKUPINA"]=i;
							ImportGroups.Rows.Add(NewRow);
						}
						else
						{
							// AcceptChanges on a Deleted row removes it from the table instead of
							// reviving it, so no DELETE is sent for that group.
							NewRow.AcceptChanges();
						}
					}


					string TableName="";
					MonitoringDatabaseHandler db=null;

				if(Module.CurrentModule==Module.ModuleType.IR)
				{
						TableName="ImportFromCentralGroups";

						db=DBMonitoring.SledovaneSubjekty;
				} else if(Module.CurrentModule==Module.ModuleType.DPH)
				{
						TableName="ImportFromCentralGroupsDPH";

						db=DBMonitoring.SledovaneSubjektyDPH;
				} else if(Module.CurrentModule==Module.ModuleType.ZP)
				{
						TableName="ImportFromCentralGroupsZP";

						db=DBMonitoring.SledovaneSubjektyZP;
					}

					ImportFromAnotherModuleAdapter adapter=new ImportFromAnotherModuleAdapter(db,TableName);

					// Update sends only the pending changes: inserts for new groups and deletes
					// for groups left unchosen.
					adapter.Update(ImportGroups);
					adapter.Close();
				}
			}

		#endregion
		#endregion

		#region Export

		private void ExportSubjects(object sender,EventArgs e)
			{
			DialogResult TypeResult=DialogResult.None;

			saveFileDialog1.FileName=String.Empty;
			saveFileDialog1.Filter="CSV Soubor (*.csv)|*.csv|XML Soubor (*.xml)|*.xml";
			TypeResult=saveFileDialog1.ShowDialog(this);

			if(TypeResult==DialogResult.OK)
				{
				if(File.Exists(saveFileDialog1.FileName))
				{
					// An existing file is removed before saving, so the export never appends to
					// old content.
					File.Delete(saveFileDialog1.FileName);
				}

					ExportSubjects Export=new ExportSubjects(Module.CurrentModule);

					// The extension, not the dialog's filter index, picks the format; ".xls" and
					// ".ods" are reachable only by typing them, and any other extension saves
					// nothing before the dialog is shown.
					string Export_Type=Path.GetExtension(saveFileDialog1.FileName);

					switch(Export_Type.ToLower())
					{
						case ".csv":
							// Second argument true is passed to SaveCSV for every CSV export.
							Export.SaveCSV(saveFileDialog1.FileName,true);
							break;
						case ".xml":
						Export.SaveXML(saveFileDialog1.FileName);
							break;
						case ".xls":
						Export.SaveXLS(saveFileDialog1.FileName);
							break;
						case ".ods":
						Export.SaveODS(saveFileDialog1.FileName);
							break;
					}

				Export.ShowDialog(this);
				Export.Dispose();
				// Re-registers the already disposed form for finalization.
				GC.ReRegisterForFinalize(Export);
				}
			}

		#endregion

		#region Winforms Designer
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitoredSubjects));
				this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
				this.panel12 = new System.Windows.Forms.Panel();
				this.CENTRAL_Container = new System.Windows.Forms.Panel();
				this.ZP_Container = new System.Windows.Forms.Panel();
				this.DPH_Container = new System.Windows.Forms.Panel();
				this.IR_Container = new System.Windows.Forms.Panel();
				this.panel20 = new System.Windows.Forms.Panel();
				this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
				this.monitoredSubjectCentral1 = new Monitoring.WinForms.MonitoredSubjectCentral();
				this.monitoredSubjectZP1 = new Monitoring.WinForms.MonitoredSubjectZP();
				this.monitoredSubjectDPH1 = new Monitoring.WinForms.MonitoredSubjectDPH();
				this.monitoredSubjectMIR1 = new Monitoring.WinForms.MonitoredSubjectMIR();
				this.mopAddressBookTabView1 = new Monitoring.WinForms.MonitoringTabView.MOPAddressBookTabView();
				this.panel12.SuspendLayout();
				this.CENTRAL_Container.SuspendLayout();
				this.ZP_Container.SuspendLayout();
				this.DPH_Container.SuspendLayout();
				this.IR_Container.SuspendLayout();
				this.panel20.SuspendLayout();
				this.SuspendLayout();
				// 
				// panel12
				// 
				this.panel12.Controls.Add(this.CENTRAL_Container);
				this.panel12.Controls.Add(this.ZP_Container);
				this.panel12.Controls.Add(this.DPH_Container);
				this.panel12.Controls.Add(this.IR_Container);
				this.panel12.Dock = System.Windows.Forms.DockStyle.Fill;
				this.panel12.Location = new System.Drawing.Point(0, 40);
				this.panel12.Name = "panel12";
				this.panel12.Size = new System.Drawing.Size(884, 622);
				this.panel12.TabIndex = 7;
				this.panel12.Resize += new System.EventHandler(this.panel12_Resize);
				// 
				// CENTRAL_Container
				// 
				this.CENTRAL_Container.Controls.Add(this.monitoredSubjectCentral1);
				this.CENTRAL_Container.Location = new System.Drawing.Point(0, 0);
				this.CENTRAL_Container.Name = "CENTRAL_Container";
				this.CENTRAL_Container.Size = new System.Drawing.Size(200, 500);
				this.CENTRAL_Container.TabIndex = 8;
				// 
				// ZP_Container
				// 
				this.ZP_Container.Controls.Add(this.monitoredSubjectZP1);
				this.ZP_Container.Location = new System.Drawing.Point(600, 0);
				this.ZP_Container.Name = "ZP_Container";
				this.ZP_Container.Size = new System.Drawing.Size(200, 536);
				this.ZP_Container.TabIndex = 7;
				// 
				// DPH_Container
				// 
				this.DPH_Container.Controls.Add(this.monitoredSubjectDPH1);
				this.DPH_Container.Font = new System.Drawing.Font("Arial", 9F);
				this.DPH_Container.Location = new System.Drawing.Point(400, 0);
				this.DPH_Container.Name = "DPH_Container";
				this.DPH_Container.Size = new System.Drawing.Size(200, 536);
				this.DPH_Container.TabIndex = 6;
				// 
				// IR_Container
				// 
				this.IR_Container.Controls.Add(this.monitoredSubjectMIR1);
				this.IR_Container.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
				this.IR_Container.Location = new System.Drawing.Point(200, 0);
				this.IR_Container.Name = "IR_Container";
				this.IR_Container.Size = new System.Drawing.Size(200, 500);
				this.IR_Container.TabIndex = 5;
				// 
				// panel20
				// 
				this.panel20.Controls.Add(this.mopAddressBookTabView1);
				this.panel20.Dock = System.Windows.Forms.DockStyle.Top;
				this.panel20.Location = new System.Drawing.Point(0, 0);
				this.panel20.Name = "panel20";
				this.panel20.Size = new System.Drawing.Size(884, 40);
				this.panel20.TabIndex = 8;
				// 
				// monitoredSubjectCentral1
				// 
				this.monitoredSubjectCentral1.BackColor = System.Drawing.Color.White;
				this.monitoredSubjectCentral1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.monitoredSubjectCentral1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
				this.monitoredSubjectCentral1.Location = new System.Drawing.Point(0, 0);
				this.monitoredSubjectCentral1.Margin = new System.Windows.Forms.Padding(4);
				this.monitoredSubjectCentral1.Name = "monitoredSubjectCentral1";
				this.monitoredSubjectCentral1.Size = new System.Drawing.Size(200, 500);
				this.monitoredSubjectCentral1.TabIndex = 0;
				// 
				// monitoredSubjectZP1
				// 
				this.monitoredSubjectZP1.BackColor = System.Drawing.Color.White;
				this.monitoredSubjectZP1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.monitoredSubjectZP1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
				this.monitoredSubjectZP1.Location = new System.Drawing.Point(0, 0);
				this.monitoredSubjectZP1.Margin = new System.Windows.Forms.Padding(4);
				this.monitoredSubjectZP1.Name = "monitoredSubjectZP1";
				this.monitoredSubjectZP1.Size = new System.Drawing.Size(200, 536);
				this.monitoredSubjectZP1.TabIndex = 0;
				// 
				// monitoredSubjectDPH1
				// 
				this.monitoredSubjectDPH1.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
				this.monitoredSubjectDPH1.BackColor = System.Drawing.Color.White;
				this.monitoredSubjectDPH1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.monitoredSubjectDPH1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
				this.monitoredSubjectDPH1.Location = new System.Drawing.Point(0, 0);
				this.monitoredSubjectDPH1.Margin = new System.Windows.Forms.Padding(4);
				this.monitoredSubjectDPH1.Name = "monitoredSubjectDPH1";
				this.monitoredSubjectDPH1.Size = new System.Drawing.Size(200, 536);
				this.monitoredSubjectDPH1.TabIndex = 0;
				// 
				// monitoredSubjectMIR1
				// 
				this.monitoredSubjectMIR1.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
				this.monitoredSubjectMIR1.BackColor = System.Drawing.Color.Transparent;
				this.monitoredSubjectMIR1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.monitoredSubjectMIR1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
				this.monitoredSubjectMIR1.Location = new System.Drawing.Point(0, 0);
				this.monitoredSubjectMIR1.Margin = new System.Windows.Forms.Padding(4);
				this.monitoredSubjectMIR1.Name = "monitoredSubjectMIR1";
				this.monitoredSubjectMIR1.Size = new System.Drawing.Size(200, 500);
				this.monitoredSubjectMIR1.TabIndex = 0;
				// 
				// mopAddressBookTabView1
				// 
				this.mopAddressBookTabView1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.mopAddressBookTabView1.Location = new System.Drawing.Point(0, 0);
				this.mopAddressBookTabView1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
				this.mopAddressBookTabView1.Name = "mopAddressBookTabView1";
				this.mopAddressBookTabView1.Size = new System.Drawing.Size(884, 40);
				this.mopAddressBookTabView1.TabIndex = 0;
				// 
				// MonitoredSubjects
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.BackColor = System.Drawing.Color.White;
				this.ClientSize = new System.Drawing.Size(884, 662);
				this.Controls.Add(this.panel12);
				this.Controls.Add(this.panel20);
				this.Font = new System.Drawing.Font("Arial", 10.25F);
				this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
				this.Margin = new System.Windows.Forms.Padding(4);
				this.MinimumSize = new System.Drawing.Size(900, 700);
				this.Name = "MonitoredSubjects";
				this.ShowInTaskbar = false;
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
				this.Text = "Monitoring obchodních partnerů - Monitorované subjekty";
				this.Load += new System.EventHandler(this.MonitoredSubjects_Load);
				this.panel12.ResumeLayout(false);
				this.CENTRAL_Container.ResumeLayout(false);
				this.ZP_Container.ResumeLayout(false);
				this.DPH_Container.ResumeLayout(false);
				this.IR_Container.ResumeLayout(false);
				this.panel20.ResumeLayout(false);
				this.ResumeLayout(false);
			}
		#endregion
		#endregion
	}
	}
