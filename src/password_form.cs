using System;
using System.Windows.Forms;

namespace PDF_Bates_Numberer
{
    public class password_form : Form
    {
        TextBox txtPassword = new TextBox { UseSystemPasswordChar = true, Width = 260 };

        public password_form()
        {
            Text = "Password";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(280, 100);
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            Button btnOK = new Button { Text = "OK" };
            btnOK.Click += btnOK_Click;
            AcceptButton = btnOK;
            panel.Controls.Add(new Label { Text = "Password for " + Variables.filename_pwd, AutoSize = true });
            panel.Controls.Add(txtPassword);
            panel.Controls.Add(btnOK);
            Controls.Add(panel);
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            Variables.decryptionPassword = txtPassword.Text;
            Close();
        }
    }
}
