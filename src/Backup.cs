/*
 * Checks for and copies the parts of a game folder that make up a campaign backup: the save file,
 * the map and environment resource directories, and an optional map_storage directory.
 * BackupFilesExist only tests that the required items are present, and CopyBackupFiles mirrors
 * each directory into the destination through the recursive DirectoryCopy. Paths are joined with
 * backslash separators.
 */
namespace CampaignGenerator
{
    using System.IO;

    public static class Backup
    {
        /// <summary>
        /// Returns false at the first missing item; map_storage is not checked here because copying
        /// treats it as optional.
        /// </summary>
        public static bool BackupFilesExist(string folder)
        {
            // Save
            if (!File.Exists(folder + "\\Save\\Campaign.dat"))
            {
                return false;
            }

            // Resource file
            if (!Directory.Exists(folder + "\\resource\\map"))
            {
                return false;
            }

            if (!Directory.Exists(folder + "\\resource\\set\\environment"))
            {
                return false;
            }

            return true;
        }

        public static void CopyBackupFiles(string sourceFolder, string destinationFolder)
        {
            DirectoryCopy(sourceFolder + "\\Save", destinationFolder + "\\Save");
            DirectoryCopy(sourceFolder + "\\resource\\map", destinationFolder + "\\resource\\map");
            DirectoryCopy(sourceFolder + "\\resource\\set\\environment", destinationFolder + "\\resource\\set\\environment");

            // map_storage is copied only when the source has it, so a backup without it still
            // restores the other three directories.
            if (Directory.Exists(sourceFolder + "\\map_storage"))
            {
                DirectoryCopy(sourceFolder + "\\map_storage", destinationFolder + "\\map_storage");
            }
        }

        private static void DirectoryCopy(string sourceFolder, string destinationFolder)
        {
            DirectoryInfo source = new DirectoryInfo(sourceFolder);
            DirectoryInfo destination = new DirectoryInfo(destinationFolder);

            DirectoryCopy(source, destination);
        }

        private static void DirectoryCopy(DirectoryInfo source, DirectoryInfo destination)
        {
            // Creating the root first lets the file copy below write into a destination that did
            // not exist yet.
            if (!Directory.Exists(destination.FullName))
            {
                Directory.CreateDirectory(destination.FullName);
            }

            // Copy files from source to target
            foreach (FileInfo file in source.GetFiles())
            {
                // Passing true overwrites files that already exist at the destination; files found
                // only in the destination are left in place.
                file.CopyTo(Path.Combine(destination.ToString(), file.Name), true);
            }

            // Copy all subdirectories
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // CreateSubdirectory also succeeds when the folder already exists, so copying over
                // an earlier backup merges into it.
                DirectoryInfo diTargetSubDir = destination.CreateSubdirectory(diSourceSubDir.Name);
                DirectoryCopy(diSourceSubDir, diTargetSubDir);
            }
        }
    }
}
