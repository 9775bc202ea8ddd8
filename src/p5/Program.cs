using System;
using System.Windows.Forms;

namespace p5
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Blocks until Form1 closes; the process ends when this returns.
            Application.Run(new Form1());
        }
    }
}
