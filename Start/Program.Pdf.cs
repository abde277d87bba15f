// Verbs of part 006 (FlexCel): the PDF export of a workbook, as the program's A.PdfExport does it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using A;
using FlexCel.XlsAdapter;

namespace Start
{
    public static partial class Program
    {
        static partial void PdfVerbs(string verb, string[] args, ref int? result)
        {
            switch (verb) { case "pdf": result = Pdf(args[1]); break; }
        }

        /// <summary>
        /// pdf &lt;workbook.xlsx&gt;: exports every sheet with the default options. The export asks where to save
        /// and whether to open the PDF; the verb answers &lt;workbook&gt;.pdf and No.
        /// </summary>
        static int Pdf(string workbook)
        {
            string pdf = Path.ChangeExtension(Path.GetFullPath(workbook), ".pdf");
            // The save dialog would first ask whether to replace it.
            File.Delete(pdf);
            XlsFile xls = new XlsFile(workbook);
            EventHandler answer = (sender, e) => AnswerExportQuestions(pdf);
            Application.Idle += answer;
            try
            {
                new PdfExport(xls).Export(new PdfOptions(), Enumerable.Range(0, xls.SheetCount).Select(i => new PdfSheetOptions()).ToArray());
            }
            finally
            {
                Application.Idle -= answer;
            }
            if (!File.Exists(pdf))
            {
                Console.Error.WriteLine("No PDF was written.");
                return 1;
            }
            Console.WriteLine("PDF: " + pdf);
            return 0;
        }

        /// <summary>
        /// Answers the dialog on top: the save dialog (its file name box) with the path, a question with No,
        /// a message with OK.
        /// </summary>
        static void AnswerExportQuestions(string pdf)
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
            if (form == null) return;
            List<Control> controls = AllControls(form).ToList();
            ComboBox fileName = controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (fileName != null) fileName.Text = pdf;
            controls.OfType<Button>().FirstOrDefault(b => b.Text == (fileName != null ? "Save" : "No") || b.Text == "OK")?.PerformClick();
        }

        static IEnumerable<Control> AllControls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }
    }
}
