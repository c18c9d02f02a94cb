namespace Config
{
    partial class Login
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label_zh = new System.Windows.Forms.Label();
            this.label_mm = new System.Windows.Forms.Label();
            this.iname = new System.Windows.Forms.TextBox();
            this.ipassword = new System.Windows.Forms.TextBox();
            this.button_Login = new System.Windows.Forms.Button();
            this.gpdr_agree = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.bt_lang = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_zh
            // 
            this.label_zh.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_zh.Location = new System.Drawing.Point(43, 33);
            this.label_zh.Name = "label_zh";
            this.label_zh.Size = new System.Drawing.Size(93, 15);
            this.label_zh.TabIndex = 0;
            this.label_zh.Text = "Login Name";
            this.label_zh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_mm
            // 
            this.label_mm.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_mm.Location = new System.Drawing.Point(43, 98);
            this.label_mm.Name = "label_mm";
            this.label_mm.Size = new System.Drawing.Size(93, 15);
            this.label_mm.TabIndex = 1;
            this.label_mm.Text = "Login Password";
            this.label_mm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // iname
            // 
            this.iname.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.iname.Location = new System.Drawing.Point(142, 30);
            this.iname.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.iname.Name = "iname";
            this.iname.Size = new System.Drawing.Size(203, 23);
            this.iname.TabIndex = 2;
            this.iname.TextChanged += new System.EventHandler(this.onInameChanged);
            // 
            // ipassword
            // 
            this.ipassword.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ipassword.Location = new System.Drawing.Point(142, 95);
            this.ipassword.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ipassword.Name = "ipassword";
            this.ipassword.PasswordChar = '*';
            this.ipassword.Size = new System.Drawing.Size(203, 23);
            this.ipassword.TabIndex = 3;
            this.ipassword.TextChanged += new System.EventHandler(this.onIpasswordOnchanged);
            // 
            // button_Login
            // 
            this.button_Login.AutoSize = true;
            this.button_Login.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_Login.Location = new System.Drawing.Point(236, 336);
            this.button_Login.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button_Login.Name = "button_Login";
            this.button_Login.Size = new System.Drawing.Size(110, 31);
            this.button_Login.TabIndex = 4;
            this.button_Login.Text = "Login";
            this.button_Login.UseVisualStyleBackColor = true;
            this.button_Login.Click += new System.EventHandler(this.button_Login_Click);
            // 
            // gpdr_agree
            // 
            this.gpdr_agree.AutoSize = true;
            this.gpdr_agree.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gpdr_agree.Location = new System.Drawing.Point(236, 287);
            this.gpdr_agree.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gpdr_agree.Name = "gpdr_agree";
            this.gpdr_agree.Size = new System.Drawing.Size(56, 19);
            this.gpdr_agree.TabIndex = 5;
            this.gpdr_agree.Text = "Agree";
            this.gpdr_agree.UseVisualStyleBackColor = true;
            this.gpdr_agree.CheckedChanged += new System.EventHandler(this.gpdr_agree_CheckedChanged);
            this.gpdr_agree.Click += new System.EventHandler(this.Click_Agree);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Cursor = System.Windows.Forms.Cursors.Default;
            this.label3.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(33, 170);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 18);
            this.label3.TabIndex = 6;
            this.label3.UseCompatibleTextRendering = true;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox1.Location = new System.Drawing.Point(33, 158);
            this.richTextBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(313, 96);
            this.richTextBox1.TabIndex = 28;
            this.richTextBox1.Text = "Statement: The software will store information on your local disk for applicable use case.";
            // 
            // bt_lang
            // 
            this.bt_lang.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bt_lang.Location = new System.Drawing.Point(33, 336);
            this.bt_lang.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.bt_lang.Name = "bt_lang";
            this.bt_lang.Size = new System.Drawing.Size(110, 31);
            this.bt_lang.TabIndex = 29;
            this.bt_lang.Text = "中文";
            this.bt_lang.UseVisualStyleBackColor = true;
            this.bt_lang.Click += new System.EventHandler(this.bt_lang_Click);
            // 
            // Login
            // 
            this.AcceptButton = this.button_Login;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 399);
            this.Controls.Add(this.bt_lang);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.gpdr_agree);
            this.Controls.Add(this.button_Login);
            this.Controls.Add(this.ipassword);
            this.Controls.Add(this.iname);
            this.Controls.Add(this.label_mm);
            this.Controls.Add(this.label_zh);
            this.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Login_FormClosed);
            this.Load += new System.EventHandler(this.Login_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label_zh;
        private System.Windows.Forms.Label label_mm;
        private System.Windows.Forms.TextBox iname;
        private System.Windows.Forms.TextBox ipassword;
        private System.Windows.Forms.Button button_Login;
        private System.Windows.Forms.CheckBox gpdr_agree;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Button bt_lang;
    }
}
