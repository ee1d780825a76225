using System;
using System.IO;
using System.Linq;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PDF_Bates_Numberer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Variables is static: every test sets it as the main window's Stamp button does, behind the licence check (the demo).
    public class NumbererTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "bates-tests-" + Guid.NewGuid().ToString("N"));

        public NumbererTests()
        {
            Directory.CreateDirectory(dir);
            Activation.clearResources();
            Activation.LicenseActivation();
            Variables.destination_path = dir;
            Variables.foldername = "out";
            Variables.stampindex = 1;
            Variables.optionindex = 0;
            Variables.prefix_bates = "ABC";
            Variables.suffix_bates = "X";
            Variables.temp = Variables.tempnames = Variables.startno = 1;
            Variables.strlen = 4;
            Variables.increment = 5;
            Variables.continueindex = 0;
            Variables.series_prefix_bates = "S";
            Variables.series_suffix_bates = "";
            Variables.series_startno = 1;
            Variables.series_strlen = 2;
            Variables.series_increment = 1;
            Variables.separator = "-";
            Variables.position = 4;
            Variables.topbates = Variables.bottombates = 20;
            Variables.extratext = "extra";
            Variables.align = 2;
            Variables.topadditional = Variables.bottomadditional = 10;
            Variables.stampsize = 10;
            Variables.mycolor = System.Drawing.Color.Black;
            Variables.stampdate = false;
            Variables.nameindex = 0;
            Variables.removeencryption = 1;
            Variables.completecount = 0;
            Variables.filecount = -1;
        }

        public void Dispose()
        {
            Activation.clearResources();
            Directory.Delete(dir, true);
        }

        string MakePdf(string name, int pages, string ownerPassword = null)
        {
            string path = Path.Combine(dir, name);
            iTextSharp.text.Document document = new iTextSharp.text.Document();
            PdfWriter writer = PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
            if (ownerPassword != null)
                writer.SetEncryption(new byte[0], Encoding.ASCII.GetBytes(ownerPassword), PdfWriter.AllowPrinting, PdfWriter.STRENGTH128BITS);
            document.Open();
            for (int page = 1; page <= pages; page++)
            {
                document.NewPage();
                document.Add(new Paragraph("page " + page));
            }
            document.Close();
            Variables.pdfFiles.Add(path);
            return path;
        }

        string Output(string name)
        {
            return Path.Combine(dir, "out", name);
        }

        static string PageText(string file, int page)
        {
            PdfReader reader = new PdfReader(file);
            string text = Encoding.ASCII.GetString(reader.GetPageContent(page));
            reader.Close();
            return text;
        }

        static void Run()
        {
            Numberer.decryptPDF();
            Numberer.stamping();
            Numberer.removeTemp();
        }

        [Fact]
        public void LicenseActivationWithoutKeyRunsTheDemo()
        {
            Activation.loading();
            Activation.LicenseActivation();
            Assert.False(Variables.isActivated);
            Assert.EndsWith(") - Demo Version", Variables.frmCaption);
        }

        [Fact]
        public void RunningNumbersRestartInEachFileUnderOriginalNames()
        {
            MakePdf("a.pdf", 2);
            MakePdf("b.pdf", 1);
            Run();
            Assert.Contains("(ABC 0001 X)Tj", PageText(Output("a.pdf"), 1));
            Assert.Contains("(extra)Tj", PageText(Output("a.pdf"), 1));
            Assert.Contains("(ABC 0006 X)Tj", PageText(Output("a.pdf"), 2));
            Assert.Contains("(ABC 0001 X)Tj", PageText(Output("b.pdf"), 1));
            Assert.Equal(2, Variables.completecount);
        }

        [Fact]
        public void RunningNumbersContinueAcrossFiles()
        {
            Variables.continueindex = 1;
            MakePdf("a.pdf", 2);
            MakePdf("b.pdf", 1);
            Run();
            Assert.Contains("(ABC 0011 X)Tj", PageText(Output("b.pdf"), 1));
        }

        [Fact]
        public void DemoWatermarksSixPagesStampsFiveAndStops()
        {
            MakePdf("long.pdf", 7);
            Run();
            for (int page = 1; page <= 5; page++)
            {
                Assert.Contains("(BELVOTODEMO)Tj", PageText(Output("long.pdf"), page));
                Assert.Contains("(ABC " + (5 * page - 4).ToString().PadLeft(4, '0') + " X)Tj", PageText(Output("long.pdf"), page));
            }
            Assert.Contains("(BELVOTODEMO)Tj", PageText(Output("long.pdf"), 6));
            Assert.DoesNotContain("ABC", PageText(Output("long.pdf"), 6));
            Assert.DoesNotContain("BELVOTODEMO", PageText(Output("long.pdf"), 7));
        }

        [Theory]
        [InlineData(0, "(ABC 2 X)Tj")]
        [InlineData(1, "(S 01 -ABC 2 X)Tj")]
        public void PageNumbersReplaceTheRunningNumberAndTheDateIsStamped(int optionindex, string stamp)
        {
            Variables.stampindex = 0;
            Variables.optionindex = optionindex;
            Variables.stampdate = true;
            MakePdf("a.pdf", 2);
            Run();
            Assert.Equal(2, PageText(Output("a.pdf"), 2).Split(new[] { stamp }, StringSplitOptions.None).Length);
            Assert.Contains("(" + DateTime.Now.ToString("dd-MM-yy") + ")Tj", PageText(Output("a.pdf"), 2));
        }

        [Fact]
        public void SeriesPartPrecedesTheBatesNumberAndStepsPerFile()
        {
            Variables.optionindex = 1;
            MakePdf("a.pdf", 1);
            MakePdf("b.pdf", 1);
            Run();
            Assert.Contains("(S 01 -ABC 0001 X)Tj", PageText(Output("a.pdf"), 1));
            Assert.Contains("(S 02 -ABC 0001 X)Tj", PageText(Output("b.pdf"), 1));
        }

        [Theory]
        [InlineData(0, "ABC 0001-1X.pdf", "ABC 0001-2X.pdf")]
        [InlineData(1, "S01-ABC0001X.pdf", "S02-ABC0001X.pdf")]
        public void NewNamesAreBuiltFromTheNumbers(int optionindex, string first, string second)
        {
            Variables.nameindex = 1;
            Variables.optionindex = optionindex;
            MakePdf("a.pdf", 1);
            MakePdf("b.pdf", 1);
            Run();
            Assert.Equal(new[] { first, second }, Directory.GetFiles(Path.Combine(dir, "out")).Select(Path.GetFileName).OrderBy(name => name));
        }

        [Fact]
        public void ExtraTextLongerThan153CharactersIsWrapped()
        {
            Variables.extratext = string.Join(" ", Enumerable.Repeat("word", 40));
            MakePdf("a.pdf", 1);
            Run();
            Assert.DoesNotContain("(" + Variables.extratext + ")Tj", PageText(Output("a.pdf"), 1));
            Assert.Contains("(word word", PageText(Output("a.pdf"), 1));
        }

        [Fact]
        public void FileWithOnlyAnOwnerPasswordIsDecryptedAndStamped()
        {
            MakePdf("locked.pdf", 1, "secret");
            Run();
            PdfReader reader = new PdfReader(Output("locked.pdf"));
            Assert.False(reader.IsEncrypted());
            reader.Close();
            Assert.Contains("(ABC 0001 X)Tj", PageText(Output("locked.pdf"), 1));
        }

        [Fact]
        public void RemoveTempDeletesTheDecryptedCopies()
        {
            if (Directory.Exists(Numberer.tempfolder))
                Directory.Delete(Numberer.tempfolder, true);
            Numberer.removeTemp();
            MakePdf("locked.pdf", 1, "secret");
            string copy = Path.Combine(Numberer.tempfolder, "locked.pdf");
            string own = Path.Combine(Path.GetTempPath(), "bates-own-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(own, "");
            Numberer.decryptPDF();
            Assert.Equal(new[] { copy }, Variables.pdfFiles);
            Assert.True(File.Exists(copy));
            Numberer.removeTemp();
            Assert.False(File.Exists(copy));
            Assert.True(File.Exists(own));
            File.Delete(own);
        }

        [Fact]
        public void ClearResourcesEmptiesTheFileLists()
        {
            MakePdf("a.pdf", 1);
            Numberer.decryptPDF();
            Activation.clearResources();
            Assert.Empty(Variables.pdfFiles);
            Assert.Empty(Variables.decryptpdfFiles);
        }

        [Fact]
        public void MainWindowStampsTheAddedFiles()
        {
            string a = MakePdf("a.pdf", 1), b = MakePdf("b.pdf", 1);
            Activation.clearResources();
            using (MainForm form = new MainForm())
            {
                form.Show();
                Assert.EndsWith(") - Demo Version", form.Text);
                form.AddFiles(new[] { a, b });
                form.txtDestination.Text = dir;
                form.txtFolderName.Text = "out";
                form.txtPrefix.Text = "DOC";
                form.numDigits.Value = 3;
                form.cmbNumbering.SelectedIndex = 1;
                form.chkContinue.Checked = true;
                form.btnStamp.PerformClick();
                Assert.Contains("(DOC 002 )Tj", PageText(Output("b.pdf"), 1));
                Assert.Equal("2 file(s) done", form.lblStatus.Text);
                Assert.Empty(form.lstFiles.Items);
            }
        }
    }
}
