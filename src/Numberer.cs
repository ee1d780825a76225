/*
 * Stamps Bates numbers, optional extra text, an optional date and, when unactivated, a demo
 * watermark onto the PDFs in Variables.pdfFiles using Aspose.Pdf, then saves each result into a
 * folder under the destination path. decryptPDF prepares that list: depending on
 * Variables.removeencryption it either writes decrypted copies into a temp folder or only reports
 * encrypted files. It then swaps pdfFiles entries for decrypted copies with the same file name.
 * stamping skips files that still report as encrypted, reads every setting from static fields on
 * Variables, and advances shared counters and flags as it goes. removeTemp deletes the PDFs left
 * in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aspose.Pdf.Facades;
using Aspose.Pdf;
using Aspose.Pdf.Text;
using System.IO;
using System.Drawing;
using System.Threading;
using HorizontalAlignment = Aspose.Pdf.HorizontalAlignment;

namespace PDF_Bates_Numberer
{
    public class Numberer
    {
        /// <summary>
        /// Set true after each file in stamping, including skipped encrypted ones.
        /// </summary>
        public static bool completed = false;
        /// <summary>
        /// Set true after each page is stamped.
        /// </summary>
        public static bool closeprocess = true;
        /// <summary>
        /// Set true as soon as decryptPDF starts.
        /// </summary>
        public static bool decrypt = false;
        /// <summary>
        /// Decrypted copies go into a PDF_Bates_Numberer subfolder of the user's temp directory;
        /// decryptPDF creates it on demand.
        /// </summary>
        public static string tempfolder = Path.Combine(Path.GetTempPath(), "PDF_Bates_Numberer");
        /// <summary>
        /// pdfFiles is walked with foreach, so changing that list while this runs makes the
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public static void stamping()
        {
            // i is the 1-based position of the file in pdfFiles and is used in the sequential
            // output name.
            int i = 0;
            foreach (string file in Variables.pdfFiles)
            {
                i++;
                // filecount starts at -1 in Variables, so it reads 0 after the first file, which
                // makes it a zero-based index of the current file.
                Variables.filecount += 1;
                PdfFileInfo pdfFileInfo = new PdfFileInfo(file);
                // Encrypted files are not stamped or saved, but they still advance the series
                // number and completecount below.
                if (pdfFileInfo.IsEncrypted)
                {
                    Variables.pathchanged = true;
                }
                else
                {
                    Variables.pathchanged = false;
                    // The three stamps are configured once per file and reused on each page; only
                    // their Value and indents change per page.
                    Document document = new Document(file);
                    TextStamp textstamp_bates = new TextStamp("");
                    textstamp_bates.Background = false;
                    textstamp_bates.RightMargin = 20;
                    textstamp_bates.LeftMargin = 20;
                    textstamp_bates.TextState.FontSize = Variables.stampsize;
                    textstamp_bates.TextState.Font = FontRepository.FindFont("Helvetica");
                    textstamp_bates.TextState.RenderingMode = TextRenderingMode.FillText;
                    textstamp_bates.TextState.FontStyle = FontStyles.Bold;
                    // The System.Drawing colour goes through a Pen to reach Aspose's FromRgb, and
                    // the pen is disposed at once. The same colour is used for every stamp.
                    Pen myP = new Pen(Variables.mycolor);
                    Aspose.Pdf.Color myColor = Aspose.Pdf.Color.FromRgb(myP.Color);
                    myP.Dispose();
                    textstamp_bates.TextState.ForegroundColor = myColor;
                    // position codes 0 to 2 are top left, centre and right, and 3 to 5 are bottom
                    // left, centre and right. Other values set no horizontal alignment.
                    if (Variables.position <= 2)
                    {
                        textstamp_bates.VerticalAlignment = VerticalAlignment.Top;
                        textstamp_bates.TopMargin = Variables.topbates;
                        textstamp_bates.BottomMargin = Variables.bottombates;
                        if (Variables.position == 0)
                            textstamp_bates.HorizontalAlignment = HorizontalAlignment.Left;
                        if (Variables.position == 1)
                        {
                            textstamp_bates.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                        if (Variables.position == 2)
                            textstamp_bates.HorizontalAlignment = HorizontalAlignment.Right;
                    }
                    if (Variables.position > 2)
                    {
                        textstamp_bates.TopMargin = Variables.topbates;
                        textstamp_bates.BottomMargin = Variables.bottombates;
                        textstamp_bates.VerticalAlignment = VerticalAlignment.Bottom;
                        if (Variables.position == 3)
                        {
                            textstamp_bates.HorizontalAlignment = HorizontalAlignment.Left;
                            textstamp_bates.BottomMargin = Variables.bottombates;
                        }
                        if (Variables.position == 4)
                        {
                            textstamp_bates.HorizontalAlignment = HorizontalAlignment.Center;
                            textstamp_bates.BottomMargin = Variables.bottombates;
                        }
                        if (Variables.position == 5)
                        {
                            textstamp_bates.HorizontalAlignment = HorizontalAlignment.Right;
                            textstamp_bates.BottomMargin = Variables.bottombates;
                        }
                    }
                    TextStamp textstamp_extra = new TextStamp("");
                    textstamp_extra.Background = false;
                    // Extra text longer than 153 characters word-wraps inside a width of 550;
                    // shorter text stays on one line.
                    if (Variables.extratext.Length > 153)
                    {
                        textstamp_extra.WordWrap = true;
                        textstamp_extra.Width = 550;
                    }
                    else
                    {
                        textstamp_extra.WordWrap = false;
                    }
                    textstamp_extra.RightMargin = 20;
                    textstamp_extra.LeftMargin = 20;
                    textstamp_extra.TextState.FontSize = Variables.fontsize;
                    textstamp_extra.TextState.Font = FontRepository.FindFont("Helvetica");
                    textstamp_extra.TextState.RenderingMode = TextRenderingMode.FillText;
                    textstamp_extra.TextState.FontStyle = FontStyles.Regular;
                    textstamp_extra.TextState.ForegroundColor = myColor;
                    // align codes 0 and 1 put the extra text at top left and right, and 2 and 3 at
                    // bottom left and right.
                    if (Variables.align <= 1)
                    {
                        textstamp_extra.VerticalAlignment = VerticalAlignment.Top;
                        textstamp_extra.TopMargin = Variables.topadditional;
                        textstamp_extra.BottomMargin = Variables.bottomadditional;
                        if (Variables.align == 0)
                        {
                            textstamp_extra.HorizontalAlignment = HorizontalAlignment.Left;
                            textstamp_extra.TopMargin = Variables.topadditional;
                        }
                        if (Variables.align == 1)
                        {
                            textstamp_extra.HorizontalAlignment = HorizontalAlignment.Right;
                            textstamp_extra.TopMargin = Variables.topadditional;
                        }
                    }
                    if (Variables.align > 1)
                    {
                        textstamp_extra.TopMargin = Variables.topadditional;
                        textstamp_extra.BottomMargin = Variables.bottomadditional;
                        textstamp_extra.VerticalAlignment = VerticalAlignment.Bottom;
                        if (Variables.align == 2)
                            textstamp_extra.HorizontalAlignment = HorizontalAlignment.Left;
                        if (Variables.align == 3)
                            textstamp_extra.HorizontalAlignment = HorizontalAlignment.Right;
                    }
                    //Date setting
                    TextStamp datestamp = new TextStamp("");
                    // The date stamp is fixed at the top right with a 40 top margin and uses the
                    // Bates font size.
                    datestamp.RightMargin = 20;
                    datestamp.TopMargin = 40;
                    datestamp.LeftMargin = 20;
                    datestamp.HorizontalAlignment = HorizontalAlignment.Right;
                    datestamp.VerticalAlignment = VerticalAlignment.Top;
                    datestamp.TextState.FontSize = Variables.stampsize;
                    datestamp.TextState.RenderingMode = TextRenderingMode.FillText;
                    datestamp.TextState.FontStyle = FontStyles.Bold;
                    datestamp.TextState.Font = FontRepository.FindFont("Helvetica");
                    datestamp.TextState.ForegroundColor = myColor;

                    // With continueindex 0 every file restarts from Variables.temp; otherwise
                    // startno carries over. Example with temp 1, increment 1 and two three-page
                    // files: continuing gives 1-3 then 4-6, while restarting gives 1-3 twice.
                    if (Variables.continueindex == 0)
                    {
                        Variables.startno = Variables.temp;
                    }
                    // n counts the pages that have received the demo watermark in this file.
                    int n = 0;
                    foreach (Aspose.Pdf.Page page in document.Pages)
                    {
                        // When unactivated, the break happens right after the sixth watermark.
                        // Trace: after page 6, n is 6 and n > 5, so only pages 1-5 get Bates,
                        // extra and date stamps, page 6 gets the watermark alone, and later pages
                        // get nothing.
                        if (!Variables.isActivated)
                        {
                            TextStamp textStamp = new TextStamp("BELVOTODEMO");
                            textStamp.Background = false;
                            textStamp.XIndent = 5;
                            textStamp.YIndent = 10;
                            textStamp.RotateAngle = 52;
                            textStamp.TextState.Font = FontRepository.FindFont("Helvetica");
                            textStamp.TextState.FontSize = (float)95.4;
                            textStamp.TextState.FontStyle = FontStyles.Bold;
                            textStamp.TextState.RenderingMode = TextRenderingMode.FillText;
                            textStamp.TextState.ForegroundColor = myColor;
                            page.AddStamp(textStamp);
                            n++;
                            if (n > 5) break;
                        }
                        // optionindex 0 is a single number and 1 is a series plus a number;
                        // stampindex 1 uses the running counter and 0 the page number. Example:
                        // prefix "ABC", startno 7, strlen 4 and suffix "X" give "ABC 0007 X", and
                        // startno then becomes 8 with increment 1.
                        if (Variables.optionindex == 0 && Variables.stampindex == 1)
                        {
                            textstamp_bates.Value = Variables.prefix_bates + " " + Variables.startno.ToString().PadLeft(Variables.strlen, '0') + " " + Variables.suffix_bates;
                            Variables.startno += Variables.increment;
                            textstamp_extra.Value = Variables.extratext;
                            // Only this branch sets YIndent. Both indents sit 50 below half the
                            // page size, e.g. a 595 x 842 page gives XIndent 247.5 and YIndent
                            // 371.
                            textstamp_bates.XIndent = (page.PageInfo.Width / 2) - 50;
                            textstamp_extra.XIndent = (page.PageInfo.Width / 2) - 50;
                            textstamp_bates.YIndent = (page.PageInfo.Height / 2) - 50;
                            textstamp_extra.YIndent = (page.PageInfo.Height / 2) - 50;
                            page.AddStamp(textstamp_bates);
                            page.AddStamp(textstamp_extra);
                        }
                        if (Variables.optionindex == 0 && Variables.stampindex == 0)
                        {
                            // page.Number is the 1-based page index in this document, so each file
                            // starts again at 1 and startno is not advanced.
                            textstamp_bates.Value = Variables.prefix_bates + " " + page.Number + " " + Variables.suffix_bates;
                            textstamp_extra.Value = Variables.extratext;
                            textstamp_bates.XIndent = (page.PageInfo.Width / 2) - 50;
                            textstamp_extra.XIndent = (page.PageInfo.Width / 2) - 50;
                            page.AddStamp(textstamp_bates);
                            page.AddStamp(textstamp_extra);
                        }
                        if (Variables.optionindex == 1 && Variables.stampindex == 1)
                        {
                            // The series part, then the separator, then the counter part. Example:
                            // series prefix "VOL", series_startno 2, series_strlen 3, empty series
                            // suffix and separator "-" give "VOL 002 -ABC 0007 X".
                            textstamp_bates.Value = Variables.series_prefix_bates.ToString() + " " + Variables.series_startno.ToString().PadLeft(Variables.series_strlen, '0') + " " + Variables.series_suffix_bates.ToString()+
                                                Variables.separator+
                                                Variables.prefix_bates.ToString() + " " + Variables.startno.ToString().PadLeft(Variables.strlen, '0') + " " + Variables.suffix_bates.ToString();
                            Variables.startno += Variables.increment;
                            textstamp_extra.Value = Variables.extratext;
                            textstamp_bates.XIndent = (page.PageInfo.Width / 2) - 50;
                            textstamp_extra.XIndent = (page.PageInfo.Width / 2) - 50;
                            page.AddStamp(textstamp_bates);
                            page.AddStamp(textstamp_extra);
                        }
                        if (Variables.optionindex == 1 && Variables.stampindex == 0)
                        {
                            string partbates1 = Variables.series_prefix_bates.ToString() + " " + Variables.series_startno.ToString().PadLeft(Variables.series_strlen, '0') + " " + Variables.series_suffix_bates.ToString()+Variables.separator;
                            string partbates2 = Variables.prefix_bates + " " + page.Number.ToString() + " " + Variables.suffix_bates;
                            textstamp_bates.Value = partbates1 + partbates2;

                            // startno advances here even though the stamp shows the page number,
                            // so any later counter-based numbering starts higher.
                            Variables.startno += Variables.increment;
                            textstamp_extra.Value = Variables.extratext;
                            textstamp_bates.XIndent = (page.PageInfo.Width / 2) - 50;
                            textstamp_extra.XIndent = (page.PageInfo.Width / 2) - 50;
                            page.AddStamp(textstamp_bates);
                            page.AddStamp(textstamp_extra);
                        }
                        // The date is the stamping-time date with a two-digit year, and it is the
                        // same on every page of the run.
                        if (Variables.stampdate)
                        {
                            datestamp.Value = DateTime.Now.ToString("dd-MM-yy");
                            page.AddStamp(datestamp);
                        }
                        Numberer.closeprocess = true;
                    }                  
                    // Output goes to destination_path\foldername, and each branch below creates
                    // that folder when it is missing before saving.
                    string target_filepath = Variables.destination_path + "\\" +Variables.foldername+"\\";
                    //Save with Original name
                    if (Variables.nameindex == 0)
                    {
                        if (System.IO.Directory.Exists(Variables.destination_path + "\\" + Variables.foldername))
                            document.Save(target_filepath + Path.GetFileName(file));
                        else
                        {
                            System.IO.Directory.CreateDirectory(Variables.destination_path + "\\" + Variables.foldername);
                            document.Save(target_filepath + Path.GetFileName(file));
                        }
                    }
                    //Save with New name sequential with nothing to start with
                    if (Variables.nameindex == 1 && Variables.optionindex == 0)
                    {
                        if (System.IO.Directory.Exists(Variables.destination_path + "\\" + Variables.foldername))
                            document.Save(target_filepath + Variables.prefix_bates + " " + Variables.tempnames.ToString().PadLeft(Variables.strlen, '0') + "-" + i.ToString() + Variables.suffix_bates.ToString() + ".pdf");
                        else
                        {
                            System.IO.Directory.CreateDirectory(Variables.destination_path + "\\" + Variables.foldername);
                            document.Save(target_filepath + Variables.prefix_bates + " " + Variables.tempnames.ToString().PadLeft(Variables.strlen, '0') + "-" + i.ToString() + Variables.suffix_bates.ToString() + ".pdf");
                        }
                    }
                    //Save with New name sequential with something to start with
                    if (Variables.nameindex == 1 && Variables.optionindex == 1)
                    {
                        if (System.IO.Directory.Exists(Variables.destination_path + "\\" + Variables.foldername))
                            document.Save(target_filepath + Variables.series_prefix_bates.ToString() + Variables.series_startno.ToString().PadLeft(Variables.series_strlen, '0') + Variables.series_suffix_bates.ToString() + "-" + Variables.prefix_bates.ToString() + Variables.tempnames.ToString().PadLeft(Variables.strlen, '0') + Variables.suffix_bates.ToString() + ".pdf");
                        else
                        {
                            System.IO.Directory.CreateDirectory(Variables.destination_path + "\\" + Variables.foldername);
                            document.Save(target_filepath + Variables.series_prefix_bates.ToString() + Variables.series_startno.ToString().PadLeft(Variables.series_strlen, '0') + Variables.series_suffix_bates.ToString() + "-" + Variables.prefix_bates.ToString() + Variables.tempnames.ToString().PadLeft(Variables.strlen, '0') + Variables.suffix_bates.ToString() + ".pdf");
                        }
                    }
                    document.Dispose();
                }
                // The series number advances once per file, encrypted or not, which also sets the
                // series part of the next file's name and stamps.
                Variables.series_startno += Variables.series_increment;
                Numberer.completed = true;
                Variables.completecount++;
                Thread.Sleep(400);
                pdfFileInfo.Dispose();
            }
        }

        /// <summary>
        /// Each file is classified by Aspose's PasswordType and HasEditPassword, and the handling
        /// depends on removeencryption.
        /// </summary>
        public static void decryptPDF()
        {           
            decrypt = true;
            foreach (string file in Variables.pdfFiles)
            {
                PdfFileInfo pdfFileInfo = new PdfFileInfo(file);
              
                    if (Variables.removeencryption == 1)
                    {
                        // The copy keeps the source file name, so two sources with the same name
                        // in different folders map to the same temp path.
                        string temp_file = Path.Combine(Directory.CreateDirectory(tempfolder).FullName, Path.GetFileName(file));
                        // A file that cannot be opened without a password is retried with
                        // Variables.decryptionPassword after each password dialog closes.
                        // Variables.filename_pwd holds the file name while this loop runs.
                        if (pdfFileInfo.PasswordType == Aspose.Pdf.PasswordType.Inaccessible)
                        {
                            int passwordcount = 0;
                            Variables.filename_pwd = Path.GetFileName(file);
                            while (true)
                            {
                                password_form form = new password_form();
                                form.ShowDialog();
                                try
                                {
                                    Document doc = new Document(file, Variables.decryptionPassword);
                                    doc.Decrypt();
                                    doc.Save(temp_file);
                                    doc.Dispose();
                                    break;
                                }
                                catch (Aspose.Pdf.InvalidPasswordException)
                                {
                                    // Trace: the first and second wrong passwords show a retry
                                    // message and loop again, and the third sets the count to 3
                                    // and gives up. Only InvalidPasswordException is caught, so
                                    // other errors leave decryptPDF.
                                    passwordcount++;
                                    if (passwordcount <= 2)
                                    {
                                        MessageBox.Show("The credentials provided are incorrect.", "BelvoTo PDF Bates Stamping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        continue;
                                    }
                                    else
                                    {
                                        MessageBox.Show("The PDF file is either corrupt or is encrypted.", "BelvoTo PDF Bates Stamping", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        break;
                                    }
                                }
                            }
                            // On failure the file is not added to decryptpdfFiles, so pdfFiles
                            // keeps its original path and stamping skips it as encrypted.
                            if (passwordcount == 3)
                            {
                                Variables.pathchanged = false;
                            }
                            else
                            {
                                Variables.decryptpdfFiles.Add(temp_file);
                            }
                        }
                        else if (pdfFileInfo.PasswordType == Aspose.Pdf.PasswordType.User && pdfFileInfo.HasEditPassword)
                        {
                            // This combination opens without a password, is decrypted into the
                            // temp copy and sets pathchanged.
                            Document doc = new Document(file);
                            doc.Decrypt();
                            doc.Save(temp_file);
                            Variables.decryptpdfFiles.Add(temp_file);
                            Variables.pathchanged = true;
                            doc.Dispose();
                        }
                        else if (pdfFileInfo.PasswordType == Aspose.Pdf.PasswordType.Owner && !pdfFileInfo.HasEditPassword)
                        {
                            Document doc = new Document(file);
                            doc.Decrypt();
                            doc.Save(temp_file);
                            Variables.decryptpdfFiles.Add(temp_file);
                            doc.Dispose();
                        }
                        else if (pdfFileInfo.PasswordType == Aspose.Pdf.PasswordType.None)
                        {
                            // Unencrypted files are listed by their original path; the matching
                            // step below finds the same full path and leaves them alone.
                            Variables.decryptpdfFiles.Add(file);
                        }
                    }
                    // With removeencryption 0 no copies are made: encrypted files stay in pdfFiles
                    // and stamping skips them, and only unencrypted ones are listed.
                    if (Variables.removeencryption == 0)
                    {
                        if (pdfFileInfo.PasswordType == Aspose.Pdf.PasswordType.Inaccessible)
                        {

                            try
                            {
                                // Opening without a password is tried here only so the
                                // InvalidPasswordException can trigger the message.
                                Document pdf = new Document(file);
                                pdf.Dispose();

                            }
                            catch (Aspose.Pdf.InvalidPasswordException)
                            {
                                MessageBox.Show(Path.GetFileName(file) + "\nThe PDF is either corrupt, or is encrypted... Choose the 'Remove Encryption from PDF' option and try again...", "BelvoTo PDF Bates Stamping", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                        else if (pdfFileInfo.PasswordType == Aspose.Pdf.PasswordType.User && pdfFileInfo.HasEditPassword)
                        {
                            MessageBox.Show(Path.GetFileName(file) + "\nThe PDF is either corrupt, or is encrypted... Choose the 'Remove Encryption from PDF' option and try again...", "BelvoTo PDF Bates Stamping", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            Document doc = new Document(file);
                            doc.Dispose();
                        }
                        else if (pdfFileInfo.PasswordType == Aspose.Pdf.PasswordType.Owner && pdfFileInfo.HasEditPassword)
                        {
                            Document doc = new Document(file);
                            doc.Dispose();
                        }
                        else if (pdfFileInfo.PasswordType == Aspose.Pdf.PasswordType.None)
                        {
                            Variables.decryptpdfFiles.Add(file);
                        }
                }
                pdfFileInfo.Dispose();
            }
            //searching similar file
            //Match to find real file name
            //replace wrong path with real path
            foreach (string realfile in Variables.decryptpdfFiles)
            {
                string realname = Path.GetFileName(realfile);
                try
                {
                    foreach (string wrongfile in Variables.pdfFiles.ToList())
                    {
                        string filename = Path.GetFileName(wrongfile);
                        if (realname == filename)
                        {
                            if (Path.GetFullPath(realfile) != Path.GetFullPath(wrongfile))
                            {
                                Variables.pdfFiles.Remove(wrongfile);
                                Variables.pdfFiles.Add(realfile);
                            }

                        }
                    }
                }
                catch (Exception)
                { 
                
                }
             
            }
        }
        /// <summary>
        /// Only top-level *.pdf files are deleted and the folder itself is kept; a failed delete
        /// throws out of this method.
        /// </summary>
        public static void removeTemp()
        {
            
            if (!Directory.Exists(tempfolder))
                return;
            string[] filenames = Directory.GetFiles(tempfolder, "*.pdf");
            foreach (string filename in filenames)
            {
                File.Delete(filename);
            }
        }
    }
}
