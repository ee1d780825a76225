/*
 * Reads and writes the program's license state under a per-user registry key and publishes the
 * outcome through static fields on Variables. LicenseActivation makes sure the key exists. It
 * decrypts the stored Data2 value with Rijndael only when Data1 holds one particular marker. It
 * then checks the product name, expiry date and plan parsed from the decrypted text, and sets
 * Variables.isActivated, lic_type and the window caption frmCaption. loading also makes sure the
 * key exists, and when an update file sits in the Update folder it starts Updater.exe elevated and
 * exits the application.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;

namespace PDF_Bates_Numberer
{
    public class Activation
    {
        //Clear Values
        public static void clearResources()
        {
            // Empties both shared lists so paths from an earlier run do not carry into the next
            // one; decryptPDF adds to decryptpdfFiles without clearing it first.
            Variables.pdfFiles.Clear();
            Variables.decryptpdfFiles.Clear();
         }       
        public static void clearValues()
        { 
        }

        public static void LicenseActivation()
        {
            Variables.frmCaption = Application.ProductName + "  (v" + Application.ProductVersion.Substring(0, 3)+") - Demo Version";
            RegistryKey key = Registry.CurrentUser.OpenSubKey("BelvoTo\\PDF Bates Stamping", true);
            // The key is opened writable; if it is missing it is created with an initial Data1
            // value and closed, then reopened below.
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey("BelvoTo\\PDF Bates Stamping");
                key.SetValue("Data1", "JluMEq", RegistryValueKind.String);
                key.Close();
            }
            key = Registry.CurrentUser.OpenSubKey("BelvoTo\\PDF Bates Stamping", true);
            if (key != null)
            {
                object p1 = key.GetValue("Data1");
                string ActiveStatus = p1.ToString();
                // isActivated starts true here, and each check below can clear it; the plan-based
                // lic_type is applied only if no check did.
                Variables.isActivated = true;
                Variables.lic_type = "Demo Version";
                // Only this exact Data1 value leads to decryption; any other value leaves the
                // program unactivated through the else branch.
                if (ActiveStatus == "EljTvNY7hq1z")
                {
                    try
                    {
                        string plainText = "";
                        object p2 = key.GetValue("Data2");
                        string realText = p2.ToString();
                        // Data2 is Base64 text. It is decoded and then decrypted with
                        // RijndaelManaged's defaults (CBC mode, PKCS7 padding), using key and IV
                        // bytes taken as the UTF-8 encoding of fixed strings. The result is read
                        // back as text.
                        byte[] toEncryptArray = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_");
                        byte[] vectorArray = Encoding.UTF8.GetBytes("IV_PLACEHOLDER__");
                        RijndaelManaged rDel = new RijndaelManaged();
                        using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(realText)))
                        {
                            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, rDel.CreateDecryptor(toEncryptArray, vectorArray), CryptoStreamMode.Read))
                            {
                                using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                                {
                                    plainText = srDecrypt.ReadToEnd();
                                }
                            }
                        }
                        //parsing part
                        string[] details = plainText.Split('#');
                        // The decrypted text is split on '#': field 0 is the expiry date, field 1
                        // the product name and field 3 the plan, while field 2 is not read. Fewer
                        // than four fields throws, and the catch below reports the key as
                        // corrupted.
                        string pkdt = details[0];
                        // ParseExact accepts only the dd-MM-yyyy layout and throws FormatException
                        // otherwise, which also ends in the catch.
                        DateTime pkdt2 = DateTime.ParseExact(details[0], "dd-MM-yyyy", CultureInfo.InvariantCulture);
                        string product = details[1];
                        string plan = details[3];

                        string p = product.ToUpper();
                        // The product name is compared in upper case, so any letter case matches.
                        if (p != "PDF BATES STAMPING")
                        {
                            Variables.isActivated = false;
                            MessageBox.Show("License Key corrupted!\nActivate again with a valid Key to use the software fully","BelvoTo PDF Bates Stamping", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        // The parsed date has a midnight time, so the license counts as expired
                        // from the start of that day. Both checks run on their own, so a key that
                        // fails both shows two messages.
                        if ((DateTime.Now) > pkdt2)
                        {
                            Variables.isActivated = false;
                            MessageBox.Show("Your license has expired!\nActivate again with a valid Key to use the software fully", "BelvoTo PDF Bates Stamping", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        if (Variables.isActivated)
                        {
                            // Any other plan string leaves lic_type as "Demo Version" even though
                            // isActivated stays true.
                            if (plan == "Personal" || plan == "Forensic" || plan == "Enterprise")
                                Variables.lic_type = plan;
                        }
                       
                    }
                    catch (Exception)
                    {
                        Variables.isActivated = false;
                        MessageBox.Show("License Key Corrupted!\nActivate again with a valid Key to use the software fully", "BelvoTo PDF Bates Stamping", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    if (Variables.isActivated)
                    {
                        Variables.frmCaption = Application.ProductName + "  (v" + Application.ProductVersion.Substring(0, 3) + ") - " + Variables.lic_type + " License";
                    }
                }
                else
                {
                    Variables.isActivated = false;
                }
            }
        }
        /// <summary>
        /// Any exception here is swallowed by the empty catch, so a registry or process-start
        /// failure leaves the application running.
        /// </summary>
        public static void loading()
        {
            try
            {
                // The key handle is kept in Variables.key. When the key had to be created, that
                // handle is closed after Data1 is written.
                Variables.key = Registry.CurrentUser.OpenSubKey("BelvoTo\\PDF Bates Stamping", true);
                if (Variables.key == null)
                {
                    Variables.key = Registry.CurrentUser.CreateSubKey("BelvoTo\\PDF Bates Stamping");
                    Variables.key.SetValue("Data1", "ZGVtbw");
                    Variables.lic = "ZGVtbw";
                    Variables.key.Close();
                }
                // An update is detected when either file named in Variables exists in an Update
                // folder under the current working directory.
                if (File.Exists(Environment.CurrentDirectory + "/Update/" + Variables.dllFilename) || File.Exists(Environment.CurrentDirectory + "/Update/" + Variables.exeFilename))
                {
                    ProcessStartInfo Info = new ProcessStartInfo();
                    Info.UseShellExecute = true;
                    Info.FileName = "Updater.exe";
                    Info.WindowStyle = ProcessWindowStyle.Normal;
                    // UseShellExecute with the "runas" verb asks Windows to start Updater.exe
                    // elevated. Application.Exit follows at once, so this process shuts down while
                    // the updater runs.
                    Info.Verb = "runas";
                    Process.Start(Info);
                    Application.Exit();
                }
            }
            catch (Exception)
            { 
            }
        }        
    }
}
