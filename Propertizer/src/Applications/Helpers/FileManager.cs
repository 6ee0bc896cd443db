/*
 * Routes file commands through a table from a FileOperation value to a static handler. Perform
 * looks the value up in MethodMap and invokes the mapped method. All state is static, so every
 * FileManager instance shares it.
 */
using System;
using System.Collections.Generic;

namespace Propertizer.Applications.Helpers
{
    public class FileManager
    {
        #region Public Enum(s)...

        public enum FileOperation { NEW, OPEN, SAVE, SAVEAS, CLOSE, OPEN_TEMPLATE };

        #endregion

        #region Fields...

        /// <summary>
        /// The extension and the placeholder name for a file never saved.
        /// </summary>
        public const string FileExtension = ".pzr";
        public const string DefaultFilename = "Untitled";

        private static string currentFileName;
        private static bool ChangesMadeFalse;

        /// <summary>
        /// Each of the six FileOperation values has an entry. A new enum value needs one here, or
        /// Perform cannot find it.
        /// </summary>
        private static Dictionary<FileOperation, Action> MethodMap = new Dictionary<FileOperation, Action>
        {
            {FileOperation.NEW, New},
            {FileOperation.OPEN, Open},
            {FileOperation.OPEN_TEMPLATE, OpenTemplate},
            {FileOperation.SAVE, Save},
            {FileOperation.SAVEAS, SaveAs},
            {FileOperation.CLOSE, Close},
        };

        #endregion

        #region Public Methods...

        /// <summary>
        /// Perform takes no lock. An integer cast to a FileOperation that is not in the table
        /// throws KeyNotFoundException.
        /// </summary>
        public void Perform(FileOperation param)
        {
            MethodMap[param]();
        }

        #endregion

        #region Static Methods...

        /// <summary>
        /// Process New Command
        /// </summary>
        public static void New()
        {
        }

        /// <summary>
        /// Process Save Command
        /// </summary>
        public static void Save()
        {
        }

        /// <summary>
        /// Process SaveAs Command
        /// </summary>
        public static void SaveAs()
        {
        }

        /// <summary>
        /// Process Open Command
        /// </summary>
        public static void Open()
        {
        }

        public static void OpenTemplate()
        {
        }

        /// <summary>
        /// Process Close Command
        /// </summary>
        public static void Close()
        {
        }

        #endregion
    }
}
