/*
 * Copies edits from the active module's grids (IR, DPH, ZP or the dashboard) back into that
 * module's in-memory DataTables, then sets each row's DataRowState so the data adapters know what
 * to write. UpdateAllSubjectsInMemory handles the subject grid first and then calls
 * UpdateAllUctyInMemory for the account grid, which only the DPH and dashboard modules have.
 * Cell-enter handlers raise a per-module change flag. button3_Click reads that flag to decide
 * whether to ask before saving through the adapters. After saving, it checks the licence limit,
 * opens the module's import wizard and reloads all data with lockEventReload raised.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MdbDatabase;
using System.Reflection;
using Monitoring;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Xml.Xsl;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Monitoring.Adapters;
using Monitoring.WinForms.MonitoredSubjectsForms.ImportZP;
using Monitoring.WinForms.MonitoredSubjectsForms.Import;
using Monitoring.WinForms.MonitoredSubjectsForms.ImportDPH;
using Monitoring.WinForms.MonitoredSubjectsForms.ImportCentral;
using System.Xml.Serialization;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Main part of UI displaying all monitored subjects
    /// </summary>
    public partial class MonitoredSubjects : System.Windows.Forms.Form
    {
		/// <summary>
		/// Update all subjects in memory 
		/// </summary>
		void UpdateAllSubjectsInMemory()
		{
			//nejdriv ulozim subjekty

			DataGridViewRowCollection rows = null;
			// Kept next to rows because the NOTE_ loop below needs the grid's column names, not
			// just its rows.
			DataGridView dataGridView = null; //podle aktualniho modulu budu menit dataGridView1 nebo UCTY

			// CurrentModule must be one of these four; otherwise rows stays null and the foreach
			// below throws NullReferenceException.
			if (Module.CurrentModule == Module.ModuleType.IR)
			{
				rows = monitoredSubjectMIR1.dataGridView1.Rows;
				dataGridView = monitoredSubjectMIR1.dataGridView1;
			}
			else if (Module.CurrentModule == Module.ModuleType.DPH)
			{
				rows = monitoredSubjectDPH1.dataGridView1.Rows;
				dataGridView = monitoredSubjectDPH1.dataGridView1;
			}
			else if (Module.CurrentModule == Module.ModuleType.ZP)
			{
				rows = monitoredSubjectZP1.dataGridView1.Rows;
				dataGridView = monitoredSubjectZP1.dataGridView1;
			}
			else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
			{
				rows = monitoredSubjectCentral1.dataGridView1.Rows;
				dataGridView = monitoredSubjectCentral1.dataGridView1;
			}

			// Only grid rows with a STATE value are synced; a row whose STATE cell is null is
			// skipped and its DataRow is left untouched.
			foreach (DataGridViewRow row in rows)
			{
				if (row.Cells["STATE"].Value != null)
				{
					DataRow dataRow = null;

					// zjistím, zda je takové ID již v tabulce
					if (Module.CurrentModule == Module.ModuleType.IR)
					{
						// Rows.Find searches by the table's primary key, so each table needs one
						// set on ID or Find throws. Convert.ToInt32 turns a cell value of "15"
						// into 15, and a null cell into 0.
						dataRow = TableOfSubjectsMIR.Rows.Find(Convert.ToInt32(row.Cells["ID"].Value));
					}
					else if (Module.CurrentModule == Module.ModuleType.DPH)
					{
						dataRow = TableOfSubjectsDPH.Rows.Find(Convert.ToInt32(row.Cells["ID"].Value));
					}
					else if (Module.CurrentModule == Module.ModuleType.ZP)
					{
						dataRow = TableOfSubjectsZP.Rows.Find(Convert.ToInt32(row.Cells["ID"].Value));
					}
					else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
					{
						dataRow = TableOfSubjectsCentral.Rows.Find(Convert.ToInt32(row.Cells["ID"].Value));
					}

					bool bRowNew = false;

					// pokud neni, vytvorim nova
					if (dataRow == null)
					{
						bRowNew = true;

						if (Module.CurrentModule == Module.ModuleType.IR)
						{
							dataRow = TableOfSubjectsMIR.NewRow();
						}
						else if (Module.CurrentModule == Module.ModuleType.DPH)
						{
							dataRow = TableOfSubjectsDPH.NewRow();
						}
						else if (Module.CurrentModule == Module.ModuleType.ZP)
						{
							dataRow = TableOfSubjectsZP.NewRow();
						}
						else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
						{
							dataRow = TableOfSubjectsCentral.NewRow();
						}

						// An unmatched ID gives a fresh, detached row holding only the grid's ID;
						// it joins the table only in the ADDED branch below.
						dataRow["ID"] = Convert.ToInt32(row.Cells["ID"].Value);
					}
					//tady budu nastavovat data, IC je vzdycky - je to povinny fieldname
					if (row.Cells["IC"].Value != null)
					{
						// funkci ToString jsem dodatecne pridal kvuli funkci duplicit
						if (!dataRow["IC"].ToString().Equals(row.Cells["IC"].Value.ToString(), StringComparison.CurrentCulture))
						{
							// Every field below follows the same rule: copy only when the grid
							// cell is non-null and its text differs from the stored text.
							// Comparing by ToString makes an int 5 and a string "5" equal, and a
							// null cell never clears a stored value.
							dataRow["IC"] = row.Cells["IC"].Value;
						}
					}

					// DIC je vzdy uvedene v modulech DPH a Dashboard, z exceloveho souboru, v inicialnim modulu IR se DIC nenaplnuje
					if (Module.CurrentModule == Module.ModuleType.DPH || Module.CurrentModule == Module.ModuleType.DASHBOARD)
					{
						// In IR and ZP the DIC column is neither read nor written here.
						if (row.Cells["DIC"].Value != null)
						{
							// funkci ToString jsem dodatecne pridal kvuli funkci duplicit
							if (!dataRow["DIC"].ToString().Equals(row.Cells["DIC"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["DIC"] = row.Cells["DIC"].Value;
							}
						}
					}

					// NAZEV, ADRESA, USERSYS and POZNAMKA use the same non-null, text-differs rule
					// as IC.
					if (row.Cells["NAZEV"].Value != null)
					{
						if (!dataRow["NAZEV"].ToString().Equals(row.Cells["NAZEV"].Value.ToString(), StringComparison.CurrentCulture))
						{
							dataRow["NAZEV"] = row.Cells["NAZEV"].Value;
						}
					}

					if (row.Cells["ADRESA"].Value != null)
					{
						if (!dataRow["ADRESA"].ToString().Equals(row.Cells["ADRESA"].Value.ToString(), StringComparison.CurrentCulture))
						{
							dataRow["ADRESA"] = row.Cells["ADRESA"].Value;
						}

					}

					if (row.Cells["USERSYS"].Value != null)
					{
						if (!dataRow["USERSYS"].ToString().Equals(row.Cells["USERSYS"].Value.ToString(), StringComparison.CurrentCulture))
						{
							dataRow["USERSYS"] = row.Cells["USERSYS"].Value;
						}
					}

					if (row.Cells["POZNAMKA"].Value != null)
					{
						if (!dataRow["POZNAMKA"].ToString().Equals(row.Cells["POZNAMKA"].Value.ToString(), StringComparison.CurrentCulture))
						{
							dataRow["POZNAMKA"] = row.Cells["POZNAMKA"].Value;
						}
					}

					#region poznamky

					// Any grid column whose name starts with NOTE_ is synced by name, so a new
					// note column needs no code change. The DataTable must still have a column of
					// the same name, or the DataRow indexer throws ArgumentException.
					foreach (DataGridViewCell cell in row.Cells)
					{
						// u poznamek z nemam zjistenou preddefinovanou hodnotu v NOTE_ jeste nejsem schopen poznat co je nacitano z excelu a co je nacitano primo z databaze
						if (dataGridView.Columns[cell.ColumnIndex].Name.StartsWith("NOTE_"))
						{
							if (row.Cells[dataGridView.Columns[cell.ColumnIndex].Name].Value != null)
							{
								if (!dataRow[dataGridView.Columns[cell.ColumnIndex].Name].ToString().Equals(row.Cells[dataGridView.Columns[cell.ColumnIndex].Name].Value.ToString(), StringComparison.CurrentCulture))
								{
									dataRow[dataGridView.Columns[cell.ColumnIndex].Name] = row.Cells[dataGridView.Columns[cell.ColumnIndex].Name].Value;
								}
							}
						}
					}

					#endregion

					/*
					kazdopadne, pokud se bude aktualizovat verze programu musi se dat pozor na nastaveni ne extended verze - doplneni ID a nastaveni vsech poli na NULL u sloupcu RC, JMENO, PRIJMENI, DATUMNAROZENY, pokud tyto dva budou sloupce odstraneny z db, pak nemusim nastavovat nic
					*/

					if (Module.CurrentModule == Module.ModuleType.IR && AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
					{
						// These personal fields are synced only for IR in the FullDataExtended app
						// type; otherwise the DataRow keeps whatever it already held.
						if (row.Cells["RC"].Value != null)
						{
							if (!dataRow["RC"].ToString().Equals(row.Cells["RC"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["RC"] = row.Cells["RC"].Value;
							}
						}

						if (row.Cells["JMENO"].Value != null)
						{
							if (!dataRow["JMENO"].ToString().Equals(row.Cells["JMENO"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["JMENO"] = row.Cells["JMENO"].Value;
							}
						}

						if (row.Cells["PRIJMENI"].Value != null)
						{
							if (!dataRow["PRIJMENI"].ToString().Equals(row.Cells["PRIJMENI"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["PRIJMENI"] = row.Cells["PRIJMENI"].Value;
							}
						}

						if (row.Cells["DATUMNAROZENI"].Value != null)
						{
							if (!dataRow["DATUMNAROZENI"].ToString().Equals(row.Cells["DATUMNAROZENI"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["DATUMNAROZENI"] = row.Cells["DATUMNAROZENI"].Value;
							}
						}
					}

					// seznam monitorovani je mozne pouze s uzivatelskym uctem
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
					{
						// Unlike the fields above, SEZNAM, SKUPINA and STATE are assigned without
						// the null and equality checks, so a null grid cell is written through as
						// well.
						dataRow["SEZNAM"] = row.Cells["SEZNAM"].Value;
					}
					dataRow["SKUPINA"] = row.Cells["SKUPINA"].Value;
					dataRow["STATE"] = row.Cells["STATE"].Value;

					// pokud je row new, pridam, jinak nastavim jako modified
					if (row.Cells["STATE"].Value.ToString().Equals("ADDED", StringComparison.InvariantCultureIgnoreCase))
					{
						// The Contains guard matters when the ID was found earlier. That row
						// already belongs to the table, and adding it again would throw.
						if (Module.CurrentModule == Module.ModuleType.IR)
						{
							if (!TableOfSubjectsMIR.Rows.Contains(Convert.ToInt32(dataRow["ID"])))
							{
								TableOfSubjectsMIR.Rows.Add(dataRow);
							}
						}
						else if (Module.CurrentModule == Module.ModuleType.DPH)
						{
							if (!TableOfSubjectsDPH.Rows.Contains(Convert.ToInt32(dataRow["ID"])))
							{
								TableOfSubjectsDPH.Rows.Add(dataRow);
							}
						}
						else if (Module.CurrentModule == Module.ModuleType.ZP)
						{
							if (!TableOfSubjectsZP.Rows.Contains(Convert.ToInt32(dataRow["ID"])))
							{
								TableOfSubjectsZP.Rows.Add(dataRow);
							}
						}
						else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
						{
							if (!TableOfSubjectsCentral.Rows.Contains(Convert.ToInt32(dataRow["ID"])))
							{
								TableOfSubjectsCentral.Rows.Add(dataRow);
							}
						}
					}
					else if (row.Cells["STATE"].Value.ToString().Equals("EDITED", StringComparison.InvariantCultureIgnoreCase))
					{
						// SetModified only works on an Unchanged row, so AcceptChanges runs first.
						// The row ends up Modified, with its current values also as its originals,
						// so the adapter writes it as an update. A detached row from an unmatched
						// ID is skipped and discarded.
						if (dataRow.RowState != DataRowState.Detached)
							dataRow.AcceptChanges();
						if (dataRow.RowState != DataRowState.Detached)
							dataRow.SetModified();
					}
					else
					{
						// Any state other than ADDED or EDITED commits the row as Unchanged, so
						// adapter updates pass over it. A detached row here is discarded.
						if (dataRow.RowState != DataRowState.Detached)
							dataRow.AcceptChanges();
					}
				}
			}

			// Accounts are synced after subjects, so both tables are current before button3_Click
			// runs the adapters.
			UpdateAllUctyInMemory();
		}

		/// <summary>
		/// Update all uncty in memory
		/// </summary>
		void UpdateAllUctyInMemory()
		{
			//ulozim ucty

			DataGridViewRowCollection rows = null;

			// Only DPH and the dashboard have an account grid. For IR and ZP rows stays null, and
			// the check below skips the loop entirely.
			if (Module.CurrentModule == Module.ModuleType.DPH)
			{
				rows = monitoredSubjectDPH1.dataGridView2.Rows;
			}
			else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
			{
				rows = monitoredSubjectCentral1.dataGridView2.Rows;
			}

			if (Module.CurrentModule == Module.ModuleType.DPH
				|| Module.CurrentModule == Module.ModuleType.DASHBOARD)
			{
				foreach (DataGridViewRow row in rows)
				{
					// Account rows without a STATEUCTY value are skipped, mirroring the STATE rule
					// for subjects.
					if (row.Cells["STATEUCTY"].Value != null)
					{
						DataRow dataRow = null;

						// zjistím, zda je takové ID již v tabulce
						if (Module.CurrentModule == Module.ModuleType.DPH)
						{
							// The grid's ID_UCTY column maps to the ID primary key of the accounts
							// table; a null cell becomes 0.
							dataRow = TableOfSubjectsDPHUcty.Rows.Find(Convert.ToInt32(row.Cells["ID_UCTY"].Value));
						}
						else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
						{
							dataRow = TableOfSubjectsCentralUcty.Rows.Find(Convert.ToInt32(row.Cells["ID_UCTY"].Value));
						}

						bool bRowNew = false;

						// pokud neni, vytvorim nova
						if (dataRow == null)
						{
							bRowNew = true;

							if (Module.CurrentModule == Module.ModuleType.DPH)
								dataRow = TableOfSubjectsDPHUcty.NewRow();
							else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
								dataRow = TableOfSubjectsCentralUcty.NewRow();

							dataRow["ID"] = Convert.ToInt32(row.Cells["ID_UCTY"].Value);
							// Only a newly created account row takes ID_SUBJEKTU from the grid; an
							// existing row keeps its stored parent subject.
							dataRow["ID_SUBJEKTU"] = Convert.ToInt32(row.Cells["ID_SUBJEKTU"].Value);
						}

						// UCET and IBAN, like the fields below, are copied only when the cell is
						// non-null and its text differs.
						if (row.Cells["UCET"].Value != null)
						{
							if (!dataRow["UCET"].ToString().Equals(row.Cells["UCET"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["UCET"] = row.Cells["UCET"].Value;
							}
						}

						if (row.Cells["IBAN"].Value != null)
						{
							if (!dataRow["IBAN"].ToString().Equals(row.Cells["IBAN"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["IBAN"] = row.Cells["IBAN"].Value;
							}
						}

						// predcisli , cislo a kodbanky se nactou pouze ve full verzi, v extended ne
						if (row.Cells["PREDCISLI"].Value != null)
						{
							if (!dataRow["PREDCISLI"].ToString().Equals(row.Cells["PREDCISLI"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["PREDCISLI"] = row.Cells["PREDCISLI"].Value;
							}
						}

						if (row.Cells["CISLO"].Value != null)
						{
							if (!dataRow["CISLO"].ToString().Equals(row.Cells["CISLO"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["CISLO"] = row.Cells["CISLO"].Value;
							}
						}

						if (row.Cells["KODBANKY"].Value != null)
						{
							if (!dataRow["KODBANKY"].ToString().Equals(row.Cells["KODBANKY"].Value.ToString(), StringComparison.CurrentCulture))
							{
								dataRow["KODBANKY"] = row.Cells["KODBANKY"].Value;
							}
						}

						// STATEUCTY is written without checks, like STATE for subjects.
						dataRow["STATEUCTY"] = row.Cells["STATEUCTY"].Value;

						// pokud je row new, pridam, jinak nastavim jako modified
						if (row.Cells["STATEUCTY"].Value.ToString().Equals("ADDED", StringComparison.InvariantCultureIgnoreCase))
						{
							if (Module.CurrentModule == Module.ModuleType.DPH)
							{
								// The guard stops an account row that is already in the table from
								// being added a second time.
								if (!TableOfSubjectsDPHUcty.Rows.Contains(Convert.ToInt32(dataRow["ID"])))
								{
									TableOfSubjectsDPHUcty.Rows.Add(dataRow);
								}
							}
							else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
							{
								if (!TableOfSubjectsCentralUcty.Rows.Contains(Convert.ToInt32(dataRow["ID"])))
								{
									TableOfSubjectsCentralUcty.Rows.Add(dataRow);
								}
							}
						}
						else if (row.Cells["STATEUCTY"].Value.ToString().Equals("EDITED", StringComparison.InvariantCultureIgnoreCase))
						{
							// As for the subject rows, an EDITED account whose ID_UCTY is not in
							// the table gets a new detached row here, and both calls are skipped,
							// because on a detached row they would throw.
							if (dataRow.RowState != DataRowState.Detached)
							{
								dataRow.AcceptChanges();
								dataRow.SetModified();
							}
						}
						else
						{
							// Other states commit the row as Unchanged, so the accounts adapter
							// skips it.
							dataRow.AcceptChanges();
						}
					}
				}
			}
		}

		/// <summary>
		/// Event, data grid view 1 cell enter
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Merely entering a cell raises the active module's flag, even with no edit. From then
			// on button3_Click treats the module as changed and asks before saving.
			if (Module.CurrentModule == Module.ModuleType.IR)
			{
				Zmena = true;
			}
			else if (Module.CurrentModule == Module.ModuleType.DPH)
			{
				ZmenaDPH = true;
			}
			else if (Module.CurrentModule == Module.ModuleType.ZP)
			{
				ZmenaZP = true;
			}
			else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
			{
				ZmenaCentral = true;
			}
		}

		/// <summary>
		/// Event, data grid view 2 cell enter
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGridView2_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Only DPH and the dashboard have an account grid. button3_Click reads only the
			// subject flags, not these two.
			if (Module.CurrentModule == Module.ModuleType.DPH)
				ZmenaDPHUcty = true;
			else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
				ZmenaCentralUcty = true;
		}

		private void dataGridView1_KeyUp(object sender, KeyEventArgs e)
		{
		}

		private void dataGridView2_KeyUp(object sender, KeyEventArgs e)
		{
		}

		private void button3_Click(object sender, EventArgs e)
		{
			bool bUpdated = false;

			//formulářem se mohou pohybovat i jiní uživatelé, není tedy možné kontrola zdali se nachází změny

			bool bZmena = false;

			// Exactly one branch matches the active module. For any other module bZmena stays
			// false, and the save runs without a prompt.
			if (Module.CurrentModule == Module.ModuleType.IR)
			{
				bZmena = Zmena;
			}
			else if (Module.CurrentModule == Module.ModuleType.DPH)
			{
				bZmena = ZmenaDPH;
			}

			if (Module.CurrentModule == Module.ModuleType.ZP)
			{
				bZmena = ZmenaZP;
			}

			if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
			{
				bZmena = ZmenaCentral;
			}

			if (bZmena) // pokud byl soubor změněn

			{
				{
					// Answering No leaves bUpdated false, so nothing is saved, no wizard opens and
					// no reload happens.
					if (MessageBox.Show(this, "Některé položky byly změněny. Před importem musejí být nejdříve uloženy. Chcete pokračovat k importu?\n\nPo stisknutí tlačítka \"Ano\" budou změny automaticky uloženy.", "Monitoring insolvenčního rejstříku", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
					{
						Update();

						// The IR, DPH and ZP adapters are all saved, whichever module is active;
						// no dashboard adapter is called here.
						adapterSledIdent.Update();
						adapterDBSledIdent.Update();
						adapterSledIdentDPH.Update();
						adapterDBSledIdentDPH.Update();
						adapterDBUctySledIdentDPH.Update();

						adapterSledIdentZP.Update();
						adapterDBSledIdentZP.Update();

						// Only the active module's flag is cleared; the other modules keep theirs.
						if (Module.CurrentModule == Module.ModuleType.IR)
						{
							Zmena = false;
						}
						else if (Module.CurrentModule == Module.ModuleType.DPH)
						{
							ZmenaDPH = false;
						}
						else if (Module.CurrentModule == Module.ModuleType.ZP)
						{
							ZmenaZP = false;
						}
						else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
						{
							ZmenaCentral = false;
						}

						// nastavim uspesnost - pro pokracovani dialogu
						bUpdated = true;
					}
				}
			}
			else
			{

				//je volano změna stavu, toto je potřebné pouze pro uložení stavu, ale ne pro odeslání sledování

				Update();

				//ulozeni vystupu pri zmene starych zaznamu ve vyberu
				adapterSledIdent.Update();
				// Same saving sequence as the prompted branch, but without asking. The active
				// module's flag is already false here, so it is not reset.
				adapterDBSledIdent.Update();
				adapterSledIdentDPH.Update();
				adapterDBSledIdentDPH.Update();
				adapterDBUctySledIdentDPH.Update();

				adapterSledIdentZP.Update();
				adapterDBSledIdentZP.Update();

				// nastavim uspesnost - pro pokracovani dialogu
				bUpdated = true;
			}

			if (bUpdated)
			{
				if (Module.CurrentModule == Module.ModuleType.IR)
				{
					// Example: with MirMaximumIdentifiers at 100, a table of 100 rows gives 100 >=
					// 100 and the import is refused, while 99 rows opens the wizard.
					if (TableOfSubjectsMIR.Rows.Count >= Licences.MirMaximumIdentifiers)
					{
						MessageBox.Show(this, "Maximální počet identifikátorů byl dosažen, nelze přidat další.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else
					{
						if (Licences.MirMaximumIdentifiers > 0)
						{
							// The wizard is modal, so the reload calls below run only after it
							// closes.
							ImportWizard iw = new ImportWizard();
							iw.ShowDialog(this);
							LoadAllSubjects();

							// IR rebuilds its table from ir_user and ir_group straight after the
							// wizard. The common reload below then calls LoadAllSubjects a second
							// time.
							UpdateTableOfSubjects(ir_user, ir_group, Module.ModuleType.IR); //nahraji zdrojova data do tabulky
						}
						else
						{
							MessageBox.Show("Nemáte dostatečný Maximální počet identifikátorů", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
				}
				else if (Module.CurrentModule == Module.ModuleType.DPH)
				{
					// The DPH check uses the MDPHMaximumIdentifiers limit with the same >= rule as
					// IR.
					if (TableOfSubjectsDPH.Rows.Count >= Licences.MDPHMaximumIdentifiers)
					{
						MessageBox.Show(this, "Maximální počet identifikátorů byl dosažen, nelze přidat další.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else
					{
						if (Licences.MDPHMaximumIdentifiers > 0)
						{
							ImportWizardDPH iw = new ImportWizardDPH();
							iw.ShowDialog(this);
						}
						else
						{
							MessageBox.Show("Nemáte dostatečný Maximální počet identifikátorů", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}

				}
				else if (Module.CurrentModule == Module.ModuleType.ZP)
				{
					// The ZP check uses MZPMaximumIdentifiers with the same >= rule.
					if (TableOfSubjectsZP.Rows.Count >= Licences.MZPMaximumIdentifiers)
					{
						MessageBox.Show(this, "Maximální počet identifikátorů byl dosažen, nelze přidat další.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else
					{
						if (Licences.MZPMaximumIdentifiers > 0)
						{
							ImportWizardZP iw = new ImportWizardZP();
							iw.ShowDialog(this);
						}
						else
						{
							MessageBox.Show("Nemáte dostatečný Maximální počet identifikátorů", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
				}
				else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
				{
					// The dashboard wizard opens with no licence limit check.
					ImportWizardCentral iw = new ImportWizardCentral();
					iw.ShowDialog(this);
				}

				//nehodila mi se aktualni ucty po importu intuitivni reseni uplne nahrat vsechno znovu
				lockEventReload = true;

				// The full reload runs after any wizard with lockEventReload raised: subjects
				// first, then users or groups, then reloadDataFromMemory.
				LoadAllSubjects();
				//pokud ma uzivatel ucet, pak nactu uzivatele v databazi, jinak spoustim skupiny
				if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
				{
					// With an account system the users for the active module are reloaded; without
					// one, the groups are.
					UpdateUsers(Module.CurrentModule);
				}
				else
				{
					UpdateGroups("1", Module.CurrentModule);
				}
				reloadDataFromMemory();

				// The flag is lowered only after reloadDataFromMemory has returned.
				lockEventReload = false;
			}
		}

		private void ImportForm1_Finished()
		{
			// Rebuilds the IR table with empty user and group arguments, unlike button3_Click,
			// which passes ir_user and ir_group.
			UpdateTableOfSubjects("", "", Module.ModuleType.IR);
		}
	}

}
