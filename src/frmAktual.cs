/*
 * Replaces installed files with same-named copies placed beside the running executable. The
 * constructor reads the installed paths from machine-wide registry values through ReadRegistry,
 * falling back to fixed default paths. It also stores the executable's folder in sWorkPath and
 * sets the mode that decides which paths are used. ButGo_Click maps that mode to up to four target
 * paths, looks for each file name in sWorkPath and passes each one it finds to MyFileCopy, which
 * renames the installed file to a timestamped backup before copying. The OR-ed result codes choose
 * the message shown before the form closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Reflection;

namespace Treiberaktualisierung
{
    public partial class frmAktual : Form
    {
        private string sCardReader = "";
        private string sTachoCard = "";
        private string sCardreaderTool = "";
        private string sTachoScan = "";
        private string sLicenceMonitor = "";
        private string sLicenceInfo = "";
        private string sCollectionFile = "";
        private string sModuleDefFile = "";
        private string sKeyDownload = "";
        private string sWorkPath = "";

        /// <summary>
        /// Selects which set of paths ButGo_Click updates; TachoCard and LicenceInfo have no case
        /// in either switch, so they fall to the default branch and act like nothing.
        /// </summary>
        public enum ETC_Command: byte
        {
            nothing = 0,
            CardReader = 1,
            TachoCard = 2,
            TachoScan = 3,
            LicenceMonitor = 4,
            LicenceInfo = 5,
            KeyDownload = 6
        };
        /// <summary>
        /// Assigned in the constructor and read by ButGo_Click to choose the source and target
        /// slots.
        /// </summary>
        private ETC_Command ActType;
        public frmAktual()
        {
            InitializeComponent();
            ActType = ETC_Command.nothing;
            // The return value is ignored; ReadRegistry fills path fields and returns 1 however
            // each lookup ends.
            ReadRegistry();
            // The directory of the running assembly gets a trailing backslash so that a bare file
            // name can be appended; for an executable in C:\Tools a source named
            // DKLicenceMonitor.exe is looked for at C:\Tools\DKLicenceMonitor.exe.
            sWorkPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            sWorkPath += "\\";
            // The mode is fixed here, after ReadRegistry, which fills only the licence paths. The
            // title then becomes "Treiberaktualisierung GARTENIA-LicenceMonitor".
            ActType = ETC_Command.LicenceMonitor;
            string sTitle = this.Text;
            string sTextB="";
            // Appends a suffix to the designer title for the four named modes; any other value
            // keeps the title unchanged.
            switch(ActType)
            {
                case ETC_Command.CardReader:
                    sTextB = sTitle + " GARTENIA-CardReader";
                    break;
                case ETC_Command.TachoScan:
                    sTextB = sTitle + " GARTENIA-TachoScan";
                    break;
                case ETC_Command.LicenceMonitor:
                    sTextB = sTitle + " GARTENIA-LicenceMonitor";
                    break;
                case ETC_Command.KeyDownload:
                    sTextB = sTitle + " GARTENIA-KeyDownload";
                    break;
                case ETC_Command.nothing:
                default:
                    sTextB = sTitle;
                    break;
            }
            this.Text = sTextB;
        }
        ~frmAktual()
        {

        }
        private void ButExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Fills sLicenceMonitor, sLicenceInfo, sCollectionFile and sModuleDefFile, each from one
        /// value under the DKLicence key, with the same read-fallback-catch pattern repeated per
        /// value.
        /// </summary>
        private int ReadRegistry()
        {
            int iRet = 0;
            string sRet = "";
            string KeyName = "";
            string KeyNameW6432 = "";
            string ValueName = "";
            string DefaultValue = "";

            KeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\GARTENIA\DKLicence";
            KeyNameW6432 = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\GARTENIA\DKLicence";
            ValueName = "DKLicenceMonitor";
            DefaultValue = "C:\\Program Files (x86)\\GARTENIA\\GARTENIA-Licence\\DKLicenceMonitor.exe";
            try
            {
                // A value that is not a string makes this cast throw, and the catch then stores
                // the default path.
                sRet = (string)Registry.GetValue(KeyName, ValueName, DefaultValue);
                // Registry.GetValue returns null when the key does not exist and the default when
                // only the value is missing, so the WOW6432Node key is tried only when the native
                // key is absent.
                if (sRet == null)
                    sRet = (string)Registry.GetValue(KeyNameW6432, ValueName, DefaultValue);
                if (sRet == null)
                    sLicenceMonitor = DefaultValue;
                else
                    sLicenceMonitor = sRet;
            }
            catch (Exception ex)
            {
                sRet = ex.Message;
                sLicenceMonitor = DefaultValue;
            }

            KeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\GARTENIA\DKLicence";
            KeyNameW6432 = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\GARTENIA\DKLicence";
            ValueName = "DKLicenceInfo";
            DefaultValue = "C:\\Program Files (x86)\\GARTENIA\\GARTENIA-Licence\\DKLicenceInfo.exe";
            try
            {
                sRet = (string)Registry.GetValue(KeyName, ValueName, DefaultValue);
                if (sRet == null)
                    sRet = (string)Registry.GetValue(KeyNameW6432, ValueName, DefaultValue);
                if (sRet == null)
                    sLicenceInfo = DefaultValue;
                else
                    sLicenceInfo = sRet;
            }
            catch (Exception ex)
            {
                sRet = ex.Message;
                sLicenceInfo = DefaultValue;
            }

            KeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\GARTENIA\DKLicence";
            KeyNameW6432 = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\GARTENIA\DKLicence";
            ValueName = "CollectionDefFile";
            DefaultValue = "C:\\Programme\\GARTENIA\\GARTENIA-Licence\\collections.dkcdf";
            try
            {
                sRet = (string)Registry.GetValue(KeyName, ValueName, DefaultValue);
                if (sRet == null)
                    sRet = (string)Registry.GetValue(KeyNameW6432, ValueName, DefaultValue);
                if (sRet == null)
                    sCollectionFile = DefaultValue;
                else
                    sCollectionFile = sRet;
            }
            catch (Exception ex)
            {
                sRet = ex.Message;
                sCollectionFile = DefaultValue;
            }

            KeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\GARTENIA\DKLicence";
            KeyNameW6432 = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\GARTENIA\DKLicence";
            ValueName = "ModuleDefFile";
            DefaultValue = "C:\\Programme\\GARTENIA\\GARTENIA-Licence\\modules.dkmdf";
            try
            {
                sRet = (string)Registry.GetValue(KeyName, ValueName, DefaultValue);
                if (sRet == null)
                    sRet = (string)Registry.GetValue(KeyNameW6432, ValueName, DefaultValue);
                if (sRet == null)
                    sModuleDefFile = DefaultValue;
                else
                    sModuleDefFile = sRet;
            }
            catch (Exception ex)
            {
                sRet = ex.Message;
                sModuleDefFile = DefaultValue;
            }
            // Always 1, even when every lookup fell back to its default.
            iRet = 1;
            return iRet;
        }

        private void ButGo_Click(object sender, EventArgs e)
        {
            // Each source variable holds an installed target path and each Work variable the same
            // file name under sWorkPath; an empty string means that slot is unused in the current
            // mode.
            string sQuelle = "";
            string sTachoCardQuelle = "";
            string sCardreaderToolQuelle = "";
            string sQuelleWork = "";
            string sTachoCardQuelleWork = "";
            string sCardreaderToolQuelleWork = "";
            string sModuleDefFileQuelle = "";
            string sModuleDefFileWork = "";
            int iRet = 0;

            switch (ActType)
            {
                case ETC_Command.CardReader:
                    sQuelle = sCardReader;
                    sTachoCardQuelle = sTachoCard;
                    sCardreaderToolQuelle = sCardreaderTool;
                    break;
                case ETC_Command.TachoScan:
                    sQuelle = sTachoScan;
                    break;
                case ETC_Command.LicenceMonitor:
                    sQuelle = sLicenceMonitor;
                    sTachoCardQuelle = sLicenceInfo;
                    sCardreaderToolQuelle = sCollectionFile;
                    // In this mode the fields are reused as slots: the LicenceInfo path goes into
                    // the TachoCard slot and the collection file into the CardreaderTool slot.
                    sModuleDefFileQuelle = sModuleDefFile;
                    break;
                case ETC_Command.KeyDownload:
                    sQuelle = sKeyDownload;
                    break;
                case ETC_Command.nothing:
                default:
                    break;
            }
            // Only the file name of the installed path is kept, so a replacement must sit beside
            // this executable under exactly the same name.
            if (sQuelle.Length > 0)
            {
                string sQ = Path.GetFileName(sQuelle);
                sQuelleWork = sWorkPath + sQ;
            }
            if (sTachoCardQuelle.Length > 0)
            {
                string sQ = Path.GetFileName(sTachoCardQuelle);
                sTachoCardQuelleWork = sWorkPath + sQ;
            }
            if (sCardreaderToolQuelle.Length > 0)
            {
                string sQ = Path.GetFileName(sCardreaderToolQuelle);
                sCardreaderToolQuelleWork = sWorkPath + sQ;
            }
            if (sModuleDefFileQuelle.Length > 0)
            {
                string sQ = Path.GetFileName(sModuleDefFileQuelle);
                sModuleDefFileWork = sWorkPath + sQ;
            }
            // A slot is handed to MyFileCopy only if its file exists in the work folder; a missing
            // one adds nothing to iRet. Results are OR-ed, so a 1 from one slot and a 2 from
            // another give 3.
            if( (sQuelleWork.Length > 0) && (System.IO.File.Exists(sQuelleWork)))
                iRet |= MyFileCopy(sQuelleWork, sQuelle, 0);
            if ((sTachoCardQuelleWork.Length > 0) && (System.IO.File.Exists(sTachoCardQuelleWork)))
                iRet |= MyFileCopy(sTachoCardQuelleWork, sTachoCardQuelle, 0);
            if ((sCardreaderToolQuelleWork.Length > 0) && (System.IO.File.Exists(sCardreaderToolQuelleWork)))
                iRet |= MyFileCopy(sCardreaderToolQuelleWork, sCardreaderToolQuelle, 0);
            if ((sModuleDefFileWork.Length > 0) && (System.IO.File.Exists(sModuleDefFileWork)))
                iRet |= MyFileCopy(sModuleDefFileWork, sModuleDefFileQuelle, 0);
            // Success is shown only when a file was replaced and no move or copy failed.
            string sTextA = "Treiberaktualisierung erfolgreich ausgeführt.";
            MessageBoxIcon eIcon = MessageBoxIcon.Information;
            if (iRet != 1)
            {
                // 0 means no slot had a file in the work folder or no existing target was found; 2
                // or 3 means at least one move or copy failed.
                sTextA = (iRet == 0) ? "Treiberaktualisierung nicht ausgeführt: keine Datei aktualisiert." : "Treiberaktualisierung fehlgeschlagen.";
                eIcon = MessageBoxIcon.Error;
            }
            MessageBox.Show(sTextA, "Treiberaktualisierung", MessageBoxButtons.OK, eIcon);
            // The form closes after the message whatever the outcome, so each start makes one
            // update attempt.
            ButExit_Click(sender, new EventArgs());
        }
        /// <summary>
        /// Replaces sZiel with sQuelle, first renaming an existing sZiel to a backup in the same
        /// folder; with iDel equal to 1 the source is also deleted after a successful copy, while
        /// ButGo_Click passes 0.
        /// </summary>
        private int MyFileCopy(string sQuelle, string sZiel, int iDel)
        {
            int iRet = 0;
            string sRet = "";
            string sBakfile = "";

            // Empty paths or a missing source return 0 without touching anything.
            if( (sQuelle.Length > 0) && (sZiel.Length > 0) && (System.IO.File.Exists(sQuelle)) )
            {
                // IndexOf here is case-sensitive and must find CardReaderTool after position 0;
                // such targets are copied even when no installed file exists yet.
                if( sZiel.IndexOf("CardReaderTool") > 0 )
                {
                    if (System.IO.File.Exists(sZiel))
                    {
                        // The backup name is B, a 14-digit yyyyMMddHHmmss timestamp, an underscore
                        // and the original name, so App.exe becomes B<timestamp>_App.exe in the
                        // same folder. sBakfile stays empty when no backup is made, which the
                        // catch below relies on.
                        sBakfile = Path.GetDirectoryName(sZiel) + "\\B" +
                            DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Path.GetFileName(sZiel);
                        if (System.IO.File.Exists(sZiel))
                        {
                            try
                            {
                                System.IO.File.Move(sZiel, sBakfile);
                            }
                            catch (Exception e)
                            {
                                // A target that cannot be moved (locked, access denied) is left as it is.
                                sRet = e.Message;
                                return 2;
                            }
                        }
                    }
                }
                else
                {
                    // Targets without CardReaderTool in their path must already exist; a missing
                    // one returns 0 and nothing is copied.
                    if (System.IO.File.Exists(sZiel))
                    {
                        sBakfile = Path.GetDirectoryName(sZiel) + "\\B" +
                            DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Path.GetFileName(sZiel);
                        if (System.IO.File.Exists(sZiel))
                        {
                            try
                            {
                                System.IO.File.Move(sZiel, sBakfile);
                            }
                            catch (Exception e)
                            {
                                // A target that cannot be moved (locked, access denied) is left as it is.
                                sRet = e.Message;
                                return 2;
                            }
                        }
                    }
                    else
                        return iRet;
                }

                try
                {
                    // This runs after the move, so with a backup made the overwrite flag only
                    // matters if a file has reappeared at the target.
                    System.IO.File.Copy(sQuelle, sZiel, true);
                    iRet = 1;
                    // The source is deleted only after the copy succeeded and both files are
                    // present.
                    if ((iDel == 1) && (System.IO.File.Exists(sQuelle)) && (System.IO.File.Exists(sZiel)))
                        System.IO.File.Delete(sQuelle);
                }
                catch (Exception e)
                {
                    sRet = e.Message;
                    // A failed copy puts the installed file back from its backup.
                    if (sBakfile.Length > 0)
                    {
                        // File.Delete does nothing if the copy never created sZiel; the backup is
                        // then moved back under the original name.
                        System.IO.File.Delete(sZiel);
                        System.IO.File.Move(sBakfile, sZiel);
                    }
                    iRet = 2;
                }
            }
            if (sRet.Length > 0)
                sRet = "";
            // Returns 1 when the file was replaced, 2 when a move or copy failed and 0 otherwise.
            return iRet;
        }
        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }
    }
}
