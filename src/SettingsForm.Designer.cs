using System;
using System.Drawing;
using System.Windows.Forms;

namespace ProjectNameSpace
{
    partial class SettingsForm
    {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Disposes resources used by the form.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox_AutoStartSettings = new System.Windows.Forms.GroupBox();
            this.checkBox_AutoStart = new System.Windows.Forms.CheckBox();
            this.button_ApplyAndSave = new System.Windows.Forms.Button();
            this.button_Cansel = new System.Windows.Forms.Button();
            this.button_ChangePassword = new System.Windows.Forms.Button();
            this.groupBox_AutoStartSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_AutoStartSettings
            // 
            this.groupBox_AutoStartSettings.Controls.Add(this.checkBox_AutoStart);
            this.groupBox_AutoStartSettings.Location = new System.Drawing.Point(12, 12);
            this.groupBox_AutoStartSettings.Name = "groupBox_AutoStartSettings";
            this.groupBox_AutoStartSettings.Size = new System.Drawing.Size(272, 44);
            this.groupBox_AutoStartSettings.TabIndex = 31;
            this.groupBox_AutoStartSettings.TabStop = false;
            this.groupBox_AutoStartSettings.Text = "Настройки автозапуска";
            // 
            // checkBox_AutoStart
            // 
            this.checkBox_AutoStart.AutoSize = true;
            this.checkBox_AutoStart.Location = new System.Drawing.Point(6, 19);
            this.checkBox_AutoStart.Name = "checkBox_AutoStart";
            this.checkBox_AutoStart.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.checkBox_AutoStart.Size = new System.Drawing.Size(249, 17);
            this.checkBox_AutoStart.TabIndex = 21;
            this.checkBox_AutoStart.Text = "Запускать при старте Windows (свернутым)";
            this.checkBox_AutoStart.UseVisualStyleBackColor = true;
            // 
            // button_ApplyAndSave
            // 
            this.button_ApplyAndSave.Location = new System.Drawing.Point(12, 99);
            this.button_ApplyAndSave.Name = "button_ApplyAndSave";
            this.button_ApplyAndSave.Size = new System.Drawing.Size(151, 23);
            this.button_ApplyAndSave.TabIndex = 33;
            this.button_ApplyAndSave.Text = "Применить и сохранить";
            this.button_ApplyAndSave.UseVisualStyleBackColor = true;
            this.button_ApplyAndSave.Click += new System.EventHandler(this.Button_ApplyAndSaveClick);
            // 
            // button_Cansel
            // 
            this.button_Cansel.Location = new System.Drawing.Point(169, 99);
            this.button_Cansel.Name = "button_Cansel";
            this.button_Cansel.Size = new System.Drawing.Size(115, 23);
            this.button_Cansel.TabIndex = 34;
            this.button_Cansel.Text = "Отмена";
            this.button_Cansel.UseVisualStyleBackColor = true;
            this.button_Cansel.Click += new System.EventHandler(this.Button_CanselClick);
            // 
            // button_ChangePassword
            // 
            this.button_ChangePassword.Location = new System.Drawing.Point(12, 62);
            this.button_ChangePassword.Name = "button_ChangePassword";
            this.button_ChangePassword.Size = new System.Drawing.Size(151, 23);
            this.button_ChangePassword.TabIndex = 36;
            this.button_ChangePassword.Text = "Сменить пароль";
            this.button_ChangePassword.UseVisualStyleBackColor = true;
            this.button_ChangePassword.Click += new System.EventHandler(this.Button_ChangePasswordClick);
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(290, 131);
            this.Controls.Add(this.button_ChangePassword);
            this.Controls.Add(this.button_Cansel);
            this.Controls.Add(this.button_ApplyAndSave);
            this.Controls.Add(this.groupBox_AutoStartSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.Text = "Настройки";
            this.Load += new System.EventHandler(this.SettingsFormLoad);
            this.groupBox_AutoStartSettings.ResumeLayout(false);
            this.groupBox_AutoStartSettings.PerformLayout();
            this.ResumeLayout(false);

        }
        private GroupBox groupBox_AutoStartSettings;
        private CheckBox checkBox_AutoStart;
        private Button button_ApplyAndSave;
        private Button button_Cansel;
        private Button button_ChangePassword;
    }
}
