namespace Config {
    partial class Form1 {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox xmlfn;
        private System.Windows.Forms.Button openXml;
        private System.Windows.Forms.Button openMap;
        private System.Windows.Forms.TextBox mapfn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button bt_outPath;
        private System.Windows.Forms.TextBox outPath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox dimCode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox drvName;
        private System.Windows.Forms.Button startCon;
        private System.Windows.Forms.TextBox str_result;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox spn;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Timer timer1;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.xmlfn = new System.Windows.Forms.TextBox();
            this.openXml = new System.Windows.Forms.Button();
            this.openMap = new System.Windows.Forms.Button();
            this.mapfn = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.bt_outPath = new System.Windows.Forms.Button();
            this.outPath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.dimCode = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.drvName = new System.Windows.Forms.TextBox();
            this.startCon = new System.Windows.Forms.Button();
            this.str_result = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.spn = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 95);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "XML Link";
            // 
            // xmlfn
            // 
            this.xmlfn.Location = new System.Drawing.Point(12, 110);
            this.xmlfn.Name = "xmlfn";
            this.xmlfn.Size = new System.Drawing.Size(504, 21);
            this.xmlfn.TabIndex = 1;
            this.xmlfn.Text = "E:\\Privivik\\Dimmings";
            this.xmlfn.TextChanged += new System.EventHandler(this.xmlfn_TextChanged);
            // 
            // openXml
            // 
            this.openXml.Location = new System.Drawing.Point(10, 137);
            this.openXml.Name = "openXml";
            this.openXml.Size = new System.Drawing.Size(75, 23);
            this.openXml.TabIndex = 2;
            this.openXml.Text = "Browse";
            this.openXml.UseVisualStyleBackColor = true;
            this.openXml.Click += new System.EventHandler(this.openXml_Click);
            // 
            // openMap
            // 
            this.openMap.Location = new System.Drawing.Point(6, 51);
            this.openMap.Name = "openMap";
            this.openMap.Size = new System.Drawing.Size(75, 23);
            this.openMap.TabIndex = 5;
            this.openMap.Text = "Browse";
            this.openMap.UseVisualStyleBackColor = true;
            this.openMap.Click += new System.EventHandler(this.openMap_Click);
            // 
            // mapfn
            // 
            this.mapfn.Location = new System.Drawing.Point(8, 24);
            this.mapfn.Name = "mapfn";
            this.mapfn.Size = new System.Drawing.Size(504, 21);
            this.mapfn.TabIndex = 4;
            this.mapfn.Text = "C:\\Program Files (x86)\\LED Driver Configurer Tool\\data\\map.csv";
            this.mapfn.TextChanged += new System.EventHandler(this.mapfn_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(119, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "Mapping Part Number";
            // 
            // bt_outPath
            // 
            this.bt_outPath.Location = new System.Drawing.Point(8, 323);
            this.bt_outPath.Name = "bt_outPath";
            this.bt_outPath.Size = new System.Drawing.Size(75, 23);
            this.bt_outPath.TabIndex = 8;
            this.bt_outPath.Text = "Browse";
            this.bt_outPath.UseVisualStyleBackColor = true;
            this.bt_outPath.Click += new System.EventHandler(this.bt_outPath_Click);
            // 
            // outPath
            // 
            this.outPath.Location = new System.Drawing.Point(10, 296);
            this.outPath.Name = "outPath";
            this.outPath.Size = new System.Drawing.Size(506, 21);
            this.outPath.TabIndex = 7;
            this.outPath.Text = "C:\\Users\\demo\\Documents\\LED Driver Configurer Tool\\brivovik";
            this.outPath.TextChanged += new System.EventHandler(this.outPath_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 281);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(107, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "Save as File Path";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 195);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(125, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "Privivik Part Number";
            // 
            // dimCode
            // 
            this.dimCode.Location = new System.Drawing.Point(286, 210);
            this.dimCode.Name = "dimCode";
            this.dimCode.Size = new System.Drawing.Size(123, 21);
            this.dimCode.TabIndex = 13;
            this.dimCode.Text = "D1234";
            this.dimCode.TextChanged += new System.EventHandler(this.dimCode_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(284, 195);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 12);
            this.label5.TabIndex = 12;
            this.label5.Text = "Dimming Code";
            // 
            // drvName
            // 
            this.drvName.Location = new System.Drawing.Point(549, 209);
            this.drvName.Name = "drvName";
            this.drvName.ReadOnly = true;
            this.drvName.Size = new System.Drawing.Size(127, 21);
            this.drvName.TabIndex = 14;
            this.drvName.Text = "U6-200D286";
            // 
            // startCon
            // 
            this.startCon.Location = new System.Drawing.Point(549, 108);
            this.startCon.Name = "startCon";
            this.startCon.Size = new System.Drawing.Size(572, 23);
            this.startCon.TabIndex = 15;
            this.startCon.Text = "Start Conversion";
            this.startCon.UseVisualStyleBackColor = true;
            this.startCon.Click += new System.EventHandler(this.startCon_Click);
            // 
            // str_result
            // 
            this.str_result.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.str_result.Location = new System.Drawing.Point(549, 296);
            this.str_result.Name = "str_result";
            this.str_result.ReadOnly = true;
            this.str_result.Size = new System.Drawing.Size(572, 21);
            this.str_result.TabIndex = 17;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(547, 281);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.TabIndex = 16;
            this.label6.Text = "Result";
            // 
            // spn
            // 
            this.spn.FormattingEnabled = true;
            this.spn.Items.AddRange(new object[] {
            "02-04-949",
            "02-04-923",
            "02-04-917",
            "02-04-914",
            "02-04-847"});
            this.spn.Location = new System.Drawing.Point(14, 210);
            this.spn.Name = "spn";
            this.spn.Size = new System.Drawing.Size(121, 20);
            this.spn.TabIndex = 18;
            this.spn.Text = "02-04-949";
            this.spn.SelectedIndexChanged += new System.EventHandler(this.spn_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(547, 195);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(101, 12);
            this.label7.TabIndex = 19;
            this.label7.Text = "Brivovik driver name";
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1133, 376);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.spn);
            this.Controls.Add(this.str_result);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.startCon);
            this.Controls.Add(this.drvName);
            this.Controls.Add(this.dimCode);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.bt_outPath);
            this.Controls.Add(this.outPath);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.openMap);
            this.Controls.Add(this.mapfn);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.openXml);
            this.Controls.Add(this.xmlfn);
            this.Controls.Add(this.label1);
            this.Name = "Form1";
            this.Text = "Brivovik Privivik converter tool  V1.7";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
