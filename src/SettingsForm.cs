/*
 * Settings window that guards access with a password kept under the current user's registry key
 * SOFTWARE\<main form title>, and manages a Windows autostart entry in the Run key. The
 * constructor reads the password and, if it is not empty, shows the password dialog modally. It
 * then ticks the autostart box when a Run value named after the main form title exists. The
 * password and change-password dialogs are held in fields that their FormClosed handlers set back
 * to null, so each can be open only once at a time. Saving writes or removes the Run value and
 * closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;


namespace ProjectNameSpace
{
    /// <summary>
    /// Password-protected settings of the program.
    /// </summary>
    public partial class SettingsForm : Form
    {
        private MainForm mainform;
        private string _password;
        PasswordForm passwordForm;
        ChangePassword changePasswordForm;
        /// <summary>
        /// Every get and set goes to the registry; _password only caches the last value read or
        /// written.
        /// </summary>
        public string password {
            get {
                string key=@"SOFTWARE\" + mainform.Text + @"\";
                RegistryKey subKey = Registry.CurrentUser.OpenSubKey(key, true);
                // Creating the key and then reopening it gives a writable handle when the key did
                // not exist yet.
                if (subKey == null)
                {
                    Registry.CurrentUser.CreateSubKey(key).Close();
                    subKey = Registry.CurrentUser.OpenSubKey(key, true);
                }
                try
                {
                    _password = (string)subKey.GetValue("password");
                }
                catch{}
                finally
                {
                    // A missing value is replaced by the default and written back, and so is an
                    // unreadable one when nothing was cached earlier, so the getter does not
                    // return null.
                    if (_password == null)
                    {
                        _password = "12345";
                        subKey.SetValue("password", _password);
                    }
                }
                subKey.Close();
                return _password;
            }
            set {
                _password = value;
                string key = @"SOFTWARE\" + mainform.Text + @"\";
                RegistryKey subKey = Registry.CurrentUser.OpenSubKey(key, true);
                if (subKey == null)
                {
                    Registry.CurrentUser.CreateSubKey(key).Close();
                    subKey = Registry.CurrentUser.OpenSubKey(key, true);
                }
                subKey.SetValue("password", _password);
                subKey.Close();
            }
        }
        public SettingsForm()
        {
            InitializeComponent();
        }
        public SettingsForm(MainForm mainform)
        {
            this.mainform = mainform;
            InitializeComponent();
            this.Icon = mainform.Icon;
            // An empty stored password skips the password dialog entirely.
            if (password != "")
            {
                if (mainform.WindowState != FormWindowState.Minimized)
                {
                    Location = mainform.Location;
                }
                // Blocks inside the constructor until the password dialog closes.
                ShowPasswordForm();
            }
            string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\";
            RegistryKey subKey = Registry.CurrentUser.OpenSubKey(key, true);
            if (subKey == null){Registry.CurrentUser.CreateSubKey(key).Close();subKey = Registry.CurrentUser.OpenSubKey(key, true);}
            // Only the existence of the value is checked, not whether it points to this
            // executable.
            try{if (subKey.GetValue(mainform.Text) != null){checkBox_AutoStart.Checked=true;}subKey.Close();}
            catch{}
        }
        void SettingsFormLoad(object sender, EventArgs e)
        {
            // Offsets this window from the main form, e.g. a main form at (100, 200) gives (130,
            // 230); a minimized main form leaves the default placement.
            if (mainform.WindowState!= FormWindowState.Minimized)
            {
                Point newlocation = mainform.Location;
                newlocation.X += 30;
                newlocation.Y += 30;
                this.Location = newlocation;
            }
        }
        void ShowPasswordForm()
        {
            if (passwordForm == null)
            {
                passwordForm = new PasswordForm(this);
                passwordForm.FormClosed += passwordForm_FormClosed;
                // The using statement captures the instance before ShowDialog, so that instance is
                // still disposed after the FormClosed handler sets the field to null.
                using (passwordForm) passwordForm.ShowDialog();
            }
        }
        void passwordForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A correct entry just releases the dialog; otherwise the settings form closes,
            // showing the error message only when the dialog reports acceptedPassword.
            if (this.password == passwordForm.password)
                passwordForm = null;
            else
            {
                if (passwordForm.acceptedPassword == true)
                    MessageBox.Show("Неверный пароль", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                passwordForm = null;
                this.Close();
            }
        }
        void ShowChangePasswordForm()
        {
            if (changePasswordForm == null)
            {
                changePasswordForm = new ChangePassword(this);
                changePasswordForm.FormClosed += changePasswordForm_FormClosed;
                using (changePasswordForm) changePasswordForm.ShowDialog();
            }
        }
        void changePasswordForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            changePasswordForm = null;
        }
        void Button_ApplyAndSaveClick(object sender, EventArgs e)
        {
            string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\";
            RegistryKey subKey = Registry.CurrentUser.OpenSubKey(key, true);
            
            if (subKey == null){Registry.CurrentUser.CreateSubKey(key).Close();subKey = Registry.CurrentUser.OpenSubKey(key, true); }
            // The value name is the main form title and its data is the executable path;
            // unchecking deletes the value and ignores the exception thrown when it is absent.
            if (checkBox_AutoStart.Checked == true){subKey.SetValue(mainform.Text, Application.ExecutablePath);}
            else{try{subKey.DeleteValue(mainform.Text); } catch { } } subKey.Close(); this.Close();
        }
        void Button_CanselClick(object sender, EventArgs e)
        {
            this.Close();
        }
        void Button_ChangePasswordClick(object sender, EventArgs e)
        {
            this.ShowChangePasswordForm();
        }
    }
}
