using System.IO;
using System.IO.Compression;

public static class ZipUtil
{
    /// <summary>
    /// Writes the files into a new zip at zipFilePath (replacing an older one), each under its
    /// file name. A file another writer holds open (the current log) is read shared.
    /// </summary>
    public static void Zip(string zipFilePath, string[] files)
    {
        if (File.Exists(zipFilePath))
        {
            File.Delete(zipFilePath);
        }

        using (var archive = ZipFile.Open(zipFilePath, ZipArchiveMode.Create))
        {
            foreach (var file in files)
            {
                var entry = archive.CreateEntry(Path.GetFileName(file));
                using (var input = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var output = entry.Open())
                {
                    input.CopyTo(output);
                }
            }
        }
    }
}
