using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace BaseLibrary
{
    /// <summary>
    /// Provides some simple methods to print PDF or plain text files.
    /// </summary>
	public class Print
	{
        public string LastErrorMessage { get; protected set; }
        public Exception LastException { get; protected set; }

        public Font Font { get; set; }

        protected StreamReader Source { get; set; }

        /// <summary>
        /// Prints a PDF file to printerName.
        /// </summary>
        /// <param name="pdfFile">the fully qualified file name of the file to be printerd.</param>
        /// <param name="printerName">the name of the printer to print the file to, accordingly to the printer list.</param>
        /// <returns>true is the method was called correctly, false otherwise. This does not mean that the file has been printed successfully.</returns>
        public bool Pdf(string pdfFile, string printerName)
        {
            var result = false;

            if (string.IsNullOrEmpty(printerName))
            {
                LastErrorMessage = "You need to specify a printer in order to print file '" + pdfFile + "'.";
            }
            else
            {
                var startInfo = new ProcessStartInfo();
                startInfo.Verb = "PrintTo";
                startInfo.FileName = pdfFile;
                // Quotes are stripped from the printer name so it can be wrapped in one pair of
                // quotes as a single argument.
                startInfo.Arguments = "\"" + printerName.Replace("\"", "") + "\"";
                startInfo.CreateNoWindow = true;
                var process = new Process();
                process.StartInfo = startInfo;
                // Start is outside the try, so a missing file or a missing PrintTo handler throws
                // to the caller instead of setting LastErrorMessage.
                process.Start();
                result = true;

                try
                {
                    // The print handler gets 5 seconds, then is killed. A true result means only
                    // that the job was handed over.
                    if (!process.WaitForExit(5000))
                    {
                        process.Kill();
                    }
                }
                catch (Exception exception)
                {
                    result           = false;
                    LastException    = exception;
                    LastErrorMessage = $"Failed to print PDF '{pdfFile}' using printer '{printerName}'.";
                }
            }

            return result;
        }


        /// <summary>
        /// There is no catch, so open and print errors reach the caller. The finally block still
        /// closes the reader, and Source keeps the closed reader afterwards.
        /// </summary>
        public bool Text(string fileName)
        {
            var result = false;

            try
            {
                Source = new StreamReader(fileName);
                if (Font == null)
                {
                    Font = new Font("Arial", 10);
                }

                var document = new PrintDocument();
                document.PrintPage += On_PrintTextPage;
                document.Print();
                result = true;
            }
            finally
            {
                Source?.Close();
            }
            return result;
        }


        /// <summary>
        /// Called once per page. Each call reads on from the shared reader, and line counts restart
        /// at the top margin.
        /// </summary>
        protected void On_PrintTextPage(object sender, PrintPageEventArgs args)
        {
            float linesPerPage = 0;
            float yPosition    = 0;

            var line   = 0;
            var left   = args.MarginBounds.Left;
            var top    = args.MarginBounds.Top;


            string textLine = null;
            linesPerPage    = args.MarginBounds.Height / Font.GetHeight(args.Graphics);
            // The fractional page capacity is compared against whole lines: a 9.6 capacity draws
            // lines 0 to 9. The read happens only after the line check passes, so no line is lost
            // at a page break.
            while (line < linesPerPage && ((textLine = Source.ReadLine()) != null))
            {
                yPosition = top + (line * Font.GetHeight(args.Graphics));
                args.Graphics.DrawString(textLine, Font, Brushes.Black, left, yPosition, new StringFormat());
                line++;
            }

            // A non-null last line only means the page filled up, so when the file ends exactly at
            // a page break, one blank page follows.
            if (textLine != null) args.HasMorePages = true;
            else args.HasMorePages = false;
        }
    }
}
