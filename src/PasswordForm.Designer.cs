using System;
using System.Drawing;
using System.Windows.Forms;

namespace ProjectNameSpace
{
    partial class PasswordForm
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
            textBox_Password = new TextBox();
            label1 = new Label();
            button_Accept = new Button();
            SuspendLayout();
            textBox_Password.Location = new Point(9, 27);
            textBox_Password.MaxLength = 20;
            textBox_Password.Name = "textBox_Password";
            textBox_Password.PasswordChar = '*';
            textBox_Password.Size = new Size(133, 20);
            textBox_Password.TabIndex = 0;
            label1.AutoSize = true;
            label1.Location = new Point(6, 9);
            label1.Name = "label1";
            label1.Size = new Size(227, 13);
            label1.TabIndex = 1;
            label1.Text = "Для доступа к настройкам введите пароль";
            button_Accept.Location = new Point(151, 25);
            button_Accept.Name = "button_Accept";
            button_Accept.Size = new Size(82, 23);
            button_Accept.TabIndex = 2;
            button_Accept.Text = "Принять";
            button_Accept.UseVisualStyleBackColor = true;
            button_Accept.Click += new System.EventHandler(Button_AcceptClick);
            this.AcceptButton = button_Accept;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new Size(241, 57);
            Controls.Add(button_Accept);
            Controls.Add(label1);
            Controls.Add(textBox_Password);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PasswordForm";
            Text = "Окно пароля";
            Load += new EventHandler(PasswordFormLoad);
            ResumeLayout(false);
            PerformLayout();
        }
        private TextBox textBox_Password;
        private Label label1;
        private Button button_Accept;
    }
}
