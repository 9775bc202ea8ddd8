namespace p5
{
    partial class fabout
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;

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
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 20);
            this.label1.Size = new System.Drawing.Size(200, 40);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(70, 80);
            this.button1.Size = new System.Drawing.Size(80, 30);
            this.button1.Text = "OK";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // fabout
            // 
            this.AcceptButton = this.button1;
            this.ClientSize = new System.Drawing.Size(220, 130);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Name = "fabout";
            this.Text = "О программе";
            this.ResumeLayout(false);

        }
    }
}
