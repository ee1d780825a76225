/*
 * Holds the program's shared state as public static fields: license results, the input and
 * decrypted file lists, stamp texts, sizes, colour, margins and position codes, numbering counters
 * and progress counts. Activation and Numberer read and write these fields directly. The values
 * last for the whole process, so each run sees whatever the previous run left unless it is reset,
 * as clearResources does for the file lists.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PDF_Bates_Numberer
{
    public class Variables
    {
        #region String Variables
        public static string lic = null;
        public static string lic_type = null;
        public static string frmCaption = null;
        public static string lblCaption = null;
        public static string dllFilename = "Aspose.PDF.dll";
        public static string exeFilename = "BelvoTo-PDF-Bates-Stamping.exe";
        #endregion

        #region String Array

        /// <summary>
        /// Input paths to stamp; decryptPDF may replace entries with temp copies, and stamping
        /// iterates this list.
        /// </summary>
        public static List<string> pdfFiles = new List<string>();
        /// <summary>
        /// Paths chosen by decryptPDF: temp decrypted copies or original unencrypted paths.
        /// </summary>
        public static List<string> decryptpdfFiles = new List<string>();

        #endregion
        //Stamping
         public static int removeencryption = 0;
         public static int passwordok = 0;

        // PDF-Bates-Stampng
        public static RegistryKey key;
        /// <summary>
        /// When false, stamping adds the demo watermark and stops after the sixth page of each
        /// file.
        /// </summary>
        public static bool isActivated = false;
        public static int fontsize = 8;
        public static string decryptionPassword;
        public static string destination_path;
        public static string suffix_bates;
        public static string prefix_bates;
        public static string series_prefix_bates;
        public static string series_suffix_bates;
        public static string extratext;
        public static string separator;
        public static Color mycolor;

        public static bool stampdate;

        public static int counter, stampindex = 0;
        public static int optionindex,stampsize,align;

        /// <summary>
        /// The counters are doubles printed with ToString and then left-padded with zeros to strlen
        /// or series_strlen, e.g. 7 with width 4 prints "0007".
        /// </summary>
        public static double startno, series_startno ;
        public static double increment,  series_increment;
        public static double series_digitindex;
        public static int strlen, series_strlen;
        public static double digitindex;

        /// <summary>
        /// Starts at -1 so the first file stamped brings it to 0.
        /// </summary>
        public static int filecount = -1;
        public static int completecount = 0;
        public static int statusnewindex = 0;
        public static int previewindex = 0;

        /// <summary>
        /// Starting number copied into startno for each file when continueindex is 0.
        /// </summary>
        public static double temp;
        /// <summary>
        /// position is the Bates placement code 0-5 read by stamping.
        /// </summary>
        public static int position, textabovebates;
        public static string mypath;
        public static string filename;

        public static int totaldonepages = 0;

        public static string image_watermark;
        public static string text_watermark;
        public static int watermarkindex = 0;
        public static bool watermarkstatus = false;

        public static int continueindex = 0;
        public static int nameindex;
        public static double tempnames,tempinc,series_tempnames;
        public static string filename_pwd;

        /// <summary>
        /// Top and bottom margins for the extra text and for the Bates stamp.
        /// </summary>
        public static int topadditional,bottomadditional,topbates,bottombates;
        public static string foldername;

        /// <summary>
        /// Set by stamping for encrypted files and by decryptPDF for some decrypted ones.
        /// </summary>
        public static bool pathchanged = false;     
    }
}
