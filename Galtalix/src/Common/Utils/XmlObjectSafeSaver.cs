/*
 * Writes an object to a file as XML, keeps the previous file as a backup, and moves the backup
 * back when serialization fails. The non-generic class only creates instances, since the generic
 * constructor is internal. Save first replaces any old backup with a copy of the target and
 * deletes the target. It then writes the new file and deletes the backup only after writing
 * succeeds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace Galtalix.Common.Utils
{
    public
    class XmlObjectSafeSaver
    {
        public static XmlObjectSafeSaver<TObject> New<TObject>() where TObject : class
        {
            return new XmlObjectSafeSaver<TObject>();
        }
    }

    public
    class XmlObjectSafeSaver<TObject> where TObject : class
    {
        #region ::  CTOR :

        internal XmlObjectSafeSaver()
        {
        }

        #endregion
        #region ::  Save :

        /// <summary>
        /// Synchronized locks on the saver instance, so two instances writing the same path are not
        /// serialized against each other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool Save(string targetPath, string backupPath, TObject instance, Action<XmlSerializerNamespaces> callback = null)
        {
            #region ::  Check the input arguments :

            // Bad arguments return false before any file is touched.
            if (string.IsNullOrEmpty(targetPath) ||
                string.IsNullOrEmpty(backupPath) ||
                instance == null)
            {
                return false;
            }

            #endregion

            //- バックアップを作成する -
            if (File.Exists(targetPath))
            {
                try
                {
                    #region ::  Backup file :

                    //- すでにバックアップ・ファイルが存在する場合 -
                    if (File.Exists(backupPath))
                    {
                        try
                        {
                            File.Delete(backupPath);
                        }
                        catch
                        {
                            // If the old backup cannot be deleted, the target is left untouched.
                            return false;
                        }
                    }

                    //- 古いファイルをバックアップとして退避させる -
                    File.Copy(targetPath, backupPath);
                    // A failure here returns false with both the target and its fresh backup copy
                    // in place.
                    try
                    {
                        File.Delete(targetPath);
                    }
                    catch
                    {
                        return false;
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    // A failing File.Copy lands here, before the target has been deleted.
                    Trace.WriteLine(ex.ToString());
                    Trace.WriteLine(ex.StackTrace);
                    return false;
                }
            }

            // FileMode.Create truncates any file still at the path; FileShare.Read lets readers
            // open it while it is being written.
            using (var stream = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                try
                {
                    XmlSerializerUtil<TObject>.New(callback).ToStream(instance, stream);

                    // The backup is deleted only once serialization has succeeded; a failure to
                    // delete it does not turn the save into a failure.
                    try
                    {
                        File.Delete(backupPath);
                    }
                    catch {}

                    return true;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                    Trace.WriteLine(ex.StackTrace);

                    //- 保存に失敗した場合はバックアップを元のファイル名にロールバックする -
                    try
                    {
                        // The stream is closed first so the partly written target is no longer
                        // held open and can be deleted before the backup is moved back.
                        stream.Dispose();
                        if (File.Exists(backupPath))
                        {
                            File.Delete(targetPath);
                        }
                        File.Move(backupPath, targetPath);
                    }
                    catch (Exception exx)
                    {
                        Trace.WriteLine(exx.ToString());
                        Trace.WriteLine(exx.StackTrace);
                    }

                    return false;
                }
            }
        }

        #endregion
    }
}
