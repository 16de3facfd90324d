/*
 * Manages the app's files: folder paths built from two static roots, copying plugin dlls out of
 * the APK assets, listing config files, and hash and URI helpers. ROOT_FILES_DIR and USER_DATA_DIR
 * start as null and must be set before any path property is read. UpdateDevicesFolder first calls
 * CheckAndCreateAppDirs, and only then copies the bundled dlls in. That call creates the folders
 * and, on Android 10 and older, moves user configs and Operators.xml out of the old
 * external-storage folder. It also empties the data and devices folders.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Constants;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Configurator.AndroidMobile.Helpers
{
    public class FileUtils
    {
        /// <summary>
        /// Base of the data, devices and LFU folders; reading those paths while it is null throws.
        /// </summary>
        public static Java.IO.File ROOT_FILES_DIR = null;
        /// <summary>
        /// Base of the user config folder, and on Android 10 and older the folder searched for
        /// Operators.xml.
        /// </summary>
        public static Java.IO.File USER_DATA_DIR = null;
        public static string TEST_FILE_NAME = "test.log";
        public static string DataDirectoryPath
        {
            get { return Path.Combine(ROOT_FILES_DIR.AbsolutePath, MainConstants.APP_FOLDER); }
        }

        public static string DevicesDirectoryPath
        {
            get { return Path.Combine(DataDirectoryPath, MainConstants.DEVICE_DLL_FOLDER); }
        }

        public static string UserConfigsDirectoryPath
        {
            get { return Path.Combine(USER_DATA_DIR.AbsolutePath, MainConstants.DEVICE_USER_CONFIG_FOLDER); }
        }

        public static string LfuDirectoryPath
        {
            get { return Path.Combine(DataDirectoryPath, MainConstants.LFU_FOLDER); }
        }
        public static bool IsUserOperatorsExists
        {
            get
            {
                // Above Android 10 (API 29) Operators.xml is looked for in the data folder,
                // otherwise in the user data folder.
                var path = Build.VERSION.SdkInt > BuildVersionCodes.Q
                    ? $"{DataDirectoryPath}/Operators.xml"
                    : $"{USER_DATA_DIR.AbsolutePath}/Operators.xml"; ;
                return File.Exists(path);
            }
        }

        /// <summary>
        /// Tests write access to the public Documents folder. It creates the app folder there if
        /// needed, then creates and deletes a test file. Any exception gives false.
        /// </summary>
        public static bool IsExtDirAccessOK()
        {
            try
            {
                string APP_DIR = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath, MainConstants.APP_FOLDER);

                if (!System.IO.Directory.Exists(APP_DIR))
                {
                    System.IO.Directory.CreateDirectory(APP_DIR);
                }
                var testPath = Path.Combine(APP_DIR, TEST_FILE_NAME);
                if (!File.Exists(testPath))
                {
                    File.Create(testPath);
                }
                File.Delete(testPath);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Ext is matched anywhere in the asset name, not only at its end. Each match becomes a
        /// display name, and names with no display name are dropped, so the list holds names, not
        /// file names.
        /// </summary>
        public static List<string> GetDefaultConfigList(string ext)
        {
            List<string> result = new List<string>();

            string[] names = Android.App.Application.Context.Assets.List(MainConstants.DEVICE_DEFAULT_CONFIG_FOLDER);
            foreach (var name in names)
            {
                if (name.Contains(ext))
                {
                    var configName = Dictionary.DefaultFileConfigToName.GetNameByFileName(name);

                    if (!string.IsNullOrEmpty(configName))
                    {
                        result.Add(configName);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Returns bare file names from the user config folder that contain ext; Directory.GetFiles
        /// throws if the folder does not exist.
        /// </summary>
        public static List<string> GetUserConfigList(string ext)
        {
            List<string> result = new List<string>();

            string[] names = Directory.GetFiles(UserConfigsDirectoryPath);
            foreach (var name in names)
            {
                var Filenmae = Path.GetFileName(name);
                if (Filenmae.Contains(ext))
                {
                    result.Add(Filenmae);
                }
            }

            return result;
        }

        /// <summary>
        /// CheckAndCreateAppDirs empties the devices folder first. Then each asset whose name
        /// contains .dll is copied in, and File.Create overwrites any file with the same name. Any
        /// exception ends the copy silently, which can leave only some dlls in place.
        /// </summary>
        public static void UpdateDevicesFolder()
        {
            try
            {
                CheckAndCreateAppDirs();

                var dlls = Android.App.Application.Context.Assets.List(MainConstants.DEVICE_DLL_FOLDER);
                foreach (var dll in dlls)
                {
                    if (dll.Contains(".dll"))
                    {
                        using (var ips = Android.App.Application.Context.Assets.Open(MainConstants.DEVICE_DLL_FOLDER + "/" + dll))
                        {
                            using var ops = File.Create(DevicesDirectoryPath + "/" + dll);
                            ips.CopyTo(ops);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the asset name that matches ignoring case, in its exact spelling, e.g.
        /// "DEFAULT.XLF" gives "default.xlf" when that asset exists. With no match, the input comes
        /// back unchanged.
        /// </summary>
        public static string GetAssetFileName(string fileName)
        {
            string[] files = Android.App.Application.Context.Assets.List(MainConstants.DEVICE_DEFAULT_CONFIG_FOLDER);
            foreach (var file in files)
            {
                if (file.ToLower() == fileName.ToLower())
                    return file;
            }
            return fileName;
        }

        /// <summary>
        /// Hashes the ASCII bytes of input, so non-ASCII characters are encoded as '?'. Returns 64
        /// lower-case hex characters; ToMD5Hash does the same and returns 32.
        /// </summary>
        public static string ToSHA256Hash(string input)
        {
            SHA256 sha256 = SHA256.Create();
            byte[] bytes = sha256.ComputeHash(Encoding.ASCII.GetBytes(input));

            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < bytes.Length; i++)
            {
                sBuilder.Append(bytes[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        public static string ToMD5Hash(string input)
        {
            MD5 md5Hash = MD5.Create();
            byte[] data = md5Hash.ComputeHash(Encoding.ASCII.GetBytes(input));

            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }

        /// <summary>
        /// A file URI gives its last path segment. A content URI is queried, and the display name
        /// column of its first row is returned. Any other scheme gives an empty string, and the
        /// scheme comparison is case sensitive.
        /// </summary>
        public static string GetFileNameFromUri(Intent intent)
        {
            string scheme = intent.Data.Scheme;
            if (scheme.Equals("file"))
            {
                return intent.Data.LastPathSegment;
            }
            else if (scheme.Equals("content"))
            {
                var cursor = MainActivity.Context.ContentResolver.Query(intent.Data, null, null, null, null);
                int fileNameId = cursor.GetColumnIndex(OpenableColumns.DisplayName);
                cursor.MoveToFirst();
                var result = cursor.GetString(fileNameId);
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Deletes only files directly in the folder and keeps any file named Operators.xml.
        /// Subfolders and their contents stay.
        /// </summary>
        static void DeleteAllFiles(string path)
        {
            DirectoryInfo dir2 = new DirectoryInfo(path);
            foreach (FileInfo fi in dir2.GetFiles())
            {
                if (fi.Name!= "Operators.xml")
                fi.Delete();
            }
        }

        static void CheckAndCreateAppDirs()
        {
            if (!Directory.Exists(DataDirectoryPath))
            {
                Directory.CreateDirectory(DataDirectoryPath);
            }

            if (!Directory.Exists(DevicesDirectoryPath))
            {
                Directory.CreateDirectory(DevicesDirectoryPath);
            }

            if (!Directory.Exists(UserConfigsDirectoryPath))
            {
                Directory.CreateDirectory(UserConfigsDirectoryPath);
            }

            // On Android 10 and older, the old folder on shared external storage is copied into
            // the new locations and then deleted with all its contents.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.Q)
            {
                var oldDir = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, MainConstants.APP_FOLDER);
                if (Directory.Exists(oldDir))
                {
                    var oldUserConfigsDirectoryPath = Path.Combine(oldDir, MainConstants.DEVICE_USER_CONFIG_FOLDER);
                    DirectoryInfo rDir = new DirectoryInfo(oldUserConfigsDirectoryPath);
                    DirectoryInfo nDir = new DirectoryInfo(UserConfigsDirectoryPath);
                    // New-folder names are read once, before copying, and a file already present
                    // by name is never overwritten.
                    FileInfo[] nFiles = nDir.GetFiles();
                    if (Directory.Exists(oldUserConfigsDirectoryPath))
                    {

                        foreach (FileInfo fi in rDir.GetFiles())
                        {
                            // Extension includes the dot, and any extension containing "xlf"
                            // counts as a user config.
                            if (fi.Extension.Contains("xlf"))//User config
                            {
                                bool needCopy = true;
                                foreach (FileInfo fin in nFiles)
                                {
                                    if (fi.Name == fin.Name)
                                    {
                                        needCopy = false;
                                        break;
                                    }
                                }
                                if (needCopy)
                                    fi.CopyTo(Path.Combine(UserConfigsDirectoryPath, fi.Name));
                            }
                        }
                    }

                    //operators
                    var oldOperatorPath = Path.Combine(oldDir,"Operators.xml");
                    var Operatorpath = Path.Combine(DataDirectoryPath, "Operators.xml");
                    // Operators.xml is copied only when the data folder lacks one, so an existing
                    // copy wins.
                    if (!File.Exists(Operatorpath) && File.Exists(oldOperatorPath))
                    {
                        FileInfo fi = new FileInfo(oldOperatorPath);
                        fi.CopyTo(Operatorpath);
                    }

                    Directory.Delete(oldDir, true);
                }

            }

            // These two calls run on every call to this method. Operators.xml survives because
            // DeleteAllFiles skips it.
            DeleteAllFiles(DataDirectoryPath);
            DeleteAllFiles(DevicesDirectoryPath); 
        }
    }
}
