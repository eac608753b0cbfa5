/*
 * Rebuilds the DPH subject data by sending it through a CSV file. It first exports the current
 * subjects to a timestamped file in the backup folder. It then empties the results, the result
 * subjects and accounts, the monitored subjects, the export identifier tables and the LAST_ID
 * counters in the config database. Finally it reads the file back with ImportOfSubjectsDPH, passes
 * each row to its ImportAdapter, calls Update, deletes the file and reports success. Each delete
 * runs only when the one before it succeeded, and the first failure is shown in a message box.
 */
using System;
using System.Collections.Generic;

using Monitoring.WinForms.MonitoredSubjectsForms.Export;
using System.Data;
using System.Windows.Forms;
using System.IO;

namespace Monitoring.ImportOfSubjects
{
    /// <summary>
    /// Opravy subjektů
    /// </summary>
    public class RepairSubjects
    {

        /// <summary>
        /// Spuštění
        /// </summary>
        public static void Run()
        {
            //Vyexportování subjketů
            string path = System.IO.Path.Combine(ApplicationFolders.CommonApplicationData.Backup, string.Format("ExportSubjectsTemp_{0:yyyMMdd_HHmmss}.csv", DateTime.Now));
            // The export is written before anything is deleted; the re-import below reads only
            // this file.
            ExportSubjects expSubjects = new ExportSubjects(Module.ModuleType.DPH);
            expSubjects.SaveCSV(path, false);

            DatabaseResult qr;

            //Smazání výsledků monitoringu
            qr = MdbClient.ExecuteNonQuery("DELETE FROM VysledkyDPH", Databases.VysledkyDPH.VysledkyDPH.Path, Databases.VysledkyDPH.VysledkyDPH.Password);
            // The first four steps check for Sucess, so any other state counts as failure; the
            // later steps check only for Error.
            if (qr.State == DatabaseResult.StateEnum.Sucess)
            {
                
                //Smazání subjektů z databáze výsledků
                qr = MdbClient.ExecuteNonQuery("DELETE FROM SubjektyDPH", Databases.VysledkyDPH.VysledkyDPH.Path, Databases.VysledkyDPH.VysledkyDPH.Password);
                if (qr.State == DatabaseResult.StateEnum.Sucess)
                {

                    //Smazání účtů z databáze výsledků
                    qr = MdbClient.ExecuteNonQuery("DELETE FROM UctyDPH", Databases.VysledkyDPH.VysledkyDPH.Path, Databases.VysledkyDPH.VysledkyDPH.Password);
                    if (qr.State == DatabaseResult.StateEnum.Sucess)
                    {


                        //Smazání subjektů
                        qr = MdbClient.ExecuteNonQuery("DELETE FROM SledovaneSubjektyDPH", Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                        if (qr.State == DatabaseResult.StateEnum.Sucess)
                        {

                            //Smazání identifikátorů
                            qr = MdbClient.ExecuteNonQuery("UPDATE MIRModuleExportFileMailProfilesDPH SET LAST_ID = '0'", Databases.Config.Config.Path, Databases.Config.Config.Password);
                            if (qr.State == DatabaseResult.StateEnum.Error)
                            {
                                MessageBox.Show("Nepodařilo se smazat identifikátory. " + qr.Exception.Message);
                            }
                            else
                            {
                                qr = MdbClient.ExecuteNonQuery("UPDATE MIRModuleExportDatabaseProfilesDPH SET LAST_ID = '0'", Databases.Config.Config.Path, Databases.Config.Config.Password);
                                if (qr.State == DatabaseResult.StateEnum.Error)
                                {
                                    MessageBox.Show("Nepodařilo se smazat identifikátory. " + qr.Exception.Message);
                                }
                                else
                                {
                                    qr = MdbClient.ExecuteNonQuery("DELETE FROM MIRModuleExportFileMailSledIdentDPH", Databases.Config.Config.Path, Databases.Config.Config.Password);
                                    if (qr.State == DatabaseResult.StateEnum.Error)
                                    {
                                        MessageBox.Show("Nepodařilo se smazat identifikátory. " + qr.Exception.Message);
                                    }
                                    else
                                    {
                                        qr = MdbClient.ExecuteNonQuery("DELETE FROM MIRModuleExportDatabaseSledIdentDPH", Databases.Config.Config.Path, Databases.Config.Config.Password);
                                        if (qr.State == DatabaseResult.StateEnum.Error)
                                        {
                                            MessageBox.Show("Nepodařilo se smazat identifikátory. " + qr.Exception.Message);
                                        }
                                        else 
                                        {
                                            qr = MdbClient.ExecuteNonQuery("DELETE FROM MIRModuleExportDatabaseUctySledIdentDPH", Databases.Config.Config.Path, Databases.Config.Config.Password);
                                            if (qr.State == DatabaseResult.StateEnum.Error)
                                            {
                                                MessageBox.Show("Nepodařilo se smazat identifikátory. " + qr.Exception.Message);
                                            }
                                            else
                                            {
                                                // Also empties UctyDPH in the monitored subjects
                                                // database; this is the same table name already
                                                // cleared in the results database.
                                                qr = MdbClient.ExecuteNonQuery("DELETE FROM UctyDPH", Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
                                                if (qr.State == DatabaseResult.StateEnum.Error)
                                                {
                                                    MessageBox.Show("Nepodařilo se smazat identifikátory. " + qr.Exception.Message);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Nepodařilo se smazat identifikátory. " + qr.Exception.Message);
                    }
                }
                else
                {
                    MessageBox.Show("Nepodařilo se subjekty z výsledků. " + qr.Exception.Message);
                }
            }
            else
            {
                 MessageBox.Show("Nepodařilo se smazat výsledky. " + qr.Exception.Message);
            }
            
            

                //Import subjektů
            ImportOfSubjectsDPH ImportCSV = new ImportOfSubjectsDPH();
            ImportCSV.FileType = FileTypeEnumDPH.CSV;

            //Nastavení určitého csv souboru
            ImportCSV.Csv.CsvSettings.Path = path;
            ImportCSV.Csv.CsvSettings.UseSplitter = true;
            ImportCSV.Csv.CsvSettings.Splitter = ';';
            ImportCSV.Csv.CsvSettings.UseTextQuantifier = true;
            ImportCSV.Csv.CsvSettings.TextQuantifier = "\"";
            ImportCSV.Csv.CsvSettings.IsFirstRowColumnName = true;

            //Nastavení určitých sloupců
            ImportCSV.Csv.Column_1_IC = 0;
            ImportCSV.Csv.Column_6_DIC = 1;
            ImportCSV.Csv.Column_2_NAZEV = 2;
            ImportCSV.Csv.Column_3_ADRESA = 3;
            ImportCSV.Csv.Column_5_POZNAMKA = 4;
            ImportCSV.Csv.Column_4_USERSYS = 5;
            ImportCSV.Csv.Column_11_SKUPINA = 6;
            ImportCSV.Csv.Column_10_UCET = 8;
            ImportCSV.Csv.Column_7_PREDCISLI = 9;
            ImportCSV.Csv.Column_8_CISLO = 10;
            ImportCSV.Csv.Column_9_KODBANKY = 11;


            // Called only after every setting and column position above has been assigned.
            ImportCSV.Csv.ReloadFile(0);

            // The returned table is read by column names such as IC, DIC and NAZEV in the loop
            // below.
            DataTable dt_csv = ImportCSV.Csv.GetDataTable();

            foreach (DataRow dr in dt_csv.Rows)
            {
                // Spaces are removed from DIC, so "CZ 12 34" becomes "CZ1234".
                string DIC = dr["DIC"].ToString().Replace(" ", "");
                // For each column listed in Poznamky.notes.MNP, the value is looked up by its
                // NAME, in list order; the collected values go to AddOrUpdate as its last
                // argument.
                List<string> iln = new List<string>();
                foreach (Col clm in Poznamky.notes.MNP) {
                    iln.Add(dr[clm.NAME].ToString());
                }

                // Each CSV row is passed separately; Update is called once after all rows have
                // been passed.
                ImportCSV.ImportAdapter.AddOrUpdate(
                    dr["IC"].ToString(),
                    DIC,
                    dr["NAZEV"].ToString(),
                    dr["ADRESA"].ToString(),
                    dr["USERSYS"].ToString(),
                    dr["POZNAMKA"].ToString(),
                    dr["SKUPINA"].ToString(),                        
                    dr["UCET"].ToString(),
                    dr["PREDCISLI"].ToString(),
                    dr["CISLO"].ToString(),
                    dr["KODBANKY"].ToString(),
                    true,
                    "",
                    iln
                );
            }

            ImportCSV.ImportAdapter.Update();

            // The temporary export is deleted only after Update returns; if anything before it
            // throws, the file stays in the backup folder.
            File.Delete(path);

            MessageBox.Show("Oprava databáze subjektů proběhla úspěšně.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
