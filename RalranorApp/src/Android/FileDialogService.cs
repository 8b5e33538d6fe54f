/*
 * Supplies the JavaScript bridge with synchronous open and save file paths by blocking the calling
 * worker thread until the permission prompts and the file picker finish. Permission checks run on
 * the UI thread through the dispatcher and report back through a TaskCompletionSource. They set
 * IsOpenFileAllowed or IsSaveFileAllowed before the wait ends, so each flag is read only after its
 * check. The picker writes its choice into the shared filepath field. The save path is built from
 * a stored file name inside the external Downloads folder.
 */
using System;
using System.IO;
using Ralranor.Engine;
using System.Threading.Tasks;
using Ralranor.App.Shared;
using Xamarin.Essentials;

namespace Ralranor.App.Android
{
    internal class FileDialogService : IFileDialogService
    {
        private readonly IDispatcher dispatcher;
        private readonly AndroidApplicationSettingStorage appSettingStorage;
        /// <summary>
        /// filepath is the picker's result slot and is reset before each pick; filename holds the
        /// stored save name read by the last save lookup.
        /// </summary>
        public string filepath, filename;
        public bool IsOpenFileAllowed { get; set; }
        public bool IsSaveFileAllowed { get; set; }

        public FileDialogService(AndroidApplicationSettingStorage storage, IDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            appSettingStorage = storage;
        }

        public string GetOpenFilePath(string folderPath, string filter)
        {
            try
            {
                // Called from JsHandler, so we are blocking with Task.Wait().
                var toFilter = new string[1] { filter };
                // Blocks the bridge worker thread until picking ends. A cancelled pick leaves
                // filepath empty.
                filepath = string.Empty;
                PickAndShow(toFilter).Wait();
                return filepath;
            }
            catch(Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Exceptions are logged and swallowed, so the caller's Wait returns normally and filepath
        /// stays empty after a denial, cancellation or failure.
        /// </summary>
        private async Task PickAndShow(string[] fileTypes)
        {
            try
            {
                CheckReadPermission();
                if (!IsOpenFileAllowed)
                {
                    return;
                }
                var customFileType = new FilePickerFileType(
                    new System.Collections.Generic.Dictionary<DevicePlatform, System.Collections.Generic.IEnumerable<string>> {
                        { DevicePlatform.Android, new[] { "application/*" } },
                });
                var result = await FilePicker.PickAsync(new PickOptions
                {
                    FileTypes = customFileType,
                });
                // PickAsync returns null when the user cancels.
                if (result != null)
                {
                    filepath = result.FullPath;
                }
            }
            catch (PermissionException pEx)
            {
                Console.WriteLine("Read permission exception: " + pEx.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception choosing file: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the file exists; any exception during the check counts as the
        /// file not existing.
        /// </summary>
        private static bool CheckIfFileExistsBeforeSaving(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    return true;
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("Exception finding file: " + ex.ToString());
            }
            return false;
        }

        public string GetSaveFilePath(string folderPath, string filter, string suggestedFileName)
        {
            try
            {
                CheckWritePermission();
                if (!IsSaveFileAllowed)
                {
                    return string.Empty;
                }
                // GetKey returns an empty string when no name has been stored.
                filename = appSettingStorage.GetKey<string>("saveProjectFilename");
                var path = Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, global::Android.OS.Environment.DirectoryDownloads);
                // The existence check adds ".ralranor" but the returned path does not, so the caller is
                // expected to append the extension.
                if (CheckIfFileExistsBeforeSaving(Path.Combine(path, filename + ".ralranor")))
                {
                    // The literal "duplicate" tells the caller that a file with that name already
                    // exists, in place of a path.
                    return "duplicate";
                }
                // For a stored name of pump, this checks pump.ralranor and returns <external
                // storage>/<Downloads>/pump.
                return Path.Combine(path, filename);
            }
            catch (PermissionException pEx)
            {
                Console.WriteLine("Write permission exception: " + pEx.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception saving file: " + ex.ToString());
            }

            // Reached only after a logged exception; like a denial, it yields an empty string.
            return string.Empty;
        }

        private void CheckReadPermission()
        {
            var tcs = new TaskCompletionSource<bool>();
            // Permission prompts are raised on the UI thread, and the flag is set before the
            // TaskCompletionSource completes, so the waiting thread always sees the new value.
            dispatcher.RunOnUiThread(async () =>
            {
                var status = await Permissions.RequestAsync<Permissions.StorageRead>();
                IsOpenFileAllowed = status == PermissionStatus.Granted;
                tcs.TrySetResult(true);
            });

            // Called from JsHandler so we are blocking with Wait.
            tcs.Task.Wait();
        }

        private void CheckWritePermission()
        {
            var tcs = new TaskCompletionSource<bool>();
            // Same handshake as the read check, for write permission; IsSaveFileAllowed is set
            // before the waiting thread resumes.
            dispatcher.RunOnUiThread(async () =>
            {
                var status = await Permissions.RequestAsync<Permissions.StorageWrite>();
                IsSaveFileAllowed = status == PermissionStatus.Granted;
                tcs.TrySetResult(true);
            });

            // Called from JsHandler so we are blocking with Wait.
            tcs.Task.Wait();
        }
    }
}
