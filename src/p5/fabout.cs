/*
 * About box that puts the application's product name and version in its label and closes when OK
 * is clicked.
 */
using System;
using System.Windows.Forms;

namespace p5
{
    public partial class fabout : Form
    {
        public fabout()
        {
            InitializeComponent();
            label1.Text = Application.ProductName + " " + Application.ProductVersion;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
