namespace Registration.Handler
{
    using System;
    using System.Text;

    /// <summary>
    /// Provides compilation of Files
    /// </summary>
    public static class FileHandler
    {
        #region Public Methods

        /// <summary>
        /// Compiles data dumped with messages text output
        /// </summary>
        /// <param name="filePath">Folder Path if the file needs to be created</param>
        /// <param name="functionName">Function Name provided by the programmer</param>
        /// <param name="message">Data that needs to be dumped</param>
        public static void ErrorLog(string filePath, string functionName, string message)
        {
            // The file name comes from the current culture's short date with "-" and "/" removed,
            // so each day gets its own file; other separators such as "." stay in the name.
            filePath = filePath + "\\" + DateTime.Now.ToShortDateString().Replace("-", "").Replace("/", "") + ".txt";
            string result1 = string.Format("<<----\t {0} : {1} \t---->>\r\n{2}\r\n", DateTime.Now, functionName, message);
            // AppendAllText creates the file if missing, but not the folder.
            System.IO.File.AppendAllText(filePath, result1 + "\r\n", Encoding.UTF8);
        }

        #endregion Public Methods
    }
}
