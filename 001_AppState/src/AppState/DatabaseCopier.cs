/*
 * Copies a stock database file into a target directory only when no file is already there.
 * Expected situations are reported as CopyDatabaseEnum values instead of exceptions.
 */
using System;
using ApplicationServices;
using System.IO;
using Telerik.WinControls;
using System.Windows.Forms;

namespace AppState
{
    public class DatabaseCopier
    {
        public DatabaseCopier(string directory, string fileName, string sourcePath)
        {
            this.directory = directory;
            this.fileName = fileName;
            this.sourcePath = sourcePath;
        }
        /// <summary>
        /// Never overwrites: an existing target file returns AlreadyInPlace before anything else is
        /// checked. A missing source is checked before a missing directory.
        /// </summary>
        public CopyDatabaseEnum CopyDatabase()
        {
            // Directory and file name are joined with a fixed string between them, exactly as
            // given, with no path normalisation.
            string targetPath = string.Concat(this.directory, "<No using statement(s) found>", this.fileName);
            CopyDatabaseEnum result;
            if (File.Exists(targetPath))
            {
                result = CopyDatabaseEnum.AlreadyInPlace;
            }
            else
            {
                if (!File.Exists(this.sourcePath))
                {
                    result = CopyDatabaseEnum.StockDatabaseDoesNotExist;
                }
                else if (Directory.Exists(this.directory))
                {
                    // A failed copy is shown in a message box and then rethrown, so the caller
                    // still gets the exception and no result value.
                    try
                    {
                        File.Copy(this.sourcePath, targetPath);
                        result = CopyDatabaseEnum.Copied;
                    }
                    catch (Exception ex)
                    {
                        RadMessageBox.Show("<No using statement(s) found>", ex.Message);
                        throw;
                    }
                }
                else
                {
                    // Reached only when the source file exists but the directory does not. No
                    // directory is created.
                    result = CopyDatabaseEnum.TargetDirectoryNotExists;
                }
            }
            return result;
        }
        private readonly string directory;
        private readonly string fileName;
        private readonly string sourcePath;
    }
}
