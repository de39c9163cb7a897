/*
 * Shows a dialog offset from the settings window. Its password property returns the typed text
 * only after the accept button has closed it, and null otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Timers;

namespace ProjectNameSpace
{
    /// <summary>
    /// Asks for the password that protects the settings.
    /// </summary>
    public partial class PasswordForm : Form
    {
        private SettingsForm settingsForm;
        private string _password;
        public bool acceptedPassword = false;
        public string password {
            get {
                if (acceptedPassword)
                {
                    // Each read also copies the current text into _password.
                    _password = textBox_Password.Text;
                    return _password;
                }
                else
                    return null;
            }
        }
        public PasswordForm()
        {
            InitializeComponent();
        }
        public PasswordForm(SettingsForm settingsForm)
        {
            // The load handler reads settingsForm, so this constructor supplies it.
            this.settingsForm = settingsForm;
            InitializeComponent();
            this.Icon = settingsForm.Icon;
        }
        void Button_AcceptClick(object sender, EventArgs e)
        {
            // Set before Close so a caller reading password after the dialog ends sees the text.
            acceptedPassword = true;
            this.Close();
        }
        void PasswordFormLoad(object sender, EventArgs e)
        {
            if (settingsForm.WindowState != FormWindowState.Minimized)
            {
                Point newlocation = settingsForm.Location;
                // Settings window at (100, 200) puts this dialog at (130, 230).
                newlocation.X += 30;
                newlocation.Y += 30;
                this.Location = newlocation;
            }
        }
    }
}
