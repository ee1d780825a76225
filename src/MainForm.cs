using System;
using System.Windows.Forms;

namespace PDF_Bates_Numberer
{
    public class MainForm : Form
    {
        readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
        readonly ColorDialog colorDialog = new ColorDialog();
        internal ListBox lstFiles = new ListBox { Width = 250, Height = 100 };
        internal TextBox txtDestination, txtFolderName, txtPrefix, txtSuffix, txtSeriesPrefix, txtSeriesSuffix, txtSeparator, txtExtraText;
        internal ComboBox cmbNumbering, cmbOption, cmbPosition, cmbAlign, cmbNames;
        internal NumericUpDown numStart, numDigits, numIncrement, numSeriesStart, numSeriesDigits, numSeriesIncrement;
        internal NumericUpDown numTopBates, numBottomBates, numTopExtra, numBottomExtra, numFontSize;
        internal CheckBox chkContinue, chkDate, chkRemoveEncryption;
        internal Button btnStamp;
        internal Label lblStatus = new Label { AutoSize = true };

        public MainForm()
        {
            ClientSize = new System.Drawing.Size(880, 620);
            Controls.Add(panel);
            Add("PDF files", lstFiles);
            AddButton("Add", btnAdd_Click);
            AddButton("Clear", btnClear_Click);
            txtDestination = AddText("Destination folder", "");
            AddButton("Browse", btnBrowse_Click);
            txtFolderName = AddText("Folder name", "Bates");
            cmbNumbering = AddChoice("Numbering", "Page number", "Bates number");
            cmbOption = AddChoice("Parts", "Bates only", "Series and Bates");
            txtPrefix = AddText("Prefix", "");
            txtSuffix = AddText("Suffix", "");
            numStart = AddNumber("Start number", 1);
            numDigits = AddNumber("Digits", 6);
            numIncrement = AddNumber("Increment", 1);
            chkContinue = AddCheck("Continue numbering across files");
            txtSeriesPrefix = AddText("Series prefix", "");
            txtSeriesSuffix = AddText("Series suffix", "");
            numSeriesStart = AddNumber("Series start number", 1);
            numSeriesDigits = AddNumber("Series digits", 3);
            numSeriesIncrement = AddNumber("Series increment", 1);
            txtSeparator = AddText("Separator", "-");
            cmbPosition = AddChoice("Position", "Top Left", "Top Center", "Top Right", "Bottom Left", "Bottom Center", "Bottom Right");
            numTopBates = AddNumber("Top margin", 20);
            numBottomBates = AddNumber("Bottom margin", 20);
            txtExtraText = AddText("Extra text", "");
            cmbAlign = AddChoice("Extra text place", "Top Left", "Top Right", "Bottom Left", "Bottom Right");
            numTopExtra = AddNumber("Extra text top margin", 20);
            numBottomExtra = AddNumber("Extra text bottom margin", 20);
            numFontSize = AddNumber("Font size", 10);
            AddButton("Colour", btnColor_Click);
            chkDate = AddCheck("Stamp date");
            cmbNames = AddChoice("File names", "Original names", "New names");
            chkRemoveEncryption = AddCheck("Remove Encryption from PDF");
            btnStamp = AddButton("Stamp", btnStamp_Click);
            Add(null, lblStatus);
            Load += MainForm_Load;
        }

        T Add<T>(string label, T control) where T : Control
        {
            FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true };
            if (label != null)
                row.Controls.Add(new Label { Text = label, Width = 150 });
            row.Controls.Add(control);
            panel.Controls.Add(row);
            return control;
        }

        TextBox AddText(string label, string text)
        {
            return Add(label, new TextBox { Text = text, Width = 250 });
        }

        ComboBox AddChoice(string label, params string[] items)
        {
            ComboBox box = Add(label, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 });
            box.Items.AddRange(items);
            box.SelectedIndex = 0;
            return box;
        }

        NumericUpDown AddNumber(string label, decimal value)
        {
            return Add(label, new NumericUpDown { Maximum = 999999999, Value = value });
        }

        CheckBox AddCheck(string text)
        {
            return Add(null, new CheckBox { Text = text, AutoSize = true });
        }

        Button AddButton(string text, EventHandler click)
        {
            Button button = Add(null, new Button { Text = text, AutoSize = true });
            button.Click += click;
            return button;
        }

        void MainForm_Load(object sender, EventArgs e)
        {
            Activation.loading();
            Activation.LicenseActivation();
            Text = Variables.frmCaption;
        }

        internal void AddFiles(string[] files)
        {
            Variables.pdfFiles.AddRange(files);
            lstFiles.Items.AddRange(files);
        }

        void btnAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "PDF files|*.pdf", Multiselect = true })
                if (dialog.ShowDialog() == DialogResult.OK)
                    AddFiles(dialog.FileNames);
        }

        void btnClear_Click(object sender, EventArgs e)
        {
            Activation.clearResources();
            lstFiles.Items.Clear();
        }

        void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                if (dialog.ShowDialog() == DialogResult.OK)
                    txtDestination.Text = dialog.SelectedPath;
        }

        void btnColor_Click(object sender, EventArgs e)
        {
            colorDialog.ShowDialog();
        }

        void btnStamp_Click(object sender, EventArgs e)
        {
            Variables.destination_path = txtDestination.Text;
            Variables.foldername = txtFolderName.Text;
            Variables.stampindex = cmbNumbering.SelectedIndex;
            Variables.optionindex = cmbOption.SelectedIndex;
            Variables.prefix_bates = txtPrefix.Text;
            Variables.suffix_bates = txtSuffix.Text;
            Variables.temp = Variables.tempnames = Variables.startno = (double)numStart.Value;
            Variables.strlen = (int)numDigits.Value;
            Variables.increment = (double)numIncrement.Value;
            Variables.continueindex = chkContinue.Checked ? 1 : 0;
            Variables.series_prefix_bates = txtSeriesPrefix.Text;
            Variables.series_suffix_bates = txtSeriesSuffix.Text;
            Variables.series_startno = (double)numSeriesStart.Value;
            Variables.series_strlen = (int)numSeriesDigits.Value;
            Variables.series_increment = (double)numSeriesIncrement.Value;
            Variables.separator = txtSeparator.Text;
            Variables.position = cmbPosition.SelectedIndex;
            Variables.topbates = (int)numTopBates.Value;
            Variables.bottombates = (int)numBottomBates.Value;
            Variables.extratext = txtExtraText.Text;
            Variables.align = cmbAlign.SelectedIndex;
            Variables.topadditional = (int)numTopExtra.Value;
            Variables.bottomadditional = (int)numBottomExtra.Value;
            Variables.stampsize = (int)numFontSize.Value;
            Variables.mycolor = colorDialog.Color;
            Variables.stampdate = chkDate.Checked;
            Variables.nameindex = cmbNames.SelectedIndex;
            Variables.removeencryption = chkRemoveEncryption.Checked ? 1 : 0;
            Variables.completecount = 0;
            Variables.filecount = -1;
            Numberer.decryptPDF();
            Numberer.stamping();
            Numberer.removeTemp();
            lblStatus.Text = Variables.completecount + " file(s) done";
            btnClear_Click(sender, e);
        }
    }
}
